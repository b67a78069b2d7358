// Stand-in for UnityEngine.UI Selectable, Button, Toggle, ToggleGroup and Slider (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public partial struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
    }

    [Serializable]
    public partial struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f), highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    public partial class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        /// <summary>
        /// Unity's setter also deselects the object once it turns non-interactable and updates its
        /// visual state, but this stub only stores the flag.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        protected bool isPointerInside { get; private set; }
        protected bool isPointerDown { get; private set; }

        /// <summary>
        /// Unity also requires every enclosing CanvasGroup to allow interaction, but this stub
        /// reads only the flag.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }
        public virtual void OnPointerUp(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public partial class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick;
        public ButtonClickedEvent onClick { get { return m_OnClick ??= new ButtonClickedEvent(); } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition { None = 0, Fade = 1 }
        [Serializable] public partial class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        private ToggleEvent m_OnValueChanged;

        public Graphic graphic { get; set; }
        public ToggleEvent onValueChanged { get { return m_OnValueChanged ??= new ToggleEvent(); } set { m_OnValueChanged = value; } }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_Group != null && m_IsOn && IsActive()) m_Group.NotifyToggleOn(this);
            }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                // In a group one toggle stays on unless the group allows none.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            // Unity fades the toggle's graphic in or out before this callback, but this stub never
            // changes graphic.
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    // The members are the enabled toggles whose group is this one, found when asked (as Unity's
    // toggles register from OnEnable to OnDisable, so one whose panel is going inactive stays a member
    // until its own OnDisable), so a cloned group and its toggles stay together.
    public partial class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        private Toggle[] Members() { return Object.FindObjectsOfType<Toggle>(true).Where(t => t.group == this && t.IsActive()).ToArray(); }

        /// <summary>
        /// Unity throws an ArgumentException for a toggle that is not in the group, but this stub
        /// skips that check.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Members())
                if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() { return Members().Any(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in Members()) t.isOn = false;
            allowSwitchOff = old;
        }
    }

    public partial class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public partial class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;
        private SliderEvent m_OnValueChanged;

        public Direction direction { get; set; } = Direction.LeftToRight;
        public SliderEvent onValueChanged { get { return m_OnValueChanged ??= new SliderEvent(); } set { m_OnValueChanged = value; } }

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }

        public virtual float value
        {
            get { return m_WholeNumbers ? MathF.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get { return m_MinValue == m_MaxValue ? 0f : Math.Clamp((value - m_MinValue) / (m_MaxValue - m_MinValue), 0f, 1f); }
            set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * Math.Clamp(value, 0f, 1f); }
        }

        private float ClampValue(float input)
        {
            float lo = Math.Min(m_MinValue, m_MaxValue), hi = Math.Max(m_MinValue, m_MaxValue);
            float v = Math.Clamp(input, lo, hi);
            return m_WholeNumbers ? MathF.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = ClampValue(input);
            if (m_Value == v) return;
            // Unity also moves the fill and the handle here, but this stub keeps only the number.
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        // A press or a drag at a screen point sets the value from where the point lies inside the slider's rect.
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            OnDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            var rt = transform as RectTransform;
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable() || rt == null) return;
            Rect r = rt.rect;
            if (r.width <= 0f || r.height <= 0f) return;
            // Unity maps the point through the press camera into the handle or fill area and keeps
            // the offset of a press on the handle. This stub passes the screen point to
            // InverseTransformPoint as a world point and uses the slider's own rect.
            Vector3 local = rt.InverseTransformPoint(new Vector3(eventData.position.x, eventData.position.y, 0f));
            bool vertical = direction == Direction.BottomToTop || direction == Direction.TopToBottom;
            float t = vertical ? (local.y - r.yMin) / r.height : (local.x - r.xMin) / r.width;
            normalizedValue = direction == Direction.RightToLeft || direction == Direction.TopToBottom ? 1f - t : t;
        }
    }
}
