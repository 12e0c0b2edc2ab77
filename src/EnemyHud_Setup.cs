/*
 * Joins EnemyHudBars to the game: the enemy huds are styled when EnemyHud wakes, and the boss fill
 * follows each colour the game gives a bar.
 */
using HarmonyLib;

namespace Auga
{
    [HarmonyPatch]
    public static class EnemyHud_Setup
    {
        [HarmonyPatch(typeof(EnemyHud), nameof(EnemyHud.Awake))]
        [HarmonyPostfix]
        public static void Awake_Postfix(EnemyHud __instance) => EnemyHudBars.Apply(__instance);

        [HarmonyPatch(typeof(GuiBar), nameof(GuiBar.SetColor))]
        [HarmonyPostfix]
        public static void SetColor_Postfix(GuiBar __instance) => EnemyHudBars.SyncBossFill(__instance);
    }
}
