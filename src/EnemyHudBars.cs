/*
 * Gives enemy health bars a thinner, framed look and handles the star markers beside them. Apply
 * styles the template huds once: it shortens the normal enemy bar and places its stars. It also
 * rebuilds the boss bar from the sprites and colours of the player's own health bar, and adds a
 * divider under the boss name. ApplyStarSetting re-runs star placement on the template and on
 * every live normal enemy hud. It only does so when the current EnemyHud is the one Apply styled.
 * SyncBossFill keeps the visible boss fill's colour matched to the bar image the game still
 * colours.
 */
using System.Linq;
using AugaUnity;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Auga
{
    public static class EnemyHudBars
    {
        private const float EnemyBarHeight = 5.5f;
        private const float EnemyBarFrame = 2f;
        private const float SpriteScale = 2f;
        private const float FrameInset = 25f;
        private const float FillTip = 21f;
        private const float SlowFillLag = 1.5f;
        private const float TickWidth = 24f;
        private const float BossNameLineLength = 60f;
        private static readonly float[] TickFractions = { 0.25f, 0.5f, 0.75f };
        /// <summary>
        /// Remembers which EnemyHud got styled, so ApplyStarSetting never repositions stars on a
        /// hud that Apply has not set up.
        /// </summary>
        private static EnemyHud _styledHud;

        public static void Apply(EnemyHud enemyHud)
        {
            _styledHud = enemyHud;
            if (enemyHud.m_baseHud != null)
            {
                ShortenEnemyBar(enemyHud.m_baseHud.transform);
                PlaceStars(enemyHud.m_baseHud.transform);
            }

            if (enemyHud.m_baseHudBoss != null)
            {
                PlayerBarLook look = FindPlayerBarLook();
                if (look != null)
                {
                    StyleBossBar(enemyHud.m_baseHudBoss.transform, look);
                }
                else
                {
                    // Without the player bar's parts the boss bar keeps its own images, but it
                    // still gets the name divider.
                    Auga.LogWarning("The player health bar was not found in the HUD prefab, so the boss bar keeps its flat look.");
                }

                AddBossNameDivider(enemyHud.m_baseHudBoss.transform);
            }
        }

        public static void ApplyStarSetting()
        {
            EnemyHud enemyHud = EnemyHud.instance;
            if (enemyHud == null || enemyHud != _styledHud)
            {
                return;
            }

            if (enemyHud.m_baseHud != null)
            {
                PlaceStars(enemyHud.m_baseHud.transform);
            }

            foreach (EnemyHud.HudData hud in enemyHud.m_huds.Values)
            {
                // Mounts, bosses, players and entries whose gui or character is gone are skipped;
                // only ordinary enemy huds carry the stars moved here.
                if (hud?.m_gui == null || hud.m_isMount || hud.m_character == null || hud.m_character.IsBoss() || hud.m_character.IsPlayer())
                {
                    continue;
                }

                PlaceStars(hud.m_gui.transform);
            }
        }

        // Only the height is given up
        private static void ShortenEnemyBar(Transform hud)
        {
            if (hud.Find("Health") is not RectTransform health)
            {
                return;
            }

            // The top edge is computed as position plus height and kept fixed. With y 10 and
            // height 10, the top is 20; the new height 5.5 puts y at 14.5, so the bar shrinks from
            // below.
            float top = health.anchoredPosition.y + health.sizeDelta.y;
            health.sizeDelta = new Vector2(health.sizeDelta.x, EnemyBarHeight);
            health.anchoredPosition = new Vector2(health.anchoredPosition.x, top - EnemyBarHeight);
        }

        // Above the bar by default; the setting moves the stars below it
        private static void PlaceStars(Transform hud)
        {
            if (hud.Find("Health") is not RectTransform health)
            {
                return;
            }

            // The bar position is shifted by half the hud's height into the hud's centre-based
            // frame. With hud height 40 and bar y 30, top is 10.
            float top = health.anchoredPosition.y - ((RectTransform)hud).rect.height / 2f;
            bool below = ValConfig.EnemyHudStarsBelowBar.Value;
            foreach (Transform child in hud)
            {
                if (!child.name.StartsWith("level_") || child is not RectTransform star)
                {
                    continue;
                }

                // With top 10, a 10-high star below the bar sits at 10 − 2 − 5 = 3. Above the bar,
                // with a 5.5-high bar, it sits at 10 + 2.75 = 12.75. Only children named level_…
                // are moved.
                float y = below ? top - EnemyBarFrame - star.rect.height / 2f : top + health.rect.height / 2f;
                star.anchoredPosition = new Vector2(star.anchoredPosition.x, y);
            }
        }

        private class PlayerBarLook
        {
            public Image Background;
            public Image Border;
            public Image Fill;
            public Image Mask;
            public Image Tick;
        }

        /// <summary>
        /// Returns null unless every part is present, including the Image on the fast bar's parent,
        /// which serves as the mask shape. Callers then treat null as "no player bar to copy".
        /// </summary>
        private static PlayerBarLook FindPlayerBarLook()
        {
            if (Assets.Hud == null)
            {
                return null;
            }

            AugaHealthBar health = Assets.Hud.GetComponentsInChildren<AugaHealthBar>(true).FirstOrDefault(x => x.Mode == AugaHealthBar.ModeType.Health);
            if (health == null || health.FastBar == null || health.Background == null || health.Border == null || health.TickPrefab == null)
            {
                return null;
            }

            PlayerBarLook look = new PlayerBarLook
            {
                Background = health.Background.GetComponent<Image>(),
                Border = health.Border.GetComponent<Image>(),
                Fill = health.FastBar.GetComponent<Image>(),
                Mask = health.FastBar.transform.parent != null ? health.FastBar.transform.parent.GetComponent<Image>() : null,
                Tick = health.TickPrefab.GetComponent<Image>()
            };
            return look.Background != null && look.Border != null && look.Fill != null && look.Mask != null && look.Tick != null ? look : null;
        }

        // The vanilla bar's own parts restyled in place
        private static void StyleBossBar(Transform hud, PlayerBarLook look)
        {
            if (hud.Find("Health") is not RectTransform root)
            {
                return;
            }

            // The width is read before any child is changed and is passed to every fill, so all
            // three fills share the same inset span.
            float width = root.rect.width;

            if (root.Find("bkg") is RectTransform background && background.GetComponent<Image>() is { } backgroundImage)
            {
                Slice(backgroundImage, look.Background.sprite);
                backgroundImage.color = look.Background.color;
                background.offsetMin = background.offsetMax = Vector2.zero;
            }

            // The slow fill keeps its own colour and lags 1.5 units behind on its right edge. The
            // fast fill takes the player bar's fill colour, and the friendly fill keeps its own
            // colour with no lag.
            StyleBossFill(root.Find("health_slow"), look, width, null, SlowFillLag);
            StyleBossFill(root.Find("health_fast"), look, width, look.Fill.color);
            StyleBossFill(root.Find("health_fast_friendly"), look, width);

            // The ticks get their own stretched container on the bar's layer; it is created after
            // the fills, so they draw above them.
            RectTransform ticks = new GameObject("Ticks", typeof(RectTransform)) { layer = root.gameObject.layer }.transform as RectTransform;
            ticks.SetParent(root, false);
            AugaPanelRestyler.Stretch(ticks);
            foreach (float fraction in TickFractions)
            {
                Image tick = AddImage(ticks, $"tick_{Mathf.RoundToInt(fraction * 100)}", look.Tick.sprite);
                // The middle tick is drawn at 0.75 alpha and the quarter ticks at 0.5; the name
                // suffix is the percentage, as in tick_25.
                tick.color = AugaPanelRestyler.WithAlpha(look.Tick.color, fraction == 0.5f ? 0.75f : 0.5f);
                RectTransform rect = tick.rectTransform;
                rect.anchorMin = new Vector2(fraction, 0f);
                rect.anchorMax = new Vector2(fraction, 1f);
                rect.pivot = new Vector2(0.5f, 0.5f);
                rect.sizeDelta = new Vector2(TickWidth, 0f);
                // The offset pulls ticks toward the centre by the frame inset: +12.5 at 25%, 0 at
                // 50%, −12.5 at 75%. That way they mark fractions of the inset fill span, not of
                // the whole bar.
                rect.anchoredPosition = new Vector2(FrameInset * (1f - 2f * fraction), 0f);
            }

            // The border is added last under the bar root, so it draws over the background, fills
            // and ticks.
            Image frame = AddImage(root, "Border", look.Border.sprite);
            Slice(frame, look.Border.sprite);
            frame.color = look.Border.color;
            AugaPanelRestyler.Stretch(frame.rectTransform);
        }

        private static void StyleBossFill(Transform holder, PlayerBarLook look, float width, Color? color = null, float lag = 0f)
        {
            RectTransform bar = holder != null ? holder.Find("bar") as RectTransform : null;
            Image barImage = bar != null ? bar.GetComponent<Image>() : null;
            // A holder that already has a Graphic is skipped, so a second call cannot stack
            // another Image and Mask on the same holder.
            if (barImage == null || holder.GetComponent<Graphic>() != null)
            {
                return;
            }

            // The holder becomes a hidden mask shaped by the player bar's mask sprite, which clips
            // the fill to the framed outline.
            Image masking = holder.gameObject.AddComponent<Image>();
            Slice(masking, look.Mask.sprite);
            masking.raycastTarget = false;
            holder.gameObject.AddComponent<Mask>().showMaskGraphic = false;
            if (color != null)
            {
                barImage.color = color.Value;
            }

            // The bar is moved in by inset plus tip and narrowed by twice the inset. The fill
            // child then reaches back left by the same inset plus tip, so its rounded start is
            // hidden behind the mask.
            bar.anchoredPosition = new Vector2(FrameInset + FillTip, bar.anchoredPosition.y);
            bar.sizeDelta = new Vector2(width - FrameInset * 2f, bar.sizeDelta.y);
            Image fill = AddImage(bar, "fill", look.Fill.sprite);
            Slice(fill, look.Fill.sprite);
            fill.color = barImage.color;
            AugaPanelRestyler.Stretch(fill.rectTransform);
            fill.rectTransform.offsetMin = new Vector2(-(FrameInset + FillTip), 0f);
            fill.rectTransform.offsetMax = new Vector2(-lag, 0f);
            // The original bar image is hidden but kept, because its colour is still what
            // SyncBossFill reads.
            barImage.enabled = false;
        }

        public static void SyncBossFill(GuiBar bar)
        {
            if (bar == null || bar.m_bar == null || bar.m_barImage == null)
            {
                return;
            }

            Transform fill = bar.m_bar.Find("fill");
            Image fillImage = fill != null ? fill.GetComponent<Image>() : null;
            // The colour is copied only when it differs, so an unchanged frame does not dirty the
            // graphic; bars without a fill child are left alone.
            if (fillImage != null && fillImage.color != bar.m_barImage.color)
            {
                fillImage.color = bar.m_barImage.color;
            }
        }

        private static void AddBossNameDivider(Transform hud)
        {
            if (hud.Find("Name") is not RectTransform nameTransform)
            {
                return;
            }

            TMP_Text nameText = nameTransform.GetComponent<TMP_Text>();
            if (nameText == null || Assets.DividerMedium == null)
            {
                return;
            }

            GameObject dividerObj = Object.Instantiate(Assets.DividerMedium, nameTransform, false);
            dividerObj.name = "NameDivider";
            RectTransform dividerRT = dividerObj.transform as RectTransform;
            // The divider is centred on the name: pivot and both anchors sit at the middle, with
            // no offset.
            dividerRT.pivot = dividerRT.anchorMax = dividerRT.anchorMin = new Vector2(.5f, .5f);
            dividerRT.anchoredPosition = Vector2.zero;

            AugaDividerHeader dividerHeader = dividerObj.AddComponent<AugaDividerHeader>();
            dividerHeader.Content = dividerObj.transform.Find("Content") as RectTransform;
            dividerHeader.Text = nameText;
            dividerHeader.LineLength = BossNameLineLength;
        }

        private static Image AddImage(Transform parent, string name, Sprite sprite)
        {
            // The new image takes the parent's layer and ignores raycasts, so the added art never
            // catches pointer input.
            GameObject obj = new GameObject(name, typeof(RectTransform), typeof(Image)) { layer = parent.gameObject.layer };
            obj.transform.SetParent(parent, false);
            Image image = obj.GetComponent<Image>();
            image.sprite = sprite;
            image.raycastTarget = false;
            return image;
        }

        private static void Slice(Image image, Sprite sprite)
        {
            image.sprite = sprite;
            image.type = Image.Type.Sliced;
            image.fillCenter = true;
            // Each sliced sprite is drawn with a pixels-per-unit multiplier of 2, which halves the
            // on-screen size of its borders.
            image.pixelsPerUnitMultiplier = SpriteScale;
        }
    }
}
