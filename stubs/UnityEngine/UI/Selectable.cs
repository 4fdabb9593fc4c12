// Stand-in for Unity UI's Selectable, Button, Toggle, Dropdown and InputField. A press reaches them
// as IPointerClickHandler (from the EventSystem's input or UIHost.Click); it acts only when the
// component is active and enabled and interactable, and every CanvasGroup above allows interaction.
// Button raises onClick, Toggle flips isOn (onValueChanged on change), Dropdown opens (a choice is
// made with UIHost.Choose), InputField takes text through UIHost.Type.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // interactable, and no CanvasGroup above switches interaction off.
        public virtual bool IsInteractable()
        {
            return interactable && UIHost.GroupsAllowInteraction(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
                return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            _isOn = value;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int _value;

        public Text captionText { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // Set clamps to the options and raises onValueChanged when it changes; with no options it
        // does nothing, as in the engine.
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || options.Count == 0)
                    return;
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            if (options.Count == 0)
                return;
            _value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts)
                options.Add(new OptionData(t));
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> data)
        {
            options.AddRange(data);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = _value >= 0 && _value < options.Count ? options[_value].text ?? "" : "";
        }

        // The engine opens the option list here; the stand-in has no list to show.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = "";

        // The Text that shows the typed string; it follows text.
        public Text textComponent { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (textComponent != null)
                    textComponent.text = v;
                if (v == _text)
                    return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
