/*
 * Rearranges a companion add-on's buttons on the inventory screen every frame. A Harmony postfix
 * on InventoryGui.Awake measures the anchor button, the armor panel and the dividers once. It
 * builds two Bar layouts from those numbers and hands them to a ButtonBars component on the same
 * object. Its LateUpdate calls Arrange on both bars. Each bar collects its named buttons that are
 * active, sizes them to share the room before the row's end, then shortens its dividers to begin
 * after the last button.
 */
using System;
using System.Collections.Generic;
using BepInEx.Bootstrap;
using HarmonyLib;
using UnityEngine;

namespace Auga.Compat
{
    // Quick Stack Store adds buttons to the container and inventory panels. They are split into two
    // rows: storage-side buttons laid out from the "TakeAll" button onward, and player-side buttons
    // laid out from the right edge of the "Armor" panel. The dividers after each row are shortened
    // so that they start after the last shown button.
    public static class QuickStackStore
    {
        /// <summary>
        /// Gap added before every button, so each one takes Spacing plus its width along the row.
        /// </summary>
        private const float Spacing = 4f;
        /// <summary>
        /// Room held back at the end of each row, and the shortest length a divider is cut to.
        /// </summary>
        private const float MinDividerWidth = 24f;
        /// <summary>
        /// Used for the player row's LabelWidth: button height minus twice this, so a height of 40
        /// gives 32.
        /// </summary>
        private const float SquareLabelInset = 4f;

        // Inactive buttons are skipped.
        private static readonly string[] ContainerButtons =
        {
            "TakeAll", "quickStackToContainerButton", "storeAllButton",
            "restockFromContainerButton", "sortContainerButton", "RecycleAll"
        };

        private static readonly string[] PlayerButtons =
        {
            "sortInventoryButton", "restockAreaButton", "quickStackAreaButton",
            "favoritingTogglingButton"
        };

        /// <summary>
        /// Must run during startup, before InventoryGui.Awake, or the postfix never sees the
        /// panels.
        /// </summary>
        internal static void Apply(Harmony harmony)
        {
            harmony.Patch(AccessTools.Method(typeof(InventoryGui), "Awake"),
                postfix: new HarmonyMethod(typeof(QuickStackStore), nameof(InventoryGui_Awake_Postfix)));
        }

        private static void InventoryGui_Awake_Postfix(InventoryGui __instance)
        {
            // Nothing changes unless a plugin with this GUID has been loaded by the chainloader.
            if (!Chainloader.PluginInfos.ContainsKey("modauthor.quick_stack_store"))
                return;

            RectTransform panel = __instance.m_container;
            RectTransform inventory = __instance.m_player;
            RectTransform anchor = panel != null ? panel.Find("TakeAll") as RectTransform : null;
            RectTransform armor = inventory != null ? inventory.Find("Armor") as RectTransform : null;

            // Both rows are measured against these two objects; if either is missing, no
            // ButtonBars component is added and the buttons keep their own layout.
            if (anchor == null || armor == null)
                return;

            ButtonBars bars = __instance.gameObject.AddComponent<ButtonBars>();
            float height = anchor.sizeDelta.y;
            // Starting one Spacing before the anchor's left edge puts the first container button
            // exactly where the anchor sat, with the anchor's own width and height as the full
            // size.
            bars.Container = new Bar(panel, ContainerButtons, LeftEdge(anchor, panel) - Spacing,
                anchor.anchoredPosition.y, anchor.sizeDelta.x, height, panel.Find("Divider Bottom"));
            // Player buttons are height-by-height squares that start at the armor panel's right
            // edge; the first divider listed sets where this row ends.
            bars.Player = new Bar(inventory, PlayerButtons, RightEdge(armor, inventory),
                armor.anchoredPosition.y, height, height,
                inventory.Find("StandardDivider"), inventory.Find("TrashDivider/DividerLeft"))
            {
                LabelWidth = height - 2 * SquareLabelInset
            };
        }

        // Left edge of a panel child, measured from the panel's left edge.
        private static float LeftEdge(RectTransform rect, RectTransform panel)
        {
            return Edge(rect, panel, 0);
        }

        // Right edge of a panel child, measured from the panel's left edge.
        private static float RightEdge(RectTransform rect, RectTransform panel)
        {
            return Edge(rect, panel, 2);
        }

        // GetWorldCorners gives world positions; InverseTransformPoint converts them into the
        // panel's local space.
        private static float Edge(RectTransform rect, RectTransform panel, int corner)
        {
            // Corner 0 is bottom-left and corner 2 is top-right, so the two wrappers read the left
            // and right x.
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            // Local x is measured from the panel's pivot, so subtracting rect.xMin shifts it to
            // the left edge: a 600-wide panel with a centered pivot has xMin -300, so local -100
            // becomes 200.
            return panel.InverseTransformPoint(corners[corner]).x - panel.rect.xMin;
        }

        private class ButtonBars : MonoBehaviour
        {
            public Bar Container;
            public Bar Player;

            /// <summary>
            /// Runs after each frame's updates, so a button shown or hidden since the last frame
            /// changes the layout at once.
            /// </summary>
            private void LateUpdate()
            {
                Container?.Arrange();
                Player?.Arrange();
            }
        }

        // Buttons shrink below their full width when they don't fit before the end of the row.
        private class Bar
        {
            private static readonly Vector2 Center = new Vector2(0.5f, 0.5f);
            /// <summary>
            /// Scratch list shared by every Bar; each Arrange clears it before refilling, so
            /// leftovers from the other bar never count.
            /// </summary>
            private static readonly List<RectTransform> Shown = new List<RectTransform>();
            private readonly RectTransform _panel;
            private readonly string[] _names;
            private readonly float _start;
            private readonly float _y;
            private readonly float _width;
            private readonly float _height;
            private readonly float _end;
            private readonly Divider[] _dividers;
            /// <summary>
            /// Only set for the player row; when null, button labels are left alone.
            /// </summary>
            public float? LabelWidth;

            public Bar(RectTransform panel, string[] names, float start, float y, float width,
                float height, params Transform[] dividers)
            {
                _panel = panel;
                _names = names;
                _start = start;
                _y = y;
                _width = width;
                _height = height;
                // A divider that is missing or is not a RectTransform becomes a null entry, which
                // Arrange skips.
                _dividers = Array.ConvertAll(dividers, d => d is RectTransform rect ? new Divider(rect, panel) : null);
                // The row ends MinDividerWidth short of the first divider's right edge, or of the
                // panel's width when there is no first divider; this is fixed at construction.
                _end = (_dividers.Length > 0 && _dividers[0] != null ? _dividers[0].Right : panel.rect.width)
                    - MinDividerWidth;
            }

            public void Arrange()
            {
                Shown.Clear();
                foreach (string name in _names)
                {
                    RectTransform button = _panel.Find(name) as RectTransform;

                    if (button != null && button.gameObject.activeSelf)
                        Shown.Add(button);
                }

                // Each button gets an equal share of the room minus its leading gap, capped at the
                // full width: start 100, end 476 and four shown give 376/4 - 4 = 90, so the last
                // button ends at 476.
                float width = Shown.Count > 0
                    ? Mathf.Min(_width, (_end - _start) / Shown.Count - Spacing)
                    : _width;
                // After the loop, x is the right end of the last button, or the start when no
                // button is shown.
                float x = _start;
                foreach (RectTransform button in Shown)
                {
                    x += Spacing;
                    // Anchored to the panel's bottom-left: positions are absolute from there.
                    // Values are only written when they differ.
                    Place(button, new Vector2(x + width / 2f, _y), new Vector2(width, _height));
                    x += width;

                    // The label's sizeDelta.x plus the button width always comes to LabelWidth:
                    // with LabelWidth 32, a 40-wide button gives -8 and a 30-wide one gives 2.
                    if (LabelWidth.HasValue &&
                        button.Find("Text") is RectTransform label &&
                        label.sizeDelta.x != LabelWidth.Value - width)
                    {
                        label.sizeDelta = new Vector2(LabelWidth.Value - width, label.sizeDelta.y);
                    }
                }

                // Every divider of the row is cut back to start at the same x.
                foreach (Divider divider in _dividers)
                    divider?.StartAfter(x);
            }

            private static void Place(RectTransform button, Vector2 position, Vector2 size)
            {
                if (button.anchorMin != Vector2.zero || button.anchorMax != Vector2.zero)
                    button.anchorMin = button.anchorMax = Vector2.zero;
                // The centered pivot is why Arrange passes x plus half the width as the position.
                if (button.pivot != Center)
                    button.pivot = Center;
                if (button.sizeDelta != size)
                    button.sizeDelta = size;
                if (button.anchoredPosition != position)
                    button.anchoredPosition = position;
            }
        }

        // Starts a divider after the last button of its row, keeping at least MinDividerWidth of it.
        // Its original edges and start offset are measured once.
        private class Divider
        {
            private readonly RectTransform _rect;
            private readonly float _left;
            private readonly float _offsetMin;
            public readonly float Right;

            public Divider(RectTransform rect, RectTransform panel)
            {
                _rect = rect;
                // Edges are measured in the panel's space once; later changes to the divider don't
                // update them.
                _left = LeftEdge(rect, panel);
                Right = RightEdge(rect, panel);
                _offsetMin = rect.offsetMin.x;
            }

            public void StartAfter(float x)
            {
                // Unity's null check also catches a divider destroyed since construction.
                if (_rect == null)
                    return;

                // The start stays between the original left edge and MinDividerWidth short of the
                // right edge; Max keeps a divider that is already narrower than that at its left
                // edge. With left 300 and right 500, x 420 stays 420 and x 490 becomes 476.
                float start = Mathf.Clamp(x, _left, Mathf.Max(_left, Right - MinDividerWidth));
                // offsetMin.x moves by how far the start lies past the measured left edge, so any
                // x at or before that edge restores the original offset; the current y offset is
                // kept.
                Vector2 offsetMin = new Vector2(_offsetMin + start - _left, _rect.offsetMin.y);

                if (_rect.offsetMin != offsetMin)
                    _rect.offsetMin = offsetMin;
            }
        }
    }
}
