/*
 * One test a job, through the plug-in as the example loads it (World.Build), then the rules and
 * branches the jobs rest on. Harmony patches and the scene are shared, so nothing runs in parallel.
 */
using System;
using System.IO;
using System.Linq;
using Auga;
using Auga.Common;
using AugaUnity;
using BepInEx.Bootstrap;
using Example;
using HarmonyLib;
using Jotunn.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test drives game time with Program.Run (seconds) or EngineLoop.Step (one frame, or a given
/// step) and then checks the HUD, enemy HUD, inventory or build UI objects that World.Build set up.
/// Settings are changed through ValConfig and time is run before checking, since the plug-in
/// applies edits on later frames. Any test that changes shared state puts it back in a finally
/// block, because later tests assert on the built values. That state includes settings, static
/// instances, Assets prefabs, Console.Out and the plug-in registry.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so World.Build runs before each one.
    /// </summary>
    public JobTests() => World.Build();

    private static Transform HudRoot => World.Hud.m_rootObject.transform;
    /// <summary>
    /// Casts Transform.Find's result, so a path that does not exist gives null rather than an
    /// exception.
    /// </summary>
    private static RectTransform Find(Transform t, string path) => (RectTransform)t.Find(path);

    // Start, replacements, settings

    [Fact]
    public void PluginStartsWithSettingsAssetsAndPatches()
    {
        Assert.True(ValConfig.HealthBarShow.Value);
        Assert.NotNull(Assets.Hud);
        Assert.NotNull(Assets.DividerMedium);
        // Patch ownership is matched by the plug-in id, so each of the three methods must carry at
        // least one patch registered under it.
        foreach (var method in new[] { AccessTools.Method(typeof(Hud), "Awake"), AccessTools.Method(typeof(InventoryGui), "Awake"), AccessTools.Method(typeof(GUIManager), "ApplyTextStyle") })
            Assert.Contains(Auga.Auga.PluginId, Harmony.GetPatchInfo(method).Owners);
    }

    /// <summary>
    /// The barber screen stands in place of PlayerCustomization. After a respawn request, the
    /// controller's LocalPlayer stays null until one frame has run, and only then does it point at
    /// the new local player.
    /// </summary>
    [Fact]
    public void BarberScreenIsReplacedAndRespawnTakesTheNewPlayer()
    {
        Transform barber = World.GameMain.Find("BarberGui");
        Assert.Null(World.GameMain.Find("PlayerCustomization"));
        Assert.Same(barber.GetComponent<AugaBarberController>(), AugaBarberController.Instance);
        var respawned = new GameObject("respawned").AddComponent<Player>();
        try
        {
            // Restored in finally so that later tests still find the built player as the local
            // player.
            Player.m_localPlayer = respawned;
            World.Game._RequestRespawn();
            Assert.Null(AugaBarberController.Instance.LocalPlayer);
            EngineLoop.Step();
            Assert.Same(respawned, AugaBarberController.Instance.LocalPlayer);
        }
        finally
        {
            Player.m_localPlayer = World.Player;
        }
    }

    /// <summary>
    /// The replacements must keep the stock object names and the sibling order in which TextInput
    /// sits directly before TextViewer. With no replacement prefab, the stock Awake must run and
    /// keep the new object as the instance.
    /// </summary>
    [Fact]
    public void ObjectsAreReplacedOnAwakeAndStockAwakeRunsOnlyWithoutReplacement()
    {
        // Had the stock Awake run on the originals, their instances would be destroyed objects.
        Assert.True(DamageText.instance && TextInput.instance && TextViewer.instance);
        Assert.Equal(new[] { "DamageText", "TextInput", "TextViewer" }, new Component[] { DamageText.instance, TextInput.instance, TextViewer.instance }.Select(c => c.name));
        Assert.Equal(World.GameMain.Find("TextViewer").GetSiblingIndex() - 1, World.GameMain.Find("TextInput").GetSiblingIndex());

        GameObject prefab = Assets.TextViewerPrefab;
        // A null prefab is the case of no replacement.
        Assets.TextViewerPrefab = null;
        try
        {
            var stock = World.Rect("StockViewer", World.GameMain).gameObject.AddComponent<TextViewer>();
            Assert.Same(stock, TextViewer.instance);
            Assert.Equal("StockViewer", stock.name);
        }
        finally
        {
            Assets.TextViewerPrefab = prefab;
            // The stock Awake made StockViewer the static instance, so the built viewer is put
            // back.
            TextViewer.instance = World.GameMain.Find("TextViewer").GetComponent<TextViewer>();
        }
    }

    /// <summary>
    /// Scheduling again under the same key replaces the pending action and restarts its delay.
    /// </summary>
    [Fact]
    public void SettingsEditsAreDebouncedToTheNewestAction()
    {
        int first = 0, newest = 0;
        ConfigChangeDebouncer.Schedule("test", () => first++, 0.5f);
        Program.Run(0.3f);
        ConfigChangeDebouncer.Schedule("test", () => newest++, 0.5f);
        Program.Run(0.3f);
        // The second action was scheduled at 0.3 s with a 0.5 s delay, so it is due at 0.8 s, and
        // only 0.6 s have passed.
        Assert.Equal(0, newest);
        Program.Run(1f);
        // The first action, due at 0.5 s, never runs because it was replaced at 0.3 s.
        Assert.Equal((0, 1), (first, newest));

        // With a zero delay the action runs before Schedule returns, with no frame stepped.
        ConfigChangeDebouncer.Schedule("test", () => newest++, 0f);
        Assert.Equal(2, newest);
    }

    // The HUD

    [Fact]
    public void StatBarsFollowTheSettings()
    {
        // At defaults (StatBarMaxLength 0.4, 110 maximum health) the bar is 220 wide and shows
        // current/max. Setting the length to 0.05 gives 96, and a fixed size gives 200 whatever
        // the length setting.
        var bar = HudRoot.Find("HealthBar").GetComponent<AugaHealthBar>();
        Program.Run(0.1f);
        Assert.Equal(220f, ((RectTransform)bar.transform).sizeDelta.x);
        Assert.Equal("110/110", bar.Text.text);
        // One child of the tick parent is the tick prefab itself, so subtracting it leaves four
        // ticks.
        Assert.Equal(4, bar.TickPrefab.transform.parent.childCount - 1);
        try
        {
            ValConfig.HealthBarTextDisplay.Value = AugaHealthBar.TextDisplayMode.Percentage;
            ValConfig.HealthBarTextPosition.Value = AugaHealthBar.TextPosition.Below;
            ValConfig.HealthBarShowTicks.Value = false;
            ValConfig.StatBarMaxLength.Value = 0.05f;
            Program.Run(0.6f);
            Assert.Equal(96f, ((RectTransform)bar.transform).sizeDelta.x);
            Assert.Equal("100%", bar.Text.text);
            // Text placed below the bar pivots on its top centre.
            Assert.Equal(new Vector2(0.5f, 1f), bar.Text.rectTransform.pivot);
            Assert.False(bar.TickPrefab.transform.parent.gameObject.activeSelf);
            ValConfig.HealthBarFixedSize.Value = true;
            ValConfig.HealthBarShow.Value = false;
            Program.Run(0.6f);
            // Hiding fades the CanvasGroup to alpha 0 rather than deactivating the bar.
            Assert.Equal(0f, bar.GetComponent<CanvasGroup>().alpha);
            ValConfig.HealthBarShow.Value = true;
            Program.Run(0.6f);
            // Fixed size wins over the 0.05 length that is still set.
            Assert.Equal(200f, ((RectTransform)bar.transform).sizeDelta.x);
        }
        finally
        {
            (ValConfig.HealthBarTextDisplay.Value, ValConfig.HealthBarTextPosition.Value) = (AugaHealthBar.TextDisplayMode.CurrentAndMax, AugaHealthBar.TextPosition.Center);
            (ValConfig.HealthBarShowTicks.Value, ValConfig.StatBarMaxLength.Value, ValConfig.HealthBarFixedSize.Value) = (true, 0.4f, false);
            // Lets the restored defaults take effect before the next test.
            Program.Run(0.6f);
        }
    }

    /// <summary>
    /// The readout shows weight over a 300 limit. It fades out after a quiet spell, stays visible
    /// at 270, alternates red and plain text above 300, and hides when the setting is off.
    /// </summary>
    [Fact]
    public void CarryWeightFadesStaysNearTheLimitFlashesOverItAndHidesWhenOff()
    {
        Transform readout = HudRoot.Find("CarryWeight");
        // The readout must come directly after the eitr bar in sibling order.
        Assert.Equal("EitrBar", HudRoot.GetChild(readout.GetSiblingIndex() - 1).name);
        var group = readout.GetComponent<CanvasGroup>();
        var text = readout.Find("Text").GetComponent<TMP_Text>();
        Inventory inventory = World.Player.GetInventory();
        try
        {
            inventory.m_totalWeight = 100.2f;
            Program.Run(0.3f);
            // 100.2 shows as 101, so the weight is rounded up for display.
            Assert.Equal((1f, "101/300"), (group.alpha, text.text));
            Program.Run(6f);
            Assert.Equal(0f, group.alpha);
            inventory.m_totalWeight = 270f;
            Program.Run(7f);
            Assert.Equal(1f, group.alpha);
            inventory.m_totalWeight = 310f;
            // Twenty 0.05 s frames cover one second, which must contain both the red-tagged and
            // the plain form.
            var shown = Enumerable.Range(0, 20).Select(_ => { EngineLoop.Step(0.05f); return text.text; }).ToList();
            Assert.Contains("<color=red>310</color>/300", shown);
            Assert.Contains("310/300", shown);
            ValConfig.CarryWeightShow.Value = false;
            EngineLoop.Step();
            Assert.Equal(0f, group.alpha);
        }
        finally
        {
            ValConfig.CarryWeightShow.Value = true;
            // Zero weight and the setting on leave the readout as the other tests expect.
            inventory.m_totalWeight = 0f;
        }
    }

    /// <summary>
    /// The bar takes the bottom-centre anchor at 100 units up and no config-driven positioning. It
    /// also sorts after the carry weight and food panels, so it draws on top of them.
    /// </summary>
    [Fact]
    public void QuickSlotsBarTakesOverTheOldPositionAndDrawsAbove()
    {
        RectTransform bar = Find(HudRoot, "QuickSlotsHotkeyBar");
        EngineLoop.Step();
        Assert.Equal((new Vector2(0.5f, 0f), new Vector2(0f, 100f)), (bar.anchorMin, bar.anchoredPosition));
        Assert.DoesNotContain(bar.GetComponents<MonoBehaviour>(), c => c is ConfigPositionedElement);
        Assert.True(bar.GetSiblingIndex() > HudRoot.Find("CarryWeight").GetSiblingIndex());
        Assert.True(bar.GetSiblingIndex() > HudRoot.Find("FoodPanel2").GetSiblingIndex());
    }

    [Fact]
    public void FoodPanelsShowTimeLeftAndOnlyTheLocalPlayersEatsAreReported()
    {
        Player player = World.Player;
        // Clearing first puts the meat meal in panel 0 and the berries in panel 1.
        player.m_foods.Clear();
        TMP_Text Timer(int i) => HudRoot.Find($"FoodPanel{i}/TimeText").GetComponent<TMP_Text>();
        Image bar = HudRoot.Find("FoodPanel0").GetComponent<PlayerPanelFoodController>().Bar;
        try
        {
            Assert.True(player.EatFood(new ItemDrop.ItemData { m_shared = { m_name = "meat", m_foodBurnTime = 1500f } }));
            player.EatFood(new ItemDrop.ItemData { m_shared = { m_name = "berries", m_foodBurnTime = 50f } });
            Program.Run(0.1f);
            // The third panel has no food, so its timer is disabled. The fill near 1 shows that a
            // freshly eaten meal counts as full.
            Assert.Equal(("25m", "49s", false), (Timer(0).text, Timer(1).text, Timer(2).enabled));
            Assert.InRange(bar.fillAmount, 0.99f, 1f);

            // Neither another player's meal nor a failed eat reports a new full time.
            new GameObject("other").AddComponent<Player>().EatFood(new ItemDrop.ItemData { m_shared = { m_name = "meat", m_foodBurnTime = 3000f } });
            player.EatFood(new ItemDrop.ItemData { m_shared = { m_name = "bread", m_foodBurnTime = 10f } });
            Assert.False(player.EatFood(new ItemDrop.ItemData { m_shared = { m_name = "meat", m_foodBurnTime = 3000f } }));
            EngineLoop.Step();
            Assert.InRange(bar.fillAmount, 0.99f, 1f);

            // With the setting off, timers are disabled on the next frame.
            ValConfig.FoodTimeOnHud.Value = false;
            EngineLoop.Step();
            Assert.False(Timer(0).enabled);
        }
        finally
        {
            ValConfig.FoodTimeOnHud.Value = true;
            player.m_foods.Clear();
        }
    }

    /// <summary>
    /// SetBar(0.3) on a Filled image sets fillAmount to 0.3 and keeps the 100 width. On a Sliced
    /// image it scales the width to 30 and leaves fillAmount at 1.
    /// </summary>
    [Fact]
    public void FilledBarsTakeFillAmountAndOthersKeepTheStockSetBar()
    {
        GuiBar Bar(Image.Type type)
        {
            var bar = World.Rect("bar", World.GameMain, 0, 0, 100, 10, typeof(Image)).gameObject.AddComponent<GuiBar>();
            (bar.m_bar, bar.m_barImage) = ((RectTransform)bar.transform, bar.GetComponent<Image>());
            bar.m_barImage.type = type;
            bar.SetBar(0.3f);
            return bar;
        }

        GuiBar filled = Bar(Image.Type.Filled), sliced = Bar(Image.Type.Sliced);
        Assert.Equal((0.3f, 100f), (filled.m_barImage.fillAmount, filled.m_bar.sizeDelta.x));
        // 0.3 × 100 is not exactly 30 in float, so the comparison is approximate.
        Assert.Equal((1f, 30f), (sliced.m_barImage.fillAmount, sliced.m_bar.sizeDelta.x), new ApproxComparer());
    }

    // Enemy bars and damage numbers

    [Fact]
    public void EnemyStarsMoveWithTheSettingOnOrdinaryEnemiesOnly()
    {
        // Reads the vertical anchored position of the level_2 star.
        float StarY(GameObject hud) => Find(hud.transform, "level_2").anchoredPosition.y;
        GameObject enemy = World.EnemyHud.m_huds[World.Enemy].m_gui, mount = World.EnemyHud.m_huds[World.Mount].m_gui, player = World.EnemyHud.m_huds[World.Player].m_gui;
        Assert.Equal(5.5f, Find(enemy.transform, "Health").sizeDelta.y);
        Assert.Equal(7.25f, StarY(enemy));
        try
        {
            ValConfig.EnemyHudStarsBelowBar.Value = true;
            Program.Run(0.6f);
            // The base HUD template moves too, so HUDs made later match.
            Assert.Equal((-2.5f, -2.5f), (StarY(enemy), StarY(World.EnemyHud.m_baseHud)));
            // The mount and player HUDs keep the default 7.25.
            Assert.Equal((7.25f, 7.25f), (StarY(mount), StarY(player)));
        }
        finally
        {
            ValConfig.EnemyHudStarsBelowBar.Value = false;
            Program.Run(0.6f);
        }
    }

    /// <summary>
    /// The boss health bar gets a border drawn last and the bar background sprite. It also gets
    /// ticks at quarters, whose middle one is more opaque (0.75 against 0.5), and a mask that hides
    /// its own graphic.
    /// </summary>
    [Fact]
    public void BossBarTakesThePlayerBarLookAndItsFillFollowsTheGamesColour()
    {
        Transform health = World.EnemyHud.m_huds[World.Boss].m_gui.transform.Find("Health");
        Assert.Equal("Border", health.GetChild(health.childCount - 1).name);
        Assert.Equal("bar_background", health.Find("bkg").GetComponent<Image>().sprite.name);
        var ticks = Find(health, "Ticks").Cast<RectTransform>().ToList();
        Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, ticks.Select(t => t.anchorMin.x));
        Assert.Equal(new[] { 0.5f, 0.75f, 0.5f }, ticks.Select(t => t.GetComponent<Image>().color.a));
        Assert.False(health.Find("health_fast").GetComponent<Mask>().showMaskGraphic);
        Assert.Equal(new Color(0.75f, 0.16f, 0.12f), health.Find("health_fast/bar/fill").GetComponent<Image>().color);
        EngineLoop.Step();
        // The name divider width is set only after a frame has run.
        Assert.Equal(320f, Find(health.parent, "Name/NameDivider/Content").sizeDelta.x);

        // SetColor must reach the nested fill image of the slow bar.
        health.Find("health_slow").GetComponent<GuiBar>().SetColor(new Color(1f, 0.5f, 0f));
        Assert.Equal(new Color(1f, 0.5f, 0f), health.Find("health_slow/bar/fill").GetComponent<Image>().color);
    }

    /// <summary>
    /// With Assets.Hud null there is no player bar to copy, so the boss HUD logs a warning and gets
    /// no border, but it still gets the name divider.
    /// </summary>
    [Fact]
    public void BossBarWithoutAPlayerBarWarnsKeepsItsLookAndGetsTheDivider()
    {
        GameObject hudPrefab = Assets.Hud;
        TextWriter console = Console.Out;
        var log = new StringWriter();
        try
        {
            Assets.Hud = null;
            // The warning is written to standard output, so output is captured here.
            Console.SetOut(log);
            RectTransform root = World.Rect("OtherEnemyHud", World.GameMain);
            // Unity defers Awake on an inactive object, so the EnemyHud wakes only when activated
            // below, after its Boss hierarchy exists.
            root.gameObject.SetActive(false);
            var enemyHud = root.gameObject.AddComponent<EnemyHud>();
            enemyHud.m_baseHudBoss = World.Rect("Boss", root).gameObject;
            World.Rect("bkg", World.Rect("Health", enemyHud.m_baseHudBoss.transform), types: typeof(Image));
            World.Rect("Name", enemyHud.m_baseHudBoss.transform, types: typeof(TMP_Text));
            root.gameObject.SetActive(true);
            Assert.Contains("[Warning:Auga] The player health bar was not found", log.ToString());
            Assert.Null(enemyHud.m_baseHudBoss.transform.Find("Health/Border"));
            Assert.NotNull(enemyHud.m_baseHudBoss.transform.Find("Name/NameDivider"));
        }
        finally
        {
            Console.SetOut(console);
            Assets.Hud = hudPrefab;
            EnemyHud.instance = World.EnemyHud;
            // EnemyHudBars keeps the styled HUD in a private static field, so Traverse points it
            // back at the built HUD.
            Traverse.Create(typeof(EnemyHudBars)).Field("_styledHud").SetValue(World.EnemyHud);
        }
    }

    /// <summary>
    /// Only TooHard uses one colour for both targets. On the player, any damage (weak included)
    /// uses PlayerDamage, and immune uses PlayerNoDamage.
    /// </summary>
    [Fact]
    public void DamageNumbersAreColouredByTypeAndTarget()
    {
        var cases = new (DamageText.TextType, string, bool, Color)[]
        {
            (DamageText.TextType.Normal, "12", false, Colors.NormalDamage), (DamageText.TextType.Resistant, "6", false, Colors.ResistDamage),
            (DamageText.TextType.Weak, "30", false, Colors.WeakDamage), (DamageText.TextType.Immune, "0", false, Colors.ImmuneDamage),
            (DamageText.TextType.TooHard, "", false, Colors.TooHard), (DamageText.TextType.Weak, "9", true, Colors.PlayerDamage),
            (DamageText.TextType.Immune, "0", true, Colors.PlayerNoDamage), (DamageText.TextType.TooHard, "", true, Colors.TooHard),
            (DamageText.TextType.Heal, "8", true, Colors.Healing),
        };
        foreach (var (type, text, mySelf, color) in cases)
        {
            // Each call appends a world text, so Last is the one just added.
            DamageText.instance.AddInworldText(type, default, 5f, text, mySelf);
            Assert.Equal(color, DamageText.instance.m_worldTexts.Last().m_textField.color);
        }
    }

    // Inventory buttons, build menu, UI made through Jotunn

    [Fact]
    public void CompanionButtonsAreLaidOutInTwoRowsFollowingShownButtons()
    {
        // With the companion loaded, container buttons sit at 50 and 470 and the bottom divider
        // starts at 510, after the last shown button.
        RectTransform container = World.InventoryGui.m_container, player = World.InventoryGui.m_player;
        EngineLoop.Step();
        Assert.Equal((50f, 470f, 510f), (Find(container, "TakeAll").anchoredPosition.x, Find(container, "RecycleAll").anchoredPosition.x, Find(container, "Divider Bottom").offsetMin.x));
        Assert.Equal((new Vector2(40f, 40f), 94f, -8f), (Find(player, "sortInventoryButton").sizeDelta, Find(player, "sortInventoryButton").anchoredPosition.x, Find(player, "sortInventoryButton/Text").sizeDelta.x));
        Assert.Equal((246f, 100f), (Find(player, "StandardDivider").offsetMin.x, Find(player, "TrashDivider/DividerLeft").offsetMin.x));
        container.Find("RecycleAll").gameObject.SetActive(false);
        EngineLoop.Step();
        // Hiding RecycleAll moves the divider left by 84 to follow TakeAll, and showing it again
        // restores 510.
        Assert.Equal(426f, Find(container, "Divider Bottom").offsetMin.x);
        container.Find("RecycleAll").gameObject.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(510f, Find(container, "Divider Bottom").offsetMin.x);
    }

    [Fact]
    public void WithoutTheCompanionTheInventoryScreenIsLeftAlone()
    {
        var companion = Chainloader.PluginInfos["modauthor.quick_stack_store"];
        // Unregisters the companion so the patched Awake sees it as absent; it is re-registered in
        // finally.
        Chainloader.PluginInfos.Remove("modauthor.quick_stack_store");
        try
        {
            RectTransform root = World.Rect("OtherInventory", World.GameMain);
            // Kept inactive until the container and player children exist, so Awake runs on the
            // full layout.
            root.gameObject.SetActive(false);
            var gui = root.gameObject.AddComponent<InventoryGui>();
            (gui.m_container, gui.m_player) = (World.Rect("c", root), World.Rect("p", root));
            World.Rect("TakeAll", gui.m_container);
            World.Rect("Armor", gui.m_player);
            root.gameObject.SetActive(true);
            // The InventoryGui itself is the only behaviour, so nothing was added to the screen.
            Assert.Single(root.GetComponents<MonoBehaviour>());
        }
        finally
        {
            Chainloader.PluginInfos["modauthor.quick_stack_store"] = companion;
            InventoryGui.instance = World.InventoryGui;
        }
    }

    [Fact]
    public void BuildMenuRepairRowAmountsAndMissingIconsAreRestyled()
    {
        BuildUi ui = World.BuildUi;
        GameObject row = ui.transform.Find("RepairRow").gameObject;
        // An argument of 0 hides the repair row, 3 shows it, and an open tag list hides it as
        // well.
        ui.UpdatePieceButtons(0);
        Assert.False(row.activeSelf);
        ui.UpdatePieceButtons(3);
        Assert.True(row.activeSelf);
        ui.SetTagListActive(true);
        Assert.False(row.activeSelf);
        ui.SetTagListActive(false);
        Assert.True(row.activeSelf);

        TMP_Text Amount(Transform root, bool enough)
        {
            InventoryGui.SetupRequirement(root.Find("res0"), 2, enough);
            return root.Find("res0/res_amount").GetComponent<TMP_Text>();
        }

        // Requirement amounts under the build UI are recoloured Brown2, or red when short. Those
        // under the inventory screen keep white.
        Assert.Equal(AugaPanelRestyler.Brown2, Amount(ui.transform, true).color);
        Assert.Equal(Color.red, Amount(ui.transform, false).color);
        Assert.Equal(Color.white, Amount(World.InventoryGui.transform, true).color);

        // An icon whose requirements are not met takes the Missing colour, and a met one returns
        // to white.
        ui.m_pieceButtons[0].UpdateRequirements(false);
        Assert.Equal(BuildUiPieceButton_UpdateRequirements_Patch.Missing, ui.m_pieceButtons[0].m_icon.color);
        ui.m_pieceButtons[0].UpdateRequirements(true);
        Assert.Equal(Color.white, ui.m_pieceButtons[0].m_icon.color);
    }

    /// <summary>
    /// A panel built by another plug-in through Jotunn gets the brown panel and text colours. A
    /// scroll view made directly through GUIManager keeps its white image.
    /// </summary>
    [Fact]
    public void UiFromAnotherPluginIsRestyledAndUiFromNoPluginIsNot()
    {
        GameObject panel = World.Companion.BuildPanel(World.GameMain);
        Assert.Equal((AugaPanelRestyler.Brown1, AugaPanelRestyler.Brown2), (panel.GetComponent<Image>().color, panel.GetComponentsInChildren<TMP_Text>()[0].color));

        GameObject unknown = GUIManager.Instance.CreateScrollView(World.GameMain, 10, 10);
        Assert.Equal(Color.white, unknown.GetComponent<Image>().color);
    }

    private class ApproxComparer : System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        /// <summary>
        /// Each item may differ by less than 1e-4.
        /// </summary>
        public bool Equals((float, float) a, (float, float) b) => Math.Abs(a.Item1 - b.Item1) < 1e-4 && Math.Abs(a.Item2 - b.Item2) < 1e-4;
        /// <summary>
        /// A constant hash puts every pair in one bucket, so Equals alone decides.
        /// </summary>
        public int GetHashCode((float, float) obj) => 0;
    }
}
