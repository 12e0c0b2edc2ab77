/*
 * Harmony postfixes that restyle the build menu after the game has drawn it. Two of them resync
 * the repair row whenever piece buttons update or the tag list is toggled. The third recolours
 * requirement amounts under the HUD. The fourth swaps the translucent yellow icon tint for a grey
 * one.
 */
using HarmonyLib;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Auga
{
    [HarmonyPatch(typeof(BuildUi), nameof(BuildUi.UpdatePieceButtons))]
    public static class BuildUi_UpdatePieceButtons_Patch
    {
        [UsedImplicitly]
        public static void Postfix(BuildUi __instance) => BuildMenu_Setup.SyncRepairRow(__instance);
    }

    [HarmonyPatch(typeof(BuildUi), nameof(BuildUi.SetTagListActive))]
    public static class BuildUi_SetTagListActive_Patch
    {
        [UsedImplicitly]
        public static void Postfix(BuildUi __instance) => BuildMenu_Setup.SyncRepairRow(__instance);
    }

    [HarmonyPatch(typeof(InventoryGui), nameof(InventoryGui.SetupRequirement))]
    public static class InventoryGui_SetupRequirement_BuildHud_Patch
    {
        [UsedImplicitly]
        public static void Postfix(Transform elementRoot)
        {
            // Requirement rows are also set up outside the HUD, so only rows under the HUD
            // transform are touched; the build menu's requirement list is left restyled and the
            // rest keep their look.
            if (elementRoot == null || Hud.instance == null || !elementRoot.IsChildOf(Hud.instance.transform))
            {
                return;
            }

            TMP_Text amount = elementRoot.Find("res_amount")?.GetComponent<TMP_Text>();
            // Only plain white amounts are replaced, so any other colour the game gave the amount
            // stays as set.
            if (amount != null && amount.color == Color.white)
            {
                amount.color = AugaPanelRestyler.Brown2;
            }
        }
    }

    [HarmonyPatch(typeof(BuildUiPieceButton), nameof(BuildUiPieceButton.UpdateRequirements))]
    public static class BuildUiPieceButton_UpdateRequirements_Patch
    {
        /// <summary>
        /// Exact colour match: an icon is regrey-ed only when its tint equals this yellow at alpha
        /// 0.75, so any other tint passes through.
        /// </summary>
        private static readonly Color VanillaMissing = new Color(1f, 1f, 0f, 0.75f);
        public static readonly Color Missing = new Color(0.55f, 0.55f, 0.55f, 0.55f);

        [UsedImplicitly]
        public static void Postfix(BuildUiPieceButton __instance)
        {
            Image icon = __instance.m_icon;
            if (icon != null && icon.color == VanillaMissing)
            {
                icon.color = Missing;
            }
        }
    }
}
