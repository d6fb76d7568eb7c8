// Plain stand-in for the TextMeshPro text package (namespace TMPro: TMP_Text, TextMeshPro,
// TextMeshProUGUI, TMP_InputField, TMP_FontAsset, FontStyles), written from the scripts' calls.
// Nothing is drawn or laid out: text components hold their text and style.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1
    }

    /// <summary>A font; every font is taken to have every character.</summary>
    public class TMP_FontAsset : Object
    {
        public bool HasCharacters(string text)
        {
            return true;
        }
    }

    public abstract class TMP_Text : Graphic
    {
        private string textValue = "";

        public TMP_FontAsset font = new TMP_FontAsset { name = "LiberationSans SDF" };
        public float fontSize = 36f;
        public FontStyles fontStyle;
        public Color faceColor = Color.white;

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }

        public void SetText(string sourceText, bool syncTextInputBox = true)
        {
            text = sourceText;
        }

        public void UpdateFontAsset()
        {
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        private string textValue = "";
        private int caret;
        private bool activated;

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get { return textValue; }
            set
            {
                string newText = value ?? "";
                if (newText == textValue)
                {
                    return;
                }
                textValue = newText;
                caret = Mathf.Min(caret, textValue.Length);
                onValueChanged.Invoke(textValue);
            }
        }

        public int caretPosition
        {
            get { return caret; }
            set { caret = Mathf.Clamp(value, 0, textValue.Length); }
        }

        /// <summary>True while the field is activated and is the event system's selected object.</summary>
        public bool isFocused
        {
            get { return activated && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; }
        }

        public void ActivateInputField()
        {
            activated = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
        }
    }
}
