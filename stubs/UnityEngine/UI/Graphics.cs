// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage, Text and TextGenerator (Unity engine), written from the calls src/ makes.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;
        public static Material defaultGraphicMaterial { get { return s_DefaultUI ??= new Material(Shader.Find("UI/Default")); } }

        protected Material m_Material;
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
        public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        // Drawing only: nothing is rebuilt.
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Clamp(value, 0f, 1f); } }
        public Type type { get; set; } = Type.Simple;
        public bool preserveAspect { get; set; }

        public override Texture mainTexture
        {
            get
            {
                var s = overrideSprite;
                if (s != null) return s.texture;
                // With no sprite and no set material this gives null; Unity falls back to the
                // default material's texture or a white texture.
                return m_Material != null ? m_Material.mainTexture : null;
            }
        }

        public override void SetNativeSize()
        {
            var s = overrideSprite;
            var rt = rectTransform;
            // The sprite's pixel size becomes sizeDelta unchanged here; Unity also divides it by
            // the image's pixels per unit and sets anchorMax to anchorMin first.
            if (s != null && rt != null) rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public partial class RawImage : MaskableGraphic
    {
        private Texture m_Texture;
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public override Texture mainTexture { get { return m_Texture; } }
    }

    public partial class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;
        private int m_FontSize = 14;
        private TextGenerator m_Generator;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = string.IsNullOrEmpty(value) ? string.Empty : value; }
        }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool supportRichText { get; set; } = true;
        public TextGenerator cachedTextGenerator { get { return m_Generator ??= new TextGenerator(this); } }

        // No font is rendered: sizes are estimated as half the font size per character and 1.15 font sizes per line.
        internal float CharWidth { get { return m_FontSize * 0.5f; } }
        internal float LineHeight { get { return m_FontSize * 1.15f; } }

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in VisibleText().Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * CharWidth;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                var rt = rectTransform;
                float width = rt != null ? rt.rect.width : 0f;
                int perLine = width > 0f ? Math.Max(1, (int)(width / CharWidth)) : int.MaxValue;
                int lines = 0;
                foreach (var line in VisibleText().Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * LineHeight;
            }
        }

        internal string VisibleText()
        {
            var s = m_Text ?? string.Empty;
            if (!supportRichText || s.IndexOf('<') < 0) return s;
            return System.Text.RegularExpressions.Regex.Replace(s, "</?(b|i|size|color|material|quad)(=[^>]*)?>", string.Empty);
        }
    }

    public partial class TextGenerator
    {
        private readonly Text m_Owner;
        public TextGenerator() { }
        internal TextGenerator(Text owner) { m_Owner = owner; }

        public int characterCountVisible
        {
            get
            {
                if (m_Owner == null) return 0;
                int n = 0;
                foreach (char c in m_Owner.VisibleText()) if (c != '\n' && c != '\r') n++;
                return n;
            }
        }
    }
}
