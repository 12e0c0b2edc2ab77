/*
 * Puts the plug-in's HUD in the game's. Before Hud.Awake the game's hudroot is replaced by the
 * hudroot of Assets.Hud, with the stat bars and food panels. After it, the carry weight readout
 * and a timer on each food panel are added and the stat bar settings applied. QuickSlotsBar_Patch
 * runs after this.
 */
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace Auga
{
    [HarmonyPatch(typeof(Hud), nameof(Hud.Awake))]
    public static class Hud_Setup
    {
        public static void Prefix(Hud __instance)
        {
            Transform original = __instance.m_rootObject.transform;
            Transform parent = original.parent;
            int index = original.GetSiblingIndex();
            GameObject augaRoot = Assets.Hud != null ? Assets.Hud.transform.Find("hudroot")?.gameObject : null;
            // The copy stands at the original's index; the original may linger until the frame ends.
            if (SetupHelper.DirectObjectReplace(original, augaRoot, original.name))
            {
                __instance.m_rootObject = parent.GetChild(index).gameObject;
            }
        }

        public static void Postfix(Hud __instance)
        {
            Transform hudroot = __instance.m_rootObject.transform;
            CarryWeightReadout.Create(hudroot);
            foreach (Transform panel in hudroot)
            {
                HudFoodTimer.Create(panel, panel.Find("Text")?.GetComponent<TMP_Text>());
            }

            StatBars.Apply();
        }
    }
}
