/*
 * Stand-in for Jotunn's GUIManager (Jotunn.Managers), the UI helper other plug-ins call: it styles
 * a text and builds a scroll view. Only what the plug-in's patches target; not Jotunn.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Jotunn.Managers
{
    public class GUIManager
    {
        public static GUIManager Instance { get; } = new GUIManager();
        public static readonly Color DefaultTextColor = new Color(1f, 0.631f, 0.235f, 1f);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyTextStyle(TMP_Text text, Color color) => text.color = color;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameObject CreateScrollView(Transform parent, float width, float height)
        {
            var view = new GameObject("ScrollView", typeof(RectTransform), typeof(Image));
            view.transform.SetParent(parent, false);
            ((RectTransform)view.transform).sizeDelta = new Vector2(width, height);
            new GameObject("Content", typeof(RectTransform), typeof(TMP_Text)).transform.SetParent(view.transform, false);
            return view;
        }
    }
}
