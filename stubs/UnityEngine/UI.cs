// Stand-in for Unity's UnityEngine.UI components Graphic, Text, Image, Selectable, Button, Toggle,
// Slider and InputField: MonoBehaviours holding state only, nothing drawn or typed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Makes this the event system's selected object.</summary>
        public virtual void Select()
        {
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        /// <summary>Setting a new value invokes onValueChanged.</summary>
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
    }

    public class Slider : Selectable
    {
        float m_Min, m_Max = 1f, m_Value;

        /// <summary>Kept between minValue and maxValue, as Unity's is.</summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, m_Min, m_Max); } }
        public float minValue { get { return m_Min; } set { m_Min = value; this.value = m_Value; } }
        public float maxValue { get { return m_Max; } set { m_Max = value; this.value = m_Value; } }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        internal static InputField focused;

        public string text { get; set; } = "";
        public ContentType contentType { get; set; }

        /// <summary>True for the field that Select or ActivateInputField focused last (and only it).</summary>
        public bool isFocused { get { return focused == this && isActiveAndEnabled; } }

        public override void Select()
        {
            base.Select();
            focused = this;
        }

        public void ActivateInputField() { focused = this; }

        public void ForceLabelUpdate() { }

        void OnDisable()
        {
            if (focused == this) focused = null;
        }
    }
}
