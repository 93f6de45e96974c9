// Stands in for UnityEngine.UI's controls (Selectable, Button, Toggle, Slider, Scrollbar, ScrollRect): they keep their state and raise their events when clicked or set.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Unset, it is the graphic on this object, an Image added if there is none (Unity's default control).</summary>
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>()); }
        }

        public Image image { get { return targetGraphic as Image; } }

        /// <summary>Interactable itself and not blocked by a non-interactable canvas group above it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
                if (group != null && group.ignoreParentGroups) break;
            }
            return true;
        }

        protected bool Clickable(PointerEventData eventData)
        {
            return eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable();
        }

        public override string DescribeState() { return m_Interactable ? null : "not interactable"; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        /// <summary>
        /// Not serialized, unlike Unity's Button, so click listeners saved with a scene are lost;
        /// only listeners added in code run.
        /// </summary>
        [NonSerialized] private ButtonClickedEvent m_OnClick;

        public ButtonClickedEvent onClick { get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) onClick.Invoke();
        }

        public override string DescribeState() { return IsInteractable() ? "button" : "button, not interactable"; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        /// <summary>
        /// Not serialized, unlike Unity's Toggle; scene listeners are lost.
        /// </summary>
        [NonSerialized] private ToggleEvent m_OnValueChanged;

        public ToggleEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new ToggleEvent()); } }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) isOn = !isOn;
        }

        public override string DescribeState() { return "toggle " + (m_IsOn ? "on" : "off") + (IsInteractable() ? "" : ", not interactable"); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        /// <summary>
        /// Not serialized, unlike Unity's Slider; scene listeners are lost.
        /// </summary>
        [NonSerialized] private SliderEvent m_OnValueChanged;

        public SliderEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public override string DescribeState() { return "slider " + m_Value; }
    }

    /// <summary>
    /// Empty here: no value, size or onValueChanged, all of which Unity's Scrollbar has.
    /// </summary>
    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public MovementType movementType = MovementType.Elastic;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
    }
}
