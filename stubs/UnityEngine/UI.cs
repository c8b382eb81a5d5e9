// Stand-in for UnityEngine.UI: graphics, selectables, buttons, toggles and sliders, written from the scripts' calls.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            // Only the field changes here; Unity also marks the graphic's vertices dirty when the
            // color differs.
            set => m_Color = value;
        }

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] private bool m_Interactable = true;
        private bool _hovered, _selected;

        public bool interactable
        {
            get => m_Interactable;
            // In Unity, turning this off while the object is selected also clears the selection;
            // this stub doesn't.
            set => m_Interactable = value;
        }

        protected SelectionState currentSelectionState =>
            !m_Interactable ? SelectionState.Disabled
            : _selected ? SelectionState.Selected
            : _hovered ? SelectionState.Highlighted
            : SelectionState.Normal;

        protected virtual void Start() { }

        public virtual void OnSelect(BaseEventData eventData) => _selected = true;
        public virtual void OnDeselect(BaseEventData eventData) => _selected = false;
        public virtual void OnPointerEnter(PointerEventData eventData) => _hovered = true;
        public virtual void OnPointerExit(PointerEventData eventData) => _hovered = false;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Any button clicks here; Unity's button and toggle answer only the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public RectTransform fillRect;
        public RectTransform handleRect;
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] private float m_Value;

        /// <summary>Clamped to minValue..maxValue (whole numbers when asked); listeners hear of a change only.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                // The fill and handle rects don't move here; Unity moves them to show the value.
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out here.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
