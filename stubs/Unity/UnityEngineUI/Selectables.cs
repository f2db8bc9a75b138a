// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, InputField, Slider, Scrollbar, ScrollRect): state kept, events fired.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        Image img;
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        // The editor points a control's target graphic at the Image beside it.
        public Image image { get => img != null ? img : img = GetComponent<Image>(); set => img = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => click; set => click = value; }

        /// <summary>A press (start program or a tap): onClick runs only when active, enabled and interactable. True if it ran.</summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        string txt = "";
        SubmitEvent endEdit = new SubmitEvent();
        OnChangeEvent changed = new OnChangeEvent();
        public SubmitEvent onEndEdit { get => endEdit; set => endEdit = value; }
        public OnChangeEvent onValueChanged { get => changed; set => changed = value; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }

        public string text
        {
            get => txt;
            set
            {
                value ??= "";
                if (txt == value) return;
                txt = value;
                onValueChanged.Invoke(txt);
            }
        }

        public void ActivateInputField() { }

        /// <summary>Typing by the start program: sets text (onValueChanged), then ends the edit (onEndEdit). False if the field cannot take input.</summary>
        public bool Type(string value)
        {
            if (!isActiveAndEnabled || !interactable) return false;
            text = value;
            onEndEdit.Invoke(text);
            return true;
        }
    }

    public class Slider : Selectable
    {
        float min, max = 1f, val;
        public float minValue { get => min; set { min = value; this.value = val; } }
        public float maxValue { get => max; set { max = value; this.value = val; } }
        public float value { get => val; set => val = value < min ? min : value > max ? max : value; }
    }

    public class Scrollbar : Selectable
    {
        float val, sz = 0.2f;
        public float value { get => val; set => val = Mathf.Clamp01(value); }
        public float size { get => sz; set => sz = Mathf.Clamp01(value); }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
