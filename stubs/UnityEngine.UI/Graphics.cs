// Stand-in for UnityEngine.UI (the engine's UI): Graphic, Image, Text keep their values; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;

        public virtual Color color { get => _color; set => _color = value; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;

        // Estimate: each line is fontSize high; long lines wrap at the rect's width, glyphs half a fontSize wide.
        public float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float width = rt != null ? rt.rect.width : 0f;
                int lines = 0;
                foreach (string line in _text.Split('\n'))
                    lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(line.Length * fontSize * 0.5f / width)) : 1;
                return _text.Length == 0 ? 0 : lines * fontSize;
            }
        }
    }
}
