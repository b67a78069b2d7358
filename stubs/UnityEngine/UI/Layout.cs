// Stand-in for UnityEngine.UI layout components (LayoutGroup, GridLayoutGroup, LayoutElement, ...) (Unity engine), written from the calls src/ makes.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Layout is not computed: the settings are kept and read back.
    public abstract partial class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        private int m_ConstraintCount = 2;
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; } = Vector2.zero;
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value < 1 ? 1 : value; } }
    }

    public partial class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    public partial class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
    }

    public partial class Mask : UIBehaviour
    {
    }

    public static partial class LayoutRebuilder
    {
    }
}
