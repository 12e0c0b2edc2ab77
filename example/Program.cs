/*
 * Starts the plug-in as the host would (World.Build), fires each game event once, steps frames
 * and prints a line for each job saying what the plug-in did.
 */
using System;
using System.Linq;
using Auga;
using AugaUnity;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Main runs the checks in one fixed sequence on one shared world. Later checks see every
    /// setting and object change that earlier checks made, so reordering them changes what gets
    /// printed.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Build returns at once if it has already run, so a test that built the world first
            // leaves that world in place.
            World.Build();
            // One second is 20 steps of 0.05 s. Each Update and LateUpdate runs before anything is
            // read.
            Run(1f);
            // Only patches whose owner list holds Auga's PluginId are counted. The companion patch
            // applied through Auga's own Harmony instance counts. QuickSlotsPlugin's Hud.Awake
            // postfix uses its own id, so that method counts only if Auga patches it too.
            int patched = Harmony.GetAllPatchedMethods().Count(m => Harmony.GetPatchInfo(m).Owners.Contains(Auga.Auga.PluginId));
            // Assets.Load leaves every prefab null when the bundle is absent, so this count can be
            // 0.
            int prefabs = new[] { Assets.AugaBarber, Assets.DamageText, Assets.TextInput, Assets.TextViewerPrefab, Assets.InventoryScreen, Assets.Hud, Assets.DividerMedium }.Count(p => p != null);
            Say("start", $"settings bound (StatBarScale {ValConfig.StatBarScale.Value}), {prefabs} prefabs loaded, {patched} game methods patched");
            Say("replacements", "under _GameMain now: " + string.Join(", ", Children(World.GameMain)) + $"; DamageText.instance is {(DamageText.instance.transform.parent == World.GameMain ? "the plug-in's copy" : "the stock one")}");

            Transform hudroot = World.Hud.m_rootObject.transform;
            // Transform.Find searches only direct children. It returns null when no child has that
            // name, and the GetComponent call on it would then throw.
            var health = hudroot.Find("HealthBar").GetComponent<AugaHealthBar>();
            // World gives the player a maximum health of 110. If the bar reads that maximum with
            // ticks on, UpdateTicks lays ticks at 25, 50, 75 and 100 points, and Bar reports 4.
            Say("stat bars", Bar(health));
            ValConfig.StatBarMaxLength.Value = 0.05f;
            ValConfig.HealthBarShowTicks.Value = false;
            ValConfig.HealthBarTextDisplay.Value = AugaHealthBar.TextDisplayMode.Percentage;
            ValConfig.HealthBarTextPosition.Value = AugaHealthBar.TextPosition.Above;
            // The two reads, after 0.2 s and after 0.6 s in total, show whether the four edits
            // reach the bar at once or only on a later frame.
            Run(0.2f);
            Say("settings", $"4 edits at once; after 0.2 s ticks still {health.ShowTicks}, after 0.6 s:");
            Run(0.4f);
            Say("stat bars", Bar(health));

            var weight = hudroot.Find("CarryWeight");
            var group = weight.GetComponent<CanvasGroup>();
            // The weight is written straight into the inventory field, and the display only reads
            // it on later frames, so a Run comes before each read.
            World.Player.GetInventory().m_totalWeight = 120.2f;
            Run(0.5f);
            // GetChild(index - 1) names the child drawn just before CarryWeight. It would throw if
            // CarryWeight were the first child.
            Say("carry weight", $"next to {hudroot.GetChild(weight.GetSiblingIndex() - 1).name}, shows {Text(weight.Find("Text"))} at alpha {group.alpha}");
            Run(6f);
            Say("carry weight", $"alpha {group.alpha} after the delay");
            World.Player.GetInventory().m_totalWeight = 310f;
            Run(0.2f);
            Say("carry weight", $"over the limit: {Text(weight.Find("Text"))} at alpha {group.alpha}");

            Transform quickSlots = hudroot.Find("QuickSlotsHotkeyBar");
            var rect = (RectTransform)quickSlots;
            // The component is matched by its type name, so the check still passes if
            // ConfigPositionedElement cannot be referenced. A true result means the quick slots
            // plug-in's positioning component is gone.
            Say("quick slots", $"anchor {rect.anchorMin}, position {rect.anchoredPosition}, old element gone: {quickSlots.GetComponents<MonoBehaviour>().All(c => c.GetType().Name != "ConfigPositionedElement")}, drawn at {quickSlots.GetSiblingIndex()} of {hudroot.childCount}");

            // The nested m_shared initializer without new writes into the object that ItemData
            // already holds, so that object must not be null.
            World.Player.EatFood(new ItemDrop.ItemData { m_shared = { m_name = "$item_cookedmeat", m_foodBurnTime = 1500f } });
            World.Player.EatFood(new ItemDrop.ItemData { m_shared = { m_name = "$item_raspberries", m_foodBurnTime = 70f } });
            Run(15f);
            Transform food0 = hudroot.Find("FoodPanel0"), food1 = hudroot.Find("FoodPanel1");
            // If the bar shows the share of time left, the 1500 s food would have about 0.99 left
            // after 15 s, that is 1485/1500, printed to two places. Only two foods were eaten, so
            // the third panel's text shows whether empty slots are hidden.
            Say("food", $"panel 0 shows {Text(food0.Find("TimeText"))} with {food0.GetComponent<PlayerPanelFoodController>().Bar.fillAmount:0.00} left, panel 1 shows {Text(food1.Find("TimeText"))}, panel 2 shown: {hudroot.Find("FoodPanel2/TimeText").GetComponent<TMP_Text>().enabled}");

            // The image starts 100 wide, so the width printed after SetBar shows whether a Filled
            // image is resized or only filled.
            var filled = World.Rect("FilledBar", World.GameMain, 0, 0, 100, 10, typeof(Image)).gameObject.AddComponent<GuiBar>();
            filled.m_bar = (RectTransform)filled.transform;
            filled.m_barImage = filled.GetComponent<Image>();
            filled.m_barImage.type = Image.Type.Filled;
            filled.SetBar(0.3f);
            Say("filled bars", $"SetBar(0.3) on a filled bar: fillAmount {filled.m_barImage.fillAmount}, width {filled.m_bar.sizeDelta.x}");

            // m_huds is keyed by character. The mount was shown with ShowHud's second argument set
            // to true, which keeps its hud apart from the enemy's when the stars-below setting is
            // checked.
            Transform enemyHud = World.EnemyHud.m_huds[World.Enemy].m_gui.transform, mountHud = World.EnemyHud.m_huds[World.Mount].m_gui.transform;
            Say("enemy bars", $"bar height {((RectTransform)enemyHud.Find("Health")).sizeDelta.y}, stars at y {Y(enemyHud.Find("level_2"))}");
            ValConfig.EnemyHudStarsBelowBar.Value = true;
            Run(0.6f);
            Say("enemy bars", $"stars below: enemy stars at y {Y(enemyHud.Find("level_2"))}, mount's stay at {Y(mountHud.Find("level_2"))}");

            Transform boss = World.EnemyHud.m_huds[World.Boss].m_gui.transform;
            // Children lists only direct children. World builds health_fast with a single child
            // named bar, so anything listed beyond that comes from the plug-in.
            Say("boss bar", "Health holds " + string.Join(", ", Children(boss.Find("Health"))) + "; ticks " + string.Join(", ", Children(boss.Find("Health/Ticks"))) + $"; divider under the name: {boss.Find("Name/NameDivider") != null}");
            boss.Find("Health/health_fast").GetComponent<GuiBar>().SetColor(new Color(1f, 0.5f, 0f));
            // The colour is set on the GuiBar, but the colour read back is on a fill image deeper
            // down. Any change there comes from the SetColor postfix that syncs the boss fill.
            Say("boss fill", $"recoloured to orange, fill now {boss.Find("Health/health_fast/bar/fill").GetComponent<Image>().color}");

            foreach (var (type, text, mySelf) in new[] { (DamageText.TextType.Normal, "12", false), (DamageText.TextType.Weak, "30", false), (DamageText.TextType.Normal, "5", true), (DamageText.TextType.Immune, "0", true), (DamageText.TextType.Heal, "8", true) })
            {
                // Passing default puts the text at Vector3.zero. Last() assumes the call appended
                // exactly one entry to m_worldTexts.
                DamageText.instance.AddInworldText(type, default, 5f, text, mySelf);
                Say("damage numbers", $"{type} {text}{(mySelf ? " on the player" : "")}: {DamageText.instance.m_worldTexts.Last().m_textField.color}");
            }

            RectTransform container = World.InventoryGui.m_container;
            // World places TakeAll at x 50, the five other buttons all at x 0, and Divider Bottom
            // from x 300. Any other positions printed here come from the plug-in's layout.
            Say("inventory buttons", Row(container, "TakeAll", "RecycleAll", "Divider Bottom"));
            container.Find("RecycleAll").gameObject.SetActive(false);
            // The layout sees the hidden button only on a later frame, and after that
            // sortContainerButton is the last one in the row.
            Run(0.1f);
            Say("inventory buttons", "RecycleAll hidden: " + Row(container, "TakeAll", "sortContainerButton", "Divider Bottom"));

            World.BuildUi.UpdatePieceButtons(2);
            // SyncRepairRow shows the row only while the tag list is closed and at least one piece
            // button is active.
            Say("build menu", $"2 pieces: repair row shown {World.BuildUi.transform.Find("RepairRow").gameObject.activeSelf}");
            // Opening the tag list must hide the row again, because the row would otherwise lie
            // over the list.
            World.BuildUi.SetTagListActive(true);
            Say("build menu", $"tag list open: repair row shown {World.BuildUi.transform.Find("RepairRow").gameObject.activeSelf}");
            InventoryGui.SetupRequirement(World.BuildUi.transform.Find("res0"), 3, true);
            InventoryGui.SetupRequirement(World.InventoryGui.transform.Find("res0"), 3, true);
            // World built four piece buttons, and index 1 is the second of them.
            World.BuildUi.m_pieceButtons[1].UpdateRequirements(false);
            Say("build menu", $"amount under the HUD {Text(World.BuildUi.transform.Find("res0/res_amount"), true)}, in the inventory {Text(World.InventoryGui.transform.Find("res0/res_amount"), true)}, missing icon {World.BuildUi.m_pieceButtons[1].m_icon.color}");

            GameObject panel = World.Companion.BuildPanel(World.GameMain);
            // AugaPanelRestyler.Restyle gives other graphics Brown1 (0.25, 0.19, 0.14) and texts
            // Brown2 (0.83, 0.67, 0.47). These two colours show whether the scroll view was
            // restyled.
            Say("jotunn ui", $"another plug-in's scroll view: background {panel.GetComponent<Image>().color}, text {panel.GetComponentsInChildren<TMP_Text>()[0].color}");

            Say("barber", $"BarberGui previews {AugaBarberController.Instance.LocalPlayer.name}");
            Player.m_localPlayer = new GameObject("Respawned player").AddComponent<Player>();
            // AugaBarberController.Update takes a new local player only while it holds none. The
            // respawn request therefore has to clear it, or the old player would still be shown
            // after the step below.
            World.Game._RequestRespawn();
            Run(0.1f);
            Say("barber", $"after a respawn it previews {AugaBarberController.Instance.LocalPlayer.name}");
        }

        /// <summary>
        /// Run steps the engine in fixed 0.05 s frames and rounds up to whole frames: 0.12 s runs 3
        /// steps. Zero or a negative time runs none.
        /// </summary>
        public static void Run(float seconds)
        {
            // The 0.001 margin absorbs float drift. For Run(0.2f) the sum after four steps can
            // land just under 0.2, which without the margin would add a fifth step.
            for (float t = 0f; t < seconds - 0.001f; t += 0.05f) EngineLoop.Step(0.05f);
        }

        private static void Say(string job, string what) => Console.WriteLine($"{job}: {what}");
        private static string[] Children(Transform t) => t.Cast<Transform>().Select(c => c.name).ToArray();
        /// <summary>
        /// Both reads throw if the transform has no TMP_Text.
        /// </summary>
        private static string Text(Transform t, bool color = false) => t.GetComponent<TMP_Text>().text + (color ? " in " + t.GetComponent<TMP_Text>().color : "");
        /// <summary>
        /// The ticks parent also holds TickPrefab itself, so one child is left out of the count. A
        /// hidden parent counts as 0 ticks.
        /// </summary>
        private static string Bar(AugaHealthBar bar) =>
            $"{bar.name} {((RectTransform)bar.transform).sizeDelta.x} long, text '{bar.Text.text}' {bar.DisplayTextPosition}, {(bar.TickPrefab.transform.parent.gameObject.activeSelf ? bar.TickPrefab.transform.parent.childCount - 1 : 0)} ticks shown";
        private static float Y(Transform t) => ((RectTransform)t).anchoredPosition.y;

        /// <summary>
        /// Divider offsetMin.x is its left edge. With pivot x 0, Divider Bottom at 300 gives 300 −
        /// 280 × 0 = 300.
        /// </summary>
        private static string Row(RectTransform panel, string first, string last, string divider) =>
            $"{first} at x {((RectTransform)panel.Find(first)).anchoredPosition.x}, {last} at x {((RectTransform)panel.Find(last)).anchoredPosition.x}, {divider} starts at {((RectTransform)panel.Find(divider)).offsetMin.x}";
    }
}
