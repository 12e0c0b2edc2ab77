/*
 * The plug-in's settings, bound on its config file at start-up. Edits to the stat bar settings
 * re-run StatBars.Apply and edits to EnemyHudStarsBelowBar re-run EnemyHudBars.ApplyStarSetting,
 * each through ConfigChangeDebouncer under its own key, so a burst of edits applies once.
 */
using Auga.Common;
using AugaUnity;
using BepInEx.Configuration;

namespace Auga
{
    public static class ValConfig
    {
        /// <summary>
        /// Every re-apply scheduled here passes this same delay, for the stat bars and the enemy
        /// hud stars alike.
        /// </summary>
        private const float ApplyDelay = 0.5f;

        /// <summary>
        /// Kept after Bind so that MovableHudElement.Init can bind its position settings on the
        /// same file; it stays null until Bind runs, so any Init must come after Bind.
        /// </summary>
        public static ConfigFile Config;
        public static ConfigEntry<float> StatBarScale;
        public static ConfigEntry<float> StatBarMaxLength;
        public static ConfigEntry<bool> CarryWeightShow;
        public static ConfigEntry<float> CarryWeightFadeDelay;
        public static ConfigEntry<float> CarryWeightKeepShownWithin;
        public static ConfigEntry<bool> EnemyHudStarsBelowBar;
        public static ConfigEntry<bool> FoodTimeOnHud;

        public static ConfigEntry<bool> HealthBarShow, StaminaBarShow, EitrBarShow;
        public static ConfigEntry<bool> HealthBarFixedSize, StaminaBarFixedSize, EitrBarFixedSize;
        public static ConfigEntry<AugaHealthBar.TextDisplayMode> HealthBarTextDisplay, StaminaBarTextDisplay, EitrBarTextDisplay;
        public static ConfigEntry<AugaHealthBar.TextPosition> HealthBarTextPosition, StaminaBarTextPosition, EitrBarTextPosition;
        public static ConfigEntry<bool> HealthBarShowTicks, StaminaBarShowTicks, EitrBarShowTicks;

        public static void Bind(ConfigFile config)
        {
            Config = config;
            // Bound directly under HUD rather than through StatBar, so an edit to the scale
            // schedules no StatBars.Apply; the carry weight and food time entries below have no
            // handler either.
            StatBarScale = config.Bind("HUD", "StatBarScale", 1f, "Scale of the stat bars, the carry weight readout and the quick slots bar.");
            // Unlike the scale, this entry goes through StatBar, so it lands in the StatBars
            // section and an edit to it re-applies the bars.
            StatBarMaxLength = StatBar(config, "StatBarMaxLength", 0.4f, "Longest a stat bar that is not of fixed size grows, as a share of the screen width.");
            CarryWeightShow = config.Bind("HUD", "CarryWeightShow", true, "Show the carried weight on the HUD.");
            CarryWeightFadeDelay = config.Bind("HUD", "CarryWeightFadeDelay", 5f, "Seconds the carry weight stays shown after it changes; 0 or less keeps it shown.");
            CarryWeightKeepShownWithin = config.Bind("HUD", "CarryWeightKeepShownWithin", 10f, "Keep the carry weight shown while within this percentage of the maximum.");
            FoodTimeOnHud = config.Bind("HUD", "FoodTimeOnHud", true, "Show each food's time left on the HUD.");
            EnemyHudStarsBelowBar = config.Bind("EnemyHud", "EnemyHudStarsBelowBar", false, "Put the level stars below the enemy health bar instead of above it.");
            // The key is the entry object itself, not the string that every stat bar setting
            // shares, so a star edit and a stat bar edit never fold into one another.
            EnemyHudStarsBelowBar.SettingChanged += (_, _) => ConfigChangeDebouncer.Schedule(EnemyHudStarsBelowBar, EnemyHudBars.ApplyStarSetting, ApplyDelay);

            // Each call binds five StatBars entries whose keys start with the bar's name (here
            // HealthBarShow, HealthBarFixedSize, HealthBarTextDisplay, HealthBarTextPosition and
            // HealthBarShowTicks) and writes them straight into the matching static fields through
            // the out parameters.
            BindBar(config, "HealthBar", out HealthBarShow, out HealthBarFixedSize, out HealthBarTextDisplay, out HealthBarTextPosition, out HealthBarShowTicks);
            BindBar(config, "StaminaBar", out StaminaBarShow, out StaminaBarFixedSize, out StaminaBarTextDisplay, out StaminaBarTextPosition, out StaminaBarShowTicks);
            BindBar(config, "EitrBar", out EitrBarShow, out EitrBarFixedSize, out EitrBarTextDisplay, out EitrBarTextPosition, out EitrBarShowTicks);
        }

        private static void BindBar(ConfigFile config, string bar, out ConfigEntry<bool> show, out ConfigEntry<bool> fixedSize,
            out ConfigEntry<AugaHealthBar.TextDisplayMode> textDisplay, out ConfigEntry<AugaHealthBar.TextPosition> textPosition, out ConfigEntry<bool> showTicks)
        {
            show = StatBar(config, bar + "Show", true, $"Show the {bar}.");
            fixedSize = StatBar(config, bar + "FixedSize", false, $"Keep the {bar} at one length instead of following the maximum.");
            textDisplay = StatBar(config, bar + "TextDisplay", AugaHealthBar.TextDisplayMode.CurrentAndMax, $"The text shown on the {bar}.");
            textPosition = StatBar(config, bar + "TextPosition", AugaHealthBar.TextPosition.Center, $"Where the {bar}'s text stands.");
            showTicks = StatBar(config, bar + "ShowTicks", true, $"Show a tick every 25 points on the {bar}.");
        }

        // A stat bar setting: its edits re-apply the stat bars once the edits settle.
        private static ConfigEntry<T> StatBar<T>(ConfigFile config, string key, T value, string description)
        {
            ConfigEntry<T> entry = config.Bind("StatBars", key, value, description);
            // nameof(StatBars) is the fixed string "StatBars", the same for all sixteen entries
            // made here (StatBarMaxLength plus five per bar), so edits to any of them share one
            // debounce key. The handler is attached after Bind returns, so binding with the
            // default schedules nothing.
            entry.SettingChanged += (_, _) => ConfigChangeDebouncer.Schedule(nameof(StatBars), StatBars.Apply, ApplyDelay);
            return entry;
        }
    }
}
