// Stand-in for Unity's uGUI controls (Selectable, Button, Toggle, InputField; Unity's engine is not available here):
// values kept, events really raised; a host click reaches Button and Toggle through IPointerClickHandler.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // As Unity's: the enclosing enabled CanvasGroups must allow interaction too, up to one that ignores its parents.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        internal override string Shown() { return IsInteractable() ? null : "not interactable"; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        bool on;

        // As Unity's: a change raises onValueChanged.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        internal override string Shown() { return (on ? "on" : "off") + (IsInteractable() ? "" : ", not interactable"); }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }

        string textValue = "";
        ContentType content;
        InputType input;
        Text label;
        Graphic placeholderValue;

        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
        public int characterLimit { get; set; }
        public Text textComponent { get { return label; } set { label = value; UpdateLabel(); } }
        public Graphic placeholder { get { return placeholderValue; } set { placeholderValue = value; UpdateLabel(); } }

        public ContentType contentType
        {
            get { return content; }
            set
            {
                content = value;
                if (value != ContentType.Custom)
                    input = value == ContentType.Password || value == ContentType.Pin ? InputType.Password : value == ContentType.Autocorrected ? InputType.AutoCorrect : InputType.Standard;
                UpdateLabel();
            }
        }
        public InputType inputType { get { return input; } set { input = value; content = ContentType.Custom; UpdateLabel(); } }

        // As Unity's: a new text (cut to the character limit) shows in the text component, masked for passwords.
        public string text
        {
            get { return textValue; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == textValue) return;
                textValue = v;
                UpdateLabel();
            }
        }

        string Displayed { get { return input == InputType.Password ? new string('*', textValue.Length) : textValue; } }

        void UpdateLabel()
        {
            if (label) label.text = Displayed;
            if (placeholderValue) placeholderValue.enabled = textValue.Length == 0;
        }

        internal override string Shown() { return "\"" + Displayed + "\"" + (IsInteractable() ? "" : ", not interactable"); }
    }
}
