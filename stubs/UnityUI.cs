/*
 * Stand-in for Unity's UI (UnityEngine.UI) and TextMeshPro (TMPro): graphics that only hold the
 * values the plug-in sets and reads; nothing is drawn. Not Unity.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
        public bool fillCenter = true;
        public float fillAmount = 1f;
        public float pixelsPerUnitMultiplier = 1f;
    }

    public class Mask : MonoBehaviour
    {
        public bool showMaskGraphic = true;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
