/*
 * A header line under a text: each frame Content spans the text's width plus LineLength on either
 * side, and stands just under the text's bottom edge.
 */
using TMPro;
using UnityEngine;

namespace AugaUnity
{
    public class AugaDividerHeader : MonoBehaviour
    {
        public RectTransform Content;
        public TMP_Text Text;
        public float LineLength;

        private void LateUpdate()
        {
            if (Content == null || Text == null)
            {
                return;
            }

            Rect text = Text.rectTransform.rect;
            Content.sizeDelta = new Vector2(text.width + LineLength * 2f, Content.sizeDelta.y);
            Content.anchoredPosition = new Vector2(0f, -(text.height + Content.sizeDelta.y) / 2f);
        }
    }
}
