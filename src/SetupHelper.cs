/*
 * Swaps a game object for a copy of one of the plug-in's prefabs. The copy takes the original's
 * parent and sibling index and the given name, and the original is destroyed. While the copy is
 * made its own Awake and OnEnable run, and any setup patch they reach is told no, so a
 * replacement is never replaced again.
 */
using UnityEngine;

namespace Auga
{
    public static class SetupHelper
    {
        private static bool _replacing;

        public static bool DirectObjectReplace(Transform original, GameObject prefab, string name)
        {
            if (prefab == null || _replacing)
            {
                return false;
            }

            _replacing = true;
            try
            {
                GameObject copy = Object.Instantiate(prefab, original.parent, false);
                copy.name = name;
                copy.transform.SetSiblingIndex(original.GetSiblingIndex());
                Object.Destroy(original.gameObject);
            }
            finally
            {
                _replacing = false;
            }

            return true;
        }
    }
}
