/*
 * Lets bars built on filled images show their value through fill amount; other bars fall back to
 * the game's own SetBar.
 */
using HarmonyLib;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Auga
{
    /// <summary>
    /// A bar whose image is of the filled type takes the value as its fill amount.
    /// </summary>
    [HarmonyPatch(typeof(GuiBar), nameof(GuiBar.SetBar))]
    public static class GuiBar_Patch
    {
        public static bool Prefix(GuiBar __instance, float i)
        {
            if (__instance != null && __instance.m_barImage != null && __instance.m_barImage.type == Image.Type.Filled)
            {
                __instance.m_barImage.fillAmount = i;
                // Returning false skips the original SetBar, so the bar's transform is not resized
                // for filled images.
                return false;
            }

            return true;
        }
    }
}
