// Stand-in for UnityEngine.RectTransform (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    public sealed partial class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition = Vector2.zero;
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchorMin { get => m_AnchorMin; set { m_AnchorMin = value; hasChanged = true; } }
        public Vector2 anchorMax { get => m_AnchorMax; set { m_AnchorMax = value; hasChanged = true; } }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set { m_AnchoredPosition = value; hasChanged = true; } }
        public Vector2 sizeDelta { get => m_SizeDelta; set { m_SizeDelta = value; hasChanged = true; } }
        public Vector2 pivot { get => m_Pivot; set { m_Pivot = value; hasChanged = true; } }
        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z);
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; hasChanged = true; }
        }
        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
                hasChanged = true;
            }
        }
        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
                hasChanged = true;
            }
        }

        Rect ParentRect => m_Parent is RectTransform pr ? pr.rect : new Rect(0f, 0f, 0f, 0f);

        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta;
                if (m_Parent is RectTransform pr) size += Vector2.Scale(pr.rect.size, m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 AnchorReference
        {
            get
            {
                if (!(m_Parent is RectTransform)) return Vector2.zero;
                Rect r = ParentRect;
                Vector2 amin = r.min + Vector2.Scale(r.size, m_AnchorMin);
                Vector2 amax = r.min + Vector2.Scale(r.size, m_AnchorMax);
                return amin + Vector2.Scale(amax - amin, m_Pivot);
            }
        }

        internal override Vector3 LocalPos
        {
            get { Vector2 p = AnchorReference + m_AnchoredPosition; return new Vector3(p.x, p.y, m_LocalPosition.z); }
            set { m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference; m_LocalPosition = value; }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements."); return; }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        /// <summary>
        /// A null or short array is reported with the GetLocalCorners error text from that call,
        /// while Unity logs a GetWorldCorners message; either way the array is left unchanged.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            if (fourCornersArray == null || fourCornersArray.Length < 4) return;
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            float parentSize = m_Parent is RectTransform ? ParentRect.size[i] : 0f;
            sd[i] = size - parentSize * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = sd;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1f : 0f;
            Vector2 amin = m_AnchorMin, amax = m_AnchorMax, sd = m_SizeDelta, ap = m_AnchoredPosition;
            amin[axis] = a; amax[axis] = a;
            sd[axis] = size;
            ap[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            m_AnchorMin = amin; m_AnchorMax = amax; m_SizeDelta = sd; m_AnchoredPosition = ap;
            hasChanged = true;
        }

        internal override void CopyLocalFrom(Transform src)
        {
            if (src is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_AnchoredPosition = r.m_AnchoredPosition;
                m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot;
                m_LocalPosition = r.m_LocalPosition; m_LocalRotation = r.m_LocalRotation; m_LocalScale = r.m_LocalScale;
            }
            else
            {
                LocalPos = src.LocalPos;
                m_LocalRotation = src.m_LocalRotation; m_LocalScale = src.m_LocalScale;
            }
        }
    }
}
