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
        public Image image => img != null ? img : img = GetComponent<Image>();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => click;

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
        public enum ContentType { Standard }
        public enum LineType { SingleLine }
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        string txt = "";
        SubmitEvent endEdit = new SubmitEvent();
        OnChangeEvent changed = new OnChangeEvent();
        public SubmitEvent onEndEdit => endEdit;
        public OnChangeEvent onValueChanged => changed;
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
        float max = 1f, val;
        public float maxValue { get => max; set { max = value; this.value = val; } }
        public float value { get => val; set => val = value < 0 ? 0 : value > max ? max : value; }
    }

    public class Scrollbar : Selectable
    {
        float val, sz = 0.2f;
        public float value { get => val; set => val = Mathf.Clamp01(value); }
        public float size => sz;
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
