/*
 * Stand-in for TextMeshPro (TMPro): only the members the add-on calls. Labels keep their text
 * and settings and measure it roughly from the font size; nothing is drawn, and the shader calls
 * do nothing. The input field takes the text typed through Input while it is focused: it passes
 * each character through onValidateInput, keeps characterLimit, fires its events, submits on
 * Enter and cancels on Escape.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2 }

    public enum TextAlignmentOptions { Left = 257, Center = 514, MidlineLeft = 4097 }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1 }

    public class TMP_FontAsset : UnityEngine.Object
    {
        public Material material { get; set; }
    }

    public static class TMP_Settings
    {
        static TMP_FontAsset fallback;

        public static TMP_FontAsset defaultFontAsset
        {
            get
            {
                if (fallback == null) fallback = new TMP_FontAsset { name = "Default SDF", material = new Material(Shader.Find("TextMeshPro/Distance Field")) };
                return fallback;
            }
        }
    }

    // The shader side of the text; nothing is drawn here.
    public static class ShaderUtilities
    {
        public static void GetShaderPropertyIDs() { }
        /// <summary>
        /// This stub leaves the material untouched; TextMeshPro sets the material's scale-ratio
        /// properties from its face, outline and underlay values.
        /// </summary>
        public static void UpdateShaderRatios(Material mat) { }
    }

    public class TMP_Text : MaskableGraphic
    {
        public TMP_FontAsset font { get; set; } = TMP_Settings.defaultFontAsset;
        public Material fontSharedMaterial { get; set; }
        public bool extraPadding { get; set; }
        public float characterSpacing { get; set; }
        public FontStyles fontStyle { get; set; }
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.Left;
        public bool enableWordWrapping { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public Vector4 margin { get; set; }
        public bool richText { get; set; } = true;
        public float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }

        /// <summary>A rough size: each letter half an em wide plus its spacing, lines 1.2 em tall.</summary>
        public Vector2 GetPreferredValues(string s)
        {
            int n = s != null ? s.Length : 0;
            return new Vector2(n * fontSize * (0.5f + characterSpacing / 100f), fontSize * 1.2f);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, IScrollHandler
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        string value = "";
        string original = "";
        bool focused;
        int anchor, focus;

        public RectTransform textViewport { get; set; }
        public TMP_Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public LineType lineType { get; set; }
        public ContentType contentType { get; set; }
        /// <summary>
        /// Like contentType, this is only stored here and typed characters are never filtered by
        /// it, while TMP_InputField checks each character against it.
        /// </summary>
        public CharacterValidation characterValidation { get; set; }
        public int characterLimit { get; set; }
        public bool richText { get; set; } = true;
        public bool restoreOriginalTextOnEscape { get; set; } = true;
        public bool onFocusSelectAll { get; set; } = true;
        public OnValidateInput onValidateInput { get; set; }
        public bool customCaretColor { get; set; }
        public Color caretColor { get; set; }
        public int caretWidth { get; set; } = 1;
        public float caretBlinkRate { get; set; } = 0.85f;
        public Color selectionColor { get; set; }
        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
        public UnityEvent<string> onSelect { get; } = new UnityEvent<string>();
        public UnityEvent<string> onDeselect { get; } = new UnityEvent<string>();
        public bool isFocused { get { return focused; } }

        public string text
        {
            get { return value; }
            set
            {
                if (value == this.value) return;
                SetTextWithoutNotify(value);
                onValueChanged.Invoke(this.value);
            }
        }

        public void SetTextWithoutNotify(string input)
        {
            value = input ?? "";
            anchor = Math.Min(anchor, value.Length);
            focus = Math.Min(focus, value.Length);
        }

        public int selectionStringAnchorPosition { get { return anchor; } set { anchor = Mathf.Clamp(value, 0, this.value.Length); } }
        public int selectionStringFocusPosition { get { return focus; } set { focus = Mathf.Clamp(value, 0, this.value.Length); } }
        public int stringPosition { get { return focus; } set { selectionStringAnchorPosition = selectionStringFocusPosition = value; } }

        public void ActivateInputField()
        {
            if (focused) return;
            focused = true;
            original = value;
            anchor = onFocusSelectAll ? 0 : value.Length;
            focus = value.Length;
        }

        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            onEndEdit.Invoke(value);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            onSelect.Invoke(value);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            onDeselect.Invoke(value);
        }

        public virtual void OnScroll(PointerEventData eventData) { }

        void OnDisable() { focused = false; }

        // Takes this frame's typing while focused.
        protected virtual void LateUpdate()
        {
            if (!focused) return;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (restoreOriginalTextOnEscape) text = original;
                DeactivateInputField();
                return;
            }
            foreach (char c in Input.inputString)
            {
                if (c == '\n' || c == '\r')
                {
                    // In this stub Enter only ends the edit, so onEndEdit fires; TMP_InputField
                    // also raises its onSubmit event on Enter.
                    DeactivateInputField();
                    return;
                }
                int from = Math.Min(anchor, focus), to = Math.Max(anchor, focus);
                string next;
                if (c == '\b')
                {
                    if (from == to && from > 0) from--;
                    next = value.Remove(from, to - from);
                }
                else
                {
                    char k = onValidateInput != null ? onValidateInput(value, from, c) : c;
                    if (k == '\0' || (characterLimit > 0 && value.Length - (to - from) >= characterLimit)) continue;
                    next = value.Remove(from, to - from).Insert(from, k.ToString());
                    from++;
                }
                value = next;
                anchor = focus = from;
                onValueChanged.Invoke(value);
                if (this == null || !focused) return;
            }
        }
    }
}
