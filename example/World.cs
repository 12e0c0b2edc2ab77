/*
 * The host's part, as BepInEx and the game would do it: other plug-ins and this one are loaded by
 * adding their classes to a GameObject, then the game's objects are built and woken. The tests
 * build the same world.
 */
using System;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Jotunn.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// A single static world shared by Program and the tests. Build fills its fields once.
    /// </summary>
    public static class World
    {
        public static Player Player;
        public static Game Game;
        public static Hud Hud;
        public static InventoryGui InventoryGui;
        public static EnemyHud EnemyHud;
        public static Character Enemy, Boss, Mount;
        public static BuildUi BuildUi;
        public static Transform GameMain;
        /// <summary>
        /// Kept so that Program can ask the companion to build a panel through GUIManager.
        /// </summary>
        public static QuickStackStorePlugin Companion;

        private static bool _built;

        /// <summary>
        /// The plug-ins are added first. AddComponent on an active GameObject runs Awake at once,
        /// so their patches are in place before any game object wakes.
        /// </summary>
        public static void Build()
        {
            if (_built) return;
            _built = true;
            var manager = new GameObject("BepInEx_Manager");
            Companion = manager.AddComponent<QuickStackStorePlugin>();
            manager.AddComponent<QuickSlotsPlugin>();
            manager.AddComponent<Auga.Auga>();

            // The root of all UI, 1920×1080, with no parent.
            GameMain = Rect("_GameMain", null, 0, 0, 1920, 1080);
            Player = new GameObject("Player").AddComponent<Player>();
            Player.m_maxEitr = Player.m_eitr = 40f;
            Player.m_maxHealth = Player.m_health = 110f;
            // The local player is set before the HUD, the bars and the barber read it.
            Player.m_localPlayer = Player;
            Game = new GameObject("Game").AddComponent<Game>();

            // Hud starts inactive so its Awake waits until m_rootObject is set. The GameObject is
            // activated further down.
            Hud = Sleeping<Hud>("hud", GameMain);
            Hud.m_rootObject = Rect("hudroot", Hud.transform).gameObject;
            // BuildHud is active but sits under the inactive hud, so BuildUi also wakes only when
            // the hud does.
            BuildUi = Rect("BuildHud", Hud.transform).gameObject.AddComponent<BuildUi>();
            BuildUi.m_tagList = Rect("TagList", BuildUi.transform).gameObject;
            // With the tag list closed and four active buttons, SyncRepairRow would show the
            // repair row.
            BuildUi.m_tagList.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                var button = Rect("piece" + i, BuildUi.transform).gameObject.AddComponent<BuildUiPieceButton>();
                button.m_icon = Rect("icon", button.transform, types: typeof(Image)).GetComponent<Image>();
                BuildUi.m_pieceButtons.Add(button);
            }
            // SyncRepairRow finds the row by this exact name and does nothing if it is absent.
            Rect("RepairRow", BuildUi.transform);
            // The build hud and the inventory each get a res0/res_amount pair for
            // SetupRequirement.
            Rect("res_amount", Rect("res0", BuildUi.transform), types: typeof(TMP_Text));

            InventoryGui = Sleeping<InventoryGui>("InventoryGui", GameMain);
            InventoryGui.m_container = Rect("Container", InventoryGui.transform, 0, 0, 600, 200);
            Button(InventoryGui.m_container, "TakeAll", 50, 80);
            // All five buttons start stacked at x 0, so any spread that appears later comes from
            // layout code.
            foreach (string name in new[] { "quickStackToContainerButton", "storeAllButton", "restockFromContainerButton", "sortContainerButton", "RecycleAll" })
                Button(InventoryGui.m_container, name, 0, 40);
            Divider(InventoryGui.m_container, "Divider Bottom", 300, 280);
            InventoryGui.m_player = Rect("Player", InventoryGui.transform, 0, -300, 600, 200);
            Button(InventoryGui.m_player, "Armor", 40, 60);
            foreach (string name in new[] { "sortInventoryButton", "restockAreaButton", "quickStackAreaButton", "favoritingTogglingButton" })
                Rect("Text", Button(InventoryGui.m_player, name, 0, 40), 0, 0, 0, 20);
            Divider(InventoryGui.m_player, "StandardDivider", 200, 300);
            // TrashDivider is offset by −50, and DividerLeft is nested inside it rather than
            // placed straight on the panel.
            Divider(Rect("TrashDivider", InventoryGui.m_player, -50, 0, 200, 40), "DividerLeft", 100, 200);
            Rect("res_amount", Rect("res0", InventoryGui.transform), types: typeof(TMP_Text));

            EnemyHud = Sleeping<EnemyHud>("EnemyHud", GameMain);
            EnemyHud.m_baseHud = Rect("BaseHud", EnemyHud.transform, 0, 0, 100, 40).gameObject;
            RectTransform health = Rect("Health", EnemyHud.m_baseHud.transform, 0, 20, 100, 10);
            // The bar is anchored and pivoted at the bottom centre, so y 20 is the height of its
            // bottom edge above the hud's bottom.
            health.anchorMin = health.anchorMax = health.pivot = new Vector2(0.5f, 0f);
            Rect("level_2", EnemyHud.m_baseHud.transform, -10, 0, 10, 10);
            Rect("level_3", EnemyHud.m_baseHud.transform, 10, 0, 10, 10);
            EnemyHud.m_baseHudBoss = Rect("BossHud", EnemyHud.transform, 0, 0, 600, 60).gameObject;
            RectTransform bossHealth = Rect("Health", EnemyHud.m_baseHudBoss.transform, 0, 0, 600, 20);
            Rect("bkg", bossHealth, types: typeof(Image));
            foreach (string name in new[] { "health_slow", "health_fast", "health_fast_friendly" })
            {
                // Each GuiBar gets m_bar and m_barImage on a child named bar, and that child holds
                // the image.
                var bar = Rect(name, bossHealth, 0, 0, 600, 20).gameObject.AddComponent<GuiBar>();
                bar.m_bar = Rect("bar", bar.transform, 0, 0, 600, 20, typeof(Image));
                bar.m_barImage = bar.m_bar.GetComponent<Image>();
            }
            Rect("Name", EnemyHud.m_baseHudBoss.transform, 0, 20, 200, 30, typeof(TMP_Text));
            // Both template huds are deactivated before EnemyHud wakes.
            EnemyHud.m_baseHud.SetActive(false);
            EnemyHud.m_baseHudBoss.SetActive(false);

            // These stock objects sit directly under GameMain, the same place Program lists to see
            // what was replaced.
            Rect("DamageText", GameMain).gameObject.AddComponent<DamageText>();
            Rect("TextInput", GameMain).gameObject.AddComponent<TextInput>();
            Rect("TextViewer", GameMain).gameObject.AddComponent<TextViewer>();
            Rect("PlayerCustomization", GameMain).gameObject.AddComponent<PlayerCustomizaton>();

            // Activating the GameObjects runs Awake in this order, and with it the patched
            // postfixes.
            foreach (Behaviour sleeping in new Behaviour[] { Hud, InventoryGui, EnemyHud })
                sleeping.gameObject.SetActive(true);
            Enemy = new GameObject("Greyling").AddComponent<Character>();
            Boss = new GameObject("Eikthyr").AddComponent<Character>();
            // Only the boss is flagged, so only it uses the boss hud template.
            Boss.m_boss = true;
            Mount = new GameObject("Lox").AddComponent<Character>();
            foreach (Character c in new[] { Enemy, Boss, Player }) EnemyHud.ShowHud(c);
            // Mount is shown with the extra flag set to true, unlike the three characters above.
            EnemyHud.ShowHud(Mount, true);
        }

        public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100, params Type[] types)
        {
            // RectTransform is prepended, so the new GameObject gets a RectTransform and the cast
            // cannot fail.
            var rect = (RectTransform)new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray()).transform;
            // worldPositionStays false keeps the local position and size set below. The default
            // anchors and pivot stay at the centre.
            rect.SetParent(parent, false);
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        // The game's objects are built asleep and woken once their fields are set.
        private static T Sleeping<T>(string name, Transform parent) where T : Component
        {
            RectTransform rect = Rect(name, parent, 0, 0, 1920, 1080);
            rect.gameObject.SetActive(false);
            return rect.gameObject.AddComponent<T>();
        }

        // A button on the panel's bottom row, anchored to its bottom-left corner.
        private static RectTransform Button(RectTransform panel, string name, float x, float width)
        {
            // With bottom-left anchors and a centre pivot, x is the button's centre. TakeAll at x
            // 50, 80 wide, spans 10 to 90.
            RectTransform button = Rect(name, panel, x, 30, width, 40);
            button.anchorMin = button.anchorMax = Vector2.zero;
            return button;
        }

        private static void Divider(RectTransform panel, string name, float left, float width)
        {
            RectTransform divider = Rect(name, panel, left, 30, width, 4);
            divider.anchorMin = divider.anchorMax = Vector2.zero;
            // A left pivot makes the left argument the left edge, so Divider Bottom spans 300 to
            // 580 in the 600-wide container.
            divider.pivot = new Vector2(0f, 0.5f);
        }
    }

    /// <summary>The companion add-on: its inventory buttons are built with the game's objects; here it builds a panel through GUIManager.</summary>
    [BepInPlugin("modauthor.quick_stack_store", "Quick Stack Store", "1.0.0")]
    public class QuickStackStorePlugin : BaseUnityPlugin
    {
        public GameObject BuildPanel(Transform parent)
        {
            GameObject view = GUIManager.Instance.CreateScrollView(parent, 300, 200);
            // Only the first TMP_Text found under the view gets the default style.
            GUIManager.Instance.ApplyTextStyle(view.GetComponentsInChildren<TMP_Text>()[0], GUIManager.DefaultTextColor);
            return view;
        }
    }

    /// <summary>Another add-on that puts a quick slots bar in the HUD, placed by its own older settings component.</summary>
    [BepInPlugin("modauthor.quick_slots", "Quick Slots", "1.0.0")]
    public class QuickSlotsPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// The config is held in a static field because AddBar is a static Harmony postfix and has
        /// no instance.
        /// </summary>
        private static ConfigFile _config;

        private void Awake()
        {
            _config = Config;
            // The patch uses this plug-in's own id, so it is not counted among Auga's patches.
            new Harmony("modauthor.quick_slots").Patch(AccessTools.Method(typeof(Hud), nameof(Hud.Awake)), postfix: new HarmonyMethod(typeof(QuickSlotsPlugin), nameof(AddBar)));
        }

        private static void AddBar(Hud __instance)
        {
            // The bar goes under Hud's root object, the same root Program searches for
            // QuickSlotsHotkeyBar.
            var element = World.Rect("QuickSlotsHotkeyBar", __instance.m_rootObject.transform, 0, 0, 200, 50).gameObject.AddComponent<ConfigPositionedElement>();
            element.AnchorConfig = _config.Bind("QuickSlots", "Anchor", TextAnchor.LowerCenter, "");
            // Defaults are LowerCenter and (0, 100). Program prints the anchor and position
            // afterwards to compare with these.
            element.PositionConfig = _config.Bind("QuickSlots", "Position", new Vector2(0, 100), "");
        }
    }

    /// <summary>
    /// Holds only the two config entries and has no behaviour of its own.
    /// </summary>
    public class ConfigPositionedElement : MonoBehaviour
    {
        public ConfigEntry<TextAnchor> AnchorConfig;
        public ConfigEntry<Vector2> PositionConfig;
    }
}
