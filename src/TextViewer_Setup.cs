/*
 * Tries to replace the stock text viewer with Assets.TextViewerPrefab on Awake, and skips the
 * stock Awake when DirectObjectReplace returns true.
 */
using HarmonyLib;

namespace Auga
{
    [HarmonyPatch]
    public static class TextViewer_Setup
    {
        [HarmonyPatch(typeof(TextViewer), nameof(TextViewer.Awake))]
        public static class TextViewer_Awake_Patch
        {
            public static bool Prefix(TextViewer __instance)
            {
                return !SetupHelper.DirectObjectReplace(__instance.transform, Assets.TextViewerPrefab, nameof(TextViewer));
            }
        }
    }
}
