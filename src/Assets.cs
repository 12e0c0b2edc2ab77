/*
 * The plug-in's prefabs, loaded by name from its asset bundle. A prefab the bundle lacks stays
 * null, and each user then keeps the game's own object.
 */
using UnityEngine;

namespace Auga
{
    public static class Assets
    {
        public const string BundleName = "augaassets";

        public static GameObject AugaBarber;
        public static GameObject DamageText;
        public static GameObject TextInput;
        public static GameObject TextViewerPrefab;
        public static GameObject InventoryScreen;
        public static GameObject Hud;
        public static GameObject DividerMedium;

        public static void Load(string path)
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(path);
            if (bundle == null)
            {
                Debug.LogWarning($"[Auga] No asset bundle at {path}");
                return;
            }

            AugaBarber = bundle.LoadAsset<GameObject>(nameof(AugaBarber));
            DamageText = bundle.LoadAsset<GameObject>(nameof(DamageText));
            TextInput = bundle.LoadAsset<GameObject>(nameof(TextInput));
            TextViewerPrefab = bundle.LoadAsset<GameObject>(nameof(TextViewerPrefab));
            InventoryScreen = bundle.LoadAsset<GameObject>(nameof(InventoryScreen));
            Hud = bundle.LoadAsset<GameObject>(nameof(Hud));
            DividerMedium = bundle.LoadAsset<GameObject>(nameof(DividerMedium));
        }
    }
}
