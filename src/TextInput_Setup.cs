/*
 * Tries to replace the stock text input with Assets.TextInput on Awake, and skips the stock Awake
 * when DirectObjectReplace returns true.
 */
using HarmonyLib;

namespace Auga
{
    [HarmonyPatch]
    public static class TextInput_Setup
    {
        [HarmonyPatch(typeof(TextInput), nameof(TextInput.Awake))]
        public static class TextInput_Awake_Patch
        {
            public static bool Prefix(TextInput __instance)
            {
                return !SetupHelper.DirectObjectReplace(__instance.transform, Assets.TextInput, nameof(TextInput));
            }
        }
    }
}
