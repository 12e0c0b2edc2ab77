/*
 * Swaps the stock barber screen for Assets.AugaBarber and resets the barber controller's local
 * player after each respawn request.
 */
using AugaUnity;
using HarmonyLib;

namespace Auga
{
    [HarmonyPatch]
    public static class Barber_Setup
    {
        [HarmonyPatch(typeof(PlayerCustomizaton), nameof(PlayerCustomizaton.OnEnable))]
        public static class PlayerCustomization_OnEnable_Patch
        {
            public static bool Prefix(PlayerCustomizaton __instance)
            {
                // When DirectObjectReplace returns true, the prefix returns false and Harmony
                // skips the stock OnEnable; otherwise the stock method runs.
                return !SetupHelper.DirectObjectReplace(__instance.transform, Assets.AugaBarber, "BarberGui");
            }
        }

        [HarmonyPatch(typeof(Game), nameof(Game._RequestRespawn))]
        public static class Game_RequestRespawn_Patch
        {
            public static void Postfix()
            {
                AugaBarberController.Instance.ResetLocalPlayer();
            }
        }
    }
}
