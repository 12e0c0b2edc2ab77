/*
 * A HUD readout of carried weight against maximum, cloned from the inventory screen's Weight
 * element. It fades in when either number changes and fades out after a configurable delay. It
 * stays visible while near the limit, and the weight flashes red while over it. All timing uses
 * unscaled time, so it keeps working while the game is paused or slowed.
 */
using TMPro;
using UnityEngine;

namespace Auga
{
    public class CarryWeightReadout : MonoBehaviour
    {
        private const float FadeInSeconds = 0.2f;
        private const float FadeOutSeconds = 0.5f;

        private int _weight = -1;
        private int _max = -1;
        private float _changedAt = float.NegativeInfinity;
        private CanvasGroup _group;
        private TMP_Text _text;
        private bool _red;

        public static void Create(Transform hudroot)
        {
            // Create bails out unless the reference element and its Text child exist, which Awake
            // later relies on when it looks up Text without a null check.
            Transform reference = Assets.InventoryScreen.transform.Find("root/Player/Weight");
            if (reference == null || reference.Find("Text")?.GetComponent<TMP_Text>() == null)
            {
                Debug.LogWarning("[Auga] The inventory screen has no Weight/Text, so the HUD shows no carry weight");
                return;
            }

            GameObject readout = Instantiate(reference.gameObject, hudroot, false);
            readout.name = "CarryWeight";
            Transform eitrBar = hudroot.Find("EitrBar");
            if (eitrBar != null)
            {
                // Placed as the next sibling after EitrBar when that bar exists; otherwise the
                // clone stays at the end of hudroot.
                readout.transform.SetSiblingIndex(eitrBar.GetSiblingIndex() + 1);
            }

            readout.AddComponent<CarryWeightReadout>();

            MovableHudElement movable = readout.AddComponent<MovableHudElement>();
            movable.Init("CarryWeight", TextAnchor.LowerLeft, 140, 180);
            movable.GroupScale = ValConfig.StatBarScale;
        }

        private void Awake()
        {
            _group = gameObject.GetComponent<CanvasGroup>();
            if (_group == null)
            {
                _group = gameObject.AddComponent<CanvasGroup>();
            }

            // Starts invisible and never takes input or blocks clicks; Update alone raises the
            // alpha.
            _group.alpha = 0f;
            _group.interactable = false;
            _group.blocksRaycasts = false;

            _text = transform.Find("Text").GetComponent<TMP_Text>();
        }

        private void Update()
        {
            Player player = Player.m_localPlayer;
            if (player == null || !ValConfig.CarryWeightShow.Value)
            {
                _group.alpha = 0f;
                return;
            }

            // Both values are rounded up, so 149.2 of 150 shows as 150/150 and a fractional change
            // only registers once it crosses a whole number.
            int weight = Mathf.CeilToInt(player.GetInventory().GetTotalWeight());
            int max = Mathf.CeilToInt(player.GetMaxCarryWeight());
            bool changed = weight != _weight || max != _max;
            if (changed)
            {
                // The -1 start values mark the first reading, which records the numbers without
                // stamping a change time, so the readout does not pop up when the player spawns.
                if (_weight >= 0)
                {
                    _changedAt = Time.unscaledTime;
                }

                _weight = weight;
                _max = max;
            }

            // The sine makes the red flash on and off about every 0.31 s; the text is rebuilt only
            // on a number change or a flash toggle, not every frame.
            bool overloaded = weight > max && Mathf.Sin(Time.unscaledTime * 10f) > 0f;
            if (changed || overloaded != _red)
            {
                _red = overloaded;
                _text.text = overloaded ? $"<color=red>{weight}</color>/{max}" : $"{weight}/{max}";
            }

            float delay = ValConfig.CarryWeightFadeDelay.Value;
            // With max 300 and a setting of 10, the readout stays shown from weight 270 (300 ×
            // 0.9) upward.
            bool keepShown = weight >= max * (1f - ValConfig.CarryWeightKeepShownWithin.Value / 100f);
            bool shown = delay <= 0f || keepShown || Time.unscaledTime - _changedAt < delay;
            // MovesTowards at dt/0.2 reaches full alpha in 0.2 s, and at dt/0.5 fades out in 0.5
            // s; a delay of 0 or less keeps it always shown.
            _group.alpha = Mathf.MoveTowards(_group.alpha, shown ? 1f : 0f, Time.unscaledDeltaTime / (shown ? FadeInSeconds : FadeOutSeconds));
        }
    }
}
