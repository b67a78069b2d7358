// Stand-in for UnityEngine immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIStyleState, TextAnchor, RectOffset) (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    [Serializable]
    public partial class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        [SerializeField] private int m_Left, m_Right, m_Top, m_Bottom;
        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
        public override string ToString() { return $"RectOffset (l:{left} r:{right} t:{top} b:{bottom})"; }
    }

    [Serializable]
    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    [Serializable]
    public partial class GUIStyle
    {
        private GUIStyleState m_Normal = new GUIStyleState();
        public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public int fontSize { get; set; }
    }

    // Immediate-mode drawing: the calls draw nothing.
    public static partial class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static partial class GUILayout
    {
        /// <summary>
        /// This draws nothing and reserves no layout space; Unity's GUILayout.Label lays out and
        /// draws the label.
        /// </summary>
        public static void Label(string text) { }
    }
}
