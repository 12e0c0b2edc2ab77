/*
 * The plug-in's panel look: its browns, stretching a rect over its parent, and Restyle, which
 * gives a whole object that look, texts in Brown2 and other graphics in Brown1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Auga
{
    public static class AugaPanelRestyler
    {
        public static readonly Color Brown1 = new Color(0.25f, 0.19f, 0.14f);
        public static readonly Color Brown2 = new Color(0.83f, 0.67f, 0.47f);

        public static void Stretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = rect.offsetMax = Vector2.zero;
        }

        public static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        public static void Restyle(GameObject obj)
        {
            foreach (Graphic graphic in obj.GetComponentsInChildren<Graphic>(true))
            {
                graphic.color = graphic is TMP_Text ? Brown2 : Brown1;
            }
        }
    }
}
