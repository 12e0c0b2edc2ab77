/*
 * Restyles UI built through Jotunn's GUIManager right after it is created or styled. One patch
 * targets each public instance method declared on GUIManager whose name begins with Apply and ends
 * with Style and whose first parameter is a Component, and restyles that component's GameObject.
 * Another patch restyles the object that CreateScrollView returns. Both pass the object and
 * AutoRestyle.Caller's result to AutoRestyle.RestyleNow, and do nothing when Caller returns null.
 */
using HarmonyLib;
using Jotunn.Managers;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Auga
{
    public static class AutoRestyle_Jotunn
    {
        [HarmonyPatch]
        public static class ApplyStyle
        {
            [HarmonyTargetMethods]
            public static IEnumerable<MethodBase> TargetMethods()
            {
                return typeof(GUIManager).GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name.StartsWith("Apply") && m.Name.EndsWith("Style") && m.GetParameters().Length != 0 && typeof(Component).IsAssignableFrom(m.GetParameters()[0].ParameterType))
                    .Cast<MethodBase>();
            }

            public static void Postfix(object[] __args)
            {
                if (__args.Length == 0) return;
                // The second test uses Unity's null check, so a destroyed component is skipped.
                if (!(__args[0] is Component component) || component == null) return;
                var caller = AutoRestyle.Caller();
                if (caller == null) return;
                AutoRestyle.RestyleNow(component.gameObject, caller);
            }
        }

        [HarmonyPatch(typeof(GUIManager), nameof(GUIManager.CreateScrollView))]
        public static class CreateScrollView
        {
            public static void Postfix(GameObject __result)
            {
                if (__result == null) return;
                var caller = AutoRestyle.Caller();
                if (caller == null) return;
                AutoRestyle.RestyleNow(__result, caller);
            }
        }
    }
}
