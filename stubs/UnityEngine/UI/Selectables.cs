// Stands in for UnityEngine.UI's controls (Selectable, Button, Toggle, Slider, Dropdown, InputField): values with their events firing on change as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [field: SerializeField]
        public bool interactable { get; set; } = true;

        // Makes this the event system's selected object; does nothing when the scene has no event system.
        public virtual void Select()
        {
            if (EventSystem.current == null)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        // Only the highlight would change here.
        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }

    // Sprites shown for a button's states; the game only copies whole values.
    [Serializable]
    public struct SpriteState
    {
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [field: SerializeField]
        public SpriteState spriteState { get; set; }

        // A click reaches onClick only on an active, enabled, interactable button.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float low;
        [SerializeField]
        private float high = 1f;
        [SerializeField]
        private bool whole;
        [SerializeField]
        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Clamped to minValue..maxValue (rounded with wholeNumbers); onValueChanged fires when it changes.
        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float next = Mathf.Clamp(input, Mathf.Min(low, high), Mathf.Max(low, high));
            if (whole)
            {
                next = Mathf.Round(next);
            }
            if (next == current)
            {
                return;
            }
            current = next;
            onValueChanged.Invoke(next);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [SerializeField]
        private int selected;

        [field: SerializeField]
        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // Ignored while there are no options, otherwise clamped to an option's index; onValueChanged fires when it changes.
        public int value
        {
            get { return selected; }
            set
            {
                if (value == selected || options.Count == 0)
                {
                    return;
                }
                selected = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(selected);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string text in options)
            {
                this.options.Add(new OptionData(text));
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string content = string.Empty;

        [field: SerializeField]
        public Graphic placeholder { get; set; }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // Null is stored as the empty string; onValueChanged fires when the text changes.
        public string text
        {
            get { return content; }
            set
            {
                string next = value ?? string.Empty;
                if (next == content)
                {
                    return;
                }
                content = next;
                onValueChanged.Invoke(content);
            }
        }
    }
}
