/*
 * Restyles UI that another plug-in builds through GUIManager. Caller walks the call stack past
 * this plug-in's patch frames and the patched GUIManager method, and takes the first frame of
 * other code: the plug-in loaded from that frame's assembly, or null when it is this plug-in or
 * none that Chainloader knows.
 */
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using Jotunn.Managers;
using UnityEngine;

namespace Auga
{
    public static class AutoRestyle
    {
        public static PluginInfo Caller()
        {
            Assembly own = typeof(AutoRestyle).Assembly;
            bool pastOwn = false;
            foreach (StackFrame frame in new StackTrace().GetFrames())
            {
                Assembly assembly = frame.GetMethod()?.DeclaringType?.Assembly;
                if (!pastOwn)
                {
                    pastOwn = assembly != own;
                    continue;
                }

                if (assembly == null || assembly.IsDynamic || assembly == typeof(GUIManager).Assembly || assembly == typeof(Harmony).Assembly)
                {
                    continue;
                }

                return assembly == own ? null : Chainloader.PluginInfos.Values.FirstOrDefault(p => p.Instance != null && p.Instance.GetType().Assembly == assembly);
            }

            return null;
        }

        public static void RestyleNow(GameObject obj, PluginInfo caller)
        {
            AugaPanelRestyler.Restyle(obj);
            Auga.LogInfo($"Restyled {obj.name}, made by {caller.Metadata.Name}");
        }
    }
}
