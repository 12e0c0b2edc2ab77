/*
 * A HUD element placed by settings of its own: Init binds its anchor and position under its name,
 * with the given defaults, and GroupScale, a setting it shares with its group, scales it. The
 * element is placed at once and again each frame, so it follows setting changes.
 */
using BepInEx.Configuration;
using UnityEngine;

namespace Auga
{
    public class MovableHudElement : MonoBehaviour
    {
        private const string Section = "HudPositions";

        public ConfigEntry<float> GroupScale;
        private ConfigEntry<TextAnchor> _anchor;
        private ConfigEntry<Vector2> _position;

        public void Init(string elementName, TextAnchor anchor, float x, float y)
        {
            _anchor = ValConfig.Config.Bind(Section, elementName + "Anchor", anchor, $"The screen corner or edge the {elementName} is placed from.");
            _position = ValConfig.Config.Bind(Section, elementName + "Position", new Vector2(x, y), $"The {elementName}'s position from its anchor.");
            Place();
        }

        private void LateUpdate() => Place();

        private void Place()
        {
            if (_anchor == null)
            {
                return;
            }

            // TextAnchor runs row by row from the upper left, so UpperLeft is (0, 1) and LowerRight (1, 0).
            int index = (int)_anchor.Value;
            var corner = new Vector2(index % 3 / 2f, 1f - index / 3 / 2f);
            RectTransform rect = (RectTransform)transform;
            rect.anchorMin = rect.anchorMax = rect.pivot = corner;
            rect.anchoredPosition = _position.Value;
            float scale = GroupScale != null ? GroupScale.Value : 1f;
            rect.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
