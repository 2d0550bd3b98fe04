using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace EzCrosshair
{
    // The text field used throughout the menu.
    internal sealed class TextBox : TMP_InputField
    {
        // Wheel over a field scrubs the page.
        public override void OnScroll(PointerEventData e)
        {
            // Sent from the parent so this field does not handle its own wheel event again, and
            // the base handler is not called, so the text does not scroll.
            if (transform.parent != null)
                ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, e, ExecuteEvents.scrollHandler);
        }

        public sealed class Options
        {
            public string Text = "";
            public string Prefix;                 // caption baked into the field, or null
            public bool Icon;                     // icon shown at the left
            public string Placeholder;
            public int Limit;
            public float Size = 18f;
            public Func<char, char> Filter;       // per character, returns the character to keep
            public Action<string> Changed;
            public Action<string> Left;           // true end of an edit
            public string Key;                    // carry focus across a rebuild
            public bool Focus;
        }

        /// <summary>
        /// -1 means no caret is waiting.
        /// </summary>
        int pendingCaret = -1;                    // to select after the model is set
        // The caret blink is done by hand rather than by TMP's caretBlinkRate, see Blink below.
        int blinkPos = -1;
        bool caretShown = true;
        string blinkText;
        float lastInput;
        Image edge;
        TextMeshProUGUI hint;
        string key;
        int caretFrames;
        string pendingText;

        // set on every frame a field has focus
        public static int LastTypingFrame { get; private set; } = -10;

        static string focusKey;
        static int focusCaret;
        static int focusFrame = -10;

        public static TextBox Make(Transform parent, float x, float y, float w, float h, Options o)
        {
            var img = Ui.Panel(parent, FieldStyle.Fill, Ui.RoundSmall);
            img.raycastTarget = true;             // the field is the click target
            Ui.PositionAt(img.rectTransform, x, y, w, h);
            var edge = Ui.Edge(img, FieldStyle.EdgeIdle, true);
            edge.raycastTarget = false;

            float inset = 12f;
            if (o.Icon)
            {
                var icon = Ui.Node("icon", img.transform).gameObject.AddComponent<RawImage>();
                icon.texture = FieldStyle.Icon();
                icon.color = Ui.Mix(0.5f);
                icon.raycastTarget = false;
                // Centred vertically; with h = 36 the icon sits at y = 9.
                Ui.PositionAt(icon.rectTransform, 12f, (h - 18f) / 2, 18f, 18f);
                inset = 40f;
            }

            // the caption is a letterform, so it lives on the text layer.
            if (!string.IsNullOrEmpty(o.Prefix))
            {
                var pre = Ui.Label(img.transform, o.Prefix, o.Size, Ui.Txt, TextAlignmentOptions.Left);
                pre.enableWordWrapping = false;
                pre.raycastTarget = false;
                pre.characterSpacing = 0;
                Ui.Fill(pre.rectTransform);
                pre.margin = Vector4.zero;
                // The caption reserves its own width ahead of the area, and the
                // area opens a couple of pixels past the caption's own advance.
                float cx = pre.GetPreferredValues(o.Prefix).x;
                // The margin is set after measuring, so the measured width is the caption's alone,
                // and the caption starts where the text would otherwise start.
                pre.margin = new Vector4(inset, 0, 0, 0);
                // The text starts after the caption. With the icon and a 30 px caption, the inset
                // is 40 + 30 + 2 = 72.
                inset += cx + 2f;
            }

            // the clip window, inset clear of the caption and of the edge
            var area = Ui.Node("area", img.transform);
            area.anchorMin = Vector2.zero; area.anchorMax = Vector2.one;
            area.offsetMin = new Vector2(inset, 0); area.offsetMax = new Vector2(-10f, 0);
            area.gameObject.AddComponent<RectMask2D>();

            var txt = Ui.Label(area, "", o.Size, Ui.Txt, TextAlignmentOptions.Left);
            txt.enableWordWrapping = false;
            txt.richText = false;                 // '<' typed literally, no markup
            Ui.Fill(txt.rectTransform);
            txt.margin = Vector4.zero;

            TextMeshProUGUI hint = null;
            if (!string.IsNullOrEmpty(o.Placeholder))
            {
                hint = Ui.Label(area, o.Placeholder, o.Size, Ui.Mix(0.45f), TextAlignmentOptions.Left);
                hint.enableWordWrapping = false;
                hint.raycastTarget = false;
                Ui.Fill(hint.rectTransform);
                hint.margin = Vector4.zero;
            }

            // The object is kept off while the field is added and wired,
            // and switched on once everything is in place.
            var go = img.gameObject; go.SetActive(false);
            var f = go.AddComponent<TextBox>();
            f.edge = edge;
            f.hint = hint;
            f.key = o.Key;
            f.textViewport = area;
            f.textComponent = txt;
            f.placeholder = hint;
            f.targetGraphic = img;
            f.transition = Selectable.Transition.None;   // the colour tween clears the image
            f.navigation = new Navigation { mode = Navigation.Mode.None };
            f.lineType = TMP_InputField.LineType.SingleLine;
            f.contentType = TMP_InputField.ContentType.Custom;
            f.characterValidation = TMP_InputField.CharacterValidation.None;
            f.characterLimit = o.Limit;
            f.richText = false;
            // Keyed fields keep typed text on Escape.
            f.restoreOriginalTextOnEscape = o.Key == null;   // Escape settles the page instead
            f.onFocusSelectAll = o.Key == null;              // a full-text field selects once
            if (o.Filter != null)
            {
                // The filter runs once per typed character; a returned '\0' is not inserted.
                f.onValidateInput = (s, i, c) => o.Filter(c);
            }
            f.customCaretColor = true;
            f.caretColor = Ui.Txt;
            f.caretWidth = 2;
            // TMP's own blink is switched off here; the caret is blinked
            // from LateUpdate instead and reset by a keystroke.
            f.caretBlinkRate = 0f;
            f.selectionColor = Ui.WithAlpha(Ui.Txt, 0.35f);
            f.SetTextWithoutNotify(o.Text ?? "");

            if (o.Changed != null) f.onValueChanged.AddListener(v => o.Changed(v));
            if (o.Left != null) f.onEndEdit.AddListener(v => o.Left(v));

            // the edge changes while typing, and the placeholder hides
            f.onSelect.AddListener(_ =>
            {
                f.edge.color = FieldStyle.EdgeTyping;
                if (f.hint != null) f.hint.alpha = 0f;
            });
            f.onDeselect.AddListener(_ =>
            {
                f.edge.color = FieldStyle.EdgeIdle;
                if (f.hint != null) f.hint.alpha = 1f;
                // Left can run from both onEndEdit and here for the same edit, so it must tolerate
                // being called twice.
                if (o.Left != null) o.Left(f.text);         // the true end of an edit
            });

            go.SetActive(true);

            // caret follows a rebuild: same field, same place
            bool carry = o.Key != null && o.Key == focusKey
                         && (Time.frameCount - focusFrame) <= 2;
            // Focus carries over only when the key matches and a field with that key was focused
            // within the last two frames, as recorded in LateUpdate.
            if (carry || o.Focus)
            {
                // A field focused without carry-over puts its caret at the end of its text.
                f.pendingCaret = carry ? focusCaret : f.text.Length;
                f.pendingText  = f.text;
                // The caret is reapplied for up to four LateUpdates, because TMP can reset it
                // while it catches up with the new text.
                f.caretFrames  = 4;
                f.Select();
                f.ActivateInputField();
            }
            return f;
        }

        // The hand-made blink. Visibility follows unscaled time since the last
        // change of text or caret position, so the caret shows at once after a
        // keystroke and then blinks on a 1.06 s cycle.
        void Blink()
        {
            // Any edit or caret move restarts the cycle with the caret shown.
            if (text != blinkText || stringPosition != blinkPos)
            { blinkText = text; blinkPos = stringPosition; lastInput = Time.unscaledTime; }

            // Each 1.06 s cycle is 0.53 s on and 0.53 s off. At 1.2 s after input, 1.2 % 1.06 =
            // 0.14, so the caret shows.
            bool on = (Time.unscaledTime - lastInput) % 1.06f < 0.53f;
            // The colour is written only when visibility flips, not every frame.
            if (on == caretShown) return;
            caretShown = on;
            var c = Ui.Txt; c.a = on ? 1f : 0f;
            caretColor = c;
        }

        // Place a pending caret once TMP has caught up with the text, for a few
        // frames at most, and drop it if the text changed in the meantime.
        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (pendingCaret >= 0 && isFocused)
            {
                // A keystroke during those frames changes the text, so the pending caret is
                // dropped rather than moving the caret away from the typing.
                if (text != pendingText || caretFrames <= 0) pendingCaret = -1;
                else
                {
                    // The remembered caret can lie past the end of a shorter rebuilt text; with a
                    // 5-character text, 9 becomes 5.
                    int p = Mathf.Clamp(pendingCaret, 0, text.Length);
                    // Anchor and focus are set equal, so nothing is left selected.
                    stringPosition = selectionStringAnchorPosition = selectionStringFocusPosition = p;
                    caretFrames--;
                }
            }
            if (isFocused) Blink();
            if (isFocused)
            {
                LastTypingFrame = Time.frameCount;
                // remember the spot, so a relayout inside the page drops
                // the caret back in the same field at the same place
                if (key != null)
                {
                    // Refreshed every focused frame, so a rebuild picks up the latest caret.
                    focusKey = key; focusCaret = stringPosition; focusFrame = Time.frameCount;
                }
            }
        }
    }

    /// <summary>The text fields' colours, set by Ui.LoadColors, and the icon drawn at a field's left.</summary>
    internal static class FieldStyle
    {
        public static Color Fill, EdgeIdle, EdgeTyping;

        public static Texture Icon() { return Ui.RoundSmall.texture; }
    }
}
