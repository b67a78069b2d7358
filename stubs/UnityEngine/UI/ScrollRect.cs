// Stand-in for UnityEngine.UI.ScrollRect (Unity engine), written from the calls src/ and the scroll adapter make.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Geometry is plain: the content is taken as anchored at the viewport's top-left, so a vertical
    // position of 1 shows its top and 0 its bottom; a horizontal position of 0 shows its left edge.
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }
        [Serializable] public partial class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private Vector2 m_Normalized = new Vector2(0f, 1f);
        private Vector2 m_PrevNormalized = new Vector2(0f, 1f);
        private Vector2 m_ContentStart;
        private ScrollRectEvent m_OnValueChanged;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged ??= new ScrollRectEvent(); } set { m_OnValueChanged = value; } }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : GetComponent<RectTransform>(); } }

        // How far the content reaches beyond the view on an axis (0 when it fits).
        private float Hidden(int axis)
        {
            var view = viewRect;
            if (m_Content == null || view == null) return 0f;
            var c = m_Content.rect; var v = view.rect;
            return axis == 0 ? c.width - v.width : c.height - v.height;
        }

        public float horizontalNormalizedPosition
        {
            get { float h = Hidden(0); return h > 0f ? -m_Content.anchoredPosition.x / h : m_Normalized.x; }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { float h = Hidden(1); return h > 0f ? 1f - m_Content.anchoredPosition.y / h : m_Normalized.y; }
            set { SetNormalized(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        protected virtual void SetNormalized(float value, int axis)
        {
            if (axis == 0) m_Normalized.x = value; else m_Normalized.y = value;
            float h = Hidden(axis);
            if (h > 0f)
            {
                var p = m_Content.anchoredPosition;
                if (axis == 0) p.x = -value * h; else p.y = (1f - value) * h;
                m_Content.anchoredPosition = p;
            }
            NotifyIfMoved();
        }

        private void NotifyIfMoved()
        {
            var now = normalizedPosition;
            if (now.x == m_PrevNormalized.x && now.y == m_PrevNormalized.y) return;
            m_PrevNormalized = now;
            onValueChanged.Invoke(now);
        }

        public void StopMovement() { velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            StopMovement();
            m_ContentStart = m_Content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            // The drag is measured in screen pixels from the press point; Unity first converts
            // pointer positions into the viewport's local space.
            var drag = eventData.position - eventData.pressPosition;
            var p = m_ContentStart;
            if (horizontal) p.x += drag.x;
            if (vertical) p.y += drag.y;
            if (movementType != MovementType.Unrestricted)
            {
                // Elastic movement is clamped here just like Clamped; Unity lets an elastic drag
                // pass the edge with a shrinking offset and springs the content back.
                float hx = Math.Max(0f, Hidden(0)), hy = Math.Max(0f, Hidden(1));
                p.x = Math.Clamp(p.x, -hx, 0f);
                p.y = Math.Clamp(p.y, 0f, hy);
            }
            velocity = eventData.delta / (float)EngineHost.FrameStep;
            m_Content.anchoredPosition = p;
            NotifyIfMoved();
        }

        // Inertia would carry the content on over later frames; here it stops where the drag ended.
        public virtual void OnEndDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) StopMovement(); }
    }
}
