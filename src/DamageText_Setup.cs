/*
 * Recolours each floating damage or heal number right after the game spawns it. The colour is
 * picked by text type, and separately for hits on the player. The Awake prefix swaps the
 * DamageText object for the prefab from Assets, and lets the original Awake run only when that
 * replacement did not happen.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace Auga
{
    [HarmonyPatch]
    public static class DamageText_Setup
    {
        [HarmonyPatch(typeof(DamageText), nameof(DamageText.AddInworldText))]
        [HarmonyPostfix]
        public static void AddInworldText_Postfix(DamageText __instance, DamageText.TextType type, string text, bool mySelf)
        {
            // The newly added text is assumed to be the last entry of m_worldTexts; with an empty
            // list nothing is recoloured.
            DamageText.WorldTextInstance instance = __instance.m_worldTexts.LastOrDefault();
            if (instance == null)
            {
                return;
            }

            Color color;

            if (type == DamageText.TextType.Heal)
            {
                color = Colors.Healing;
            }
            else if (mySelf && type <= DamageText.TextType.Immune)
            {
                color = text != "0" ? Colors.PlayerDamage : Colors.PlayerNoDamage;
            }
            else
            {
                switch (type)
                {
                    case DamageText.TextType.Normal:
                        color = Colors.NormalDamage;
                        break;
                    case DamageText.TextType.Resistant:
                        color = Colors.ResistDamage;
                        break;
                    case DamageText.TextType.Weak:
                        color = Colors.WeakDamage;
                        break;
                    case DamageText.TextType.Immune:
                        color = Colors.ImmuneDamage;
                        break;
                    case DamageText.TextType.TooHard:
                        color = Colors.TooHard;
                        break;
                    default:
                        color = Color.white;
                        break;
                }
            }

            instance.m_textField.color = color;
        }

        [HarmonyPatch(typeof(DamageText), nameof(DamageText.Awake))]
        public static class DamageText_Awake_Patch
        {
            public static bool Prefix(DamageText __instance)
            {
                // Returning false skips the game's Awake once DirectObjectReplace reports a
                // replacement, so only one set-up runs.
                return !SetupHelper.DirectObjectReplace(__instance.transform, Assets.DamageText, nameof(DamageText));
            }
        }
    }
}
