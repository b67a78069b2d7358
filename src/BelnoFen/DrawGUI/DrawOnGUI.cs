/*
 * Base component that draws an IMGUI text label: Start builds a style and a full-width rect scaled
 * to the screen height, and subclasses call DrowOnGUI from their OnGUI to draw text with them.
 */
using UnityEngine;

namespace BelnoFen.DrawGUI
{
    public class DrawOnGUI : MonoBehaviour
    {
        public Vector2 Position;
        public float size = 0.1f;

        private TextAnchor textAnchor;
        private Color textColor = new Color(1f, 1f, 0.5f, 1f);

        private GUIStyle style;
        private Rect rect;

        public virtual void Start()
        {
            int width = Screen.width;
            int height = Screen.height;

            style = new GUIStyle();
            rect = new Rect(Position.x, Position.y, width, height * size);
            style.alignment = textAnchor;
            // Font size is a fraction of screen height, e.g. 1080 × 0.1 = 108 px, and the rect is
            // that tall.
            style.fontSize = (int)(height * size);
            style.normal.textColor = textColor;
        }

        public void DrowOnGUI(string text)
        {
            GUI.Label(rect, text, style);
        }
    }
}
