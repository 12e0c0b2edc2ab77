/*
 * One of the HUD's stat bars, showing the local player's health, stamina or eitr by Mode. Each
 * frame it fills FastBar to the current share of the maximum, sets its own length, lays a tick
 * every 25 points copied from TickPrefab, and writes the text. A bar of fixed length keeps the
 * width it was laid out with; otherwise the length grows with the maximum, that width standing for
 * 100 points, up to MaxScreenShare of the screen width. Hide, no local player or a maximum of 0
 * fade the bar out.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AugaUnity
{
    public class AugaHealthBar : MonoBehaviour
    {
        public enum ModeType { Health, Stamina, Eitr }
        public enum TextDisplayMode { None, Current, CurrentAndMax, Percentage }
        public enum TextPosition { Center, Above, Below }

        private const float PointsPerTick = 25f;
        private const float PointsAtLaidOutWidth = 100f;

        public ModeType Mode;
        public Image FastBar;
        public Image Background;
        public Image Border;
        public GameObject TickPrefab;
        public TMP_Text Text;
        public bool Hide;
        public bool FixedLength;
        public TextDisplayMode TextDisplay;
        public TextPosition DisplayTextPosition;
        public bool ShowTicks;
        public float MaxScreenShare = 1f;

        private CanvasGroup _group;
        private float _laidOutWidth;
        private float _tickedMax = -1f;

        private void Awake()
        {
            _group = gameObject.AddComponent<CanvasGroup>();
            _laidOutWidth = ((RectTransform)transform).sizeDelta.x;
        }

        private void Update()
        {
            Player player = Player.m_localPlayer;
            float current = 0f, max = 0f;
            if (player != null)
            {
                (current, max) = Mode switch
                {
                    ModeType.Stamina => (player.GetStamina(), player.GetMaxStamina()),
                    ModeType.Eitr => (player.GetEitr(), player.GetMaxEitr()),
                    _ => (player.GetHealth(), player.GetMaxHealth())
                };
            }

            _group.alpha = Hide || max <= 0f ? 0f : 1f;
            if (_group.alpha == 0f)
            {
                return;
            }

            RectTransform rect = (RectTransform)transform;
            float length = FixedLength ? _laidOutWidth : Mathf.Min(max * _laidOutWidth / PointsAtLaidOutWidth, Screen.width * MaxScreenShare);
            rect.sizeDelta = new Vector2(length, rect.sizeDelta.y);
            FastBar.fillAmount = current / max;
            UpdateTicks(max);
            UpdateText(current, max);
        }

        private void UpdateTicks(float max)
        {
            Transform ticks = TickPrefab.transform.parent;
            ticks.gameObject.SetActive(ShowTicks);
            if (!ShowTicks || max == _tickedMax)
            {
                return;
            }

            _tickedMax = max;
            foreach (Transform old in ticks)
            {
                if (old != TickPrefab.transform)
                {
                    Destroy(old.gameObject);
                }
            }

            for (float points = PointsPerTick; points < max; points += PointsPerTick)
            {
                GameObject tick = Instantiate(TickPrefab, ticks, false);
                RectTransform tickRect = (RectTransform)tick.transform;
                tickRect.anchorMin = tickRect.anchorMax = new Vector2(points / max, 0.5f);
                tickRect.anchoredPosition = Vector2.zero;
                tick.SetActive(true);
            }
        }

        private void UpdateText(float current, float max)
        {
            Text.enabled = TextDisplay != TextDisplayMode.None;
            Text.text = TextDisplay switch
            {
                TextDisplayMode.Current => $"{Mathf.CeilToInt(current)}",
                TextDisplayMode.CurrentAndMax => $"{Mathf.CeilToInt(current)}/{Mathf.CeilToInt(max)}",
                TextDisplayMode.Percentage => $"{Mathf.RoundToInt(current / max * 100f)}%",
                _ => ""
            };

            // Above hangs the text from the bar's top edge upward, Below from its bottom edge down.
            float y = DisplayTextPosition == TextPosition.Above ? 1f : DisplayTextPosition == TextPosition.Below ? 0f : 0.5f;
            RectTransform textRect = Text.rectTransform;
            textRect.anchorMin = textRect.anchorMax = new Vector2(0.5f, y);
            textRect.pivot = new Vector2(0.5f, 1f - y);
            textRect.anchoredPosition = Vector2.zero;
        }
    }
}
