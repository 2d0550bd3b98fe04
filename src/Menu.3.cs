/*
 * Builds and runs a pop-up settings window, toggled by a configurable key, for choosing the
 * crosshair picture, tint, scale and on/off options kept in EzCrosshairPlugin's config entries.
 * Menu toggles in Update, pauses through PauseManager while open and keeps the cursor free in
 * LateUpdate. Each widget writes a config value and then calls Rebuild, which destroys the whole
 * canvas and lays it out again from the current values, so no widget holds its own copy of a
 * setting. Hover, TypeBox and HexBox are components put on widgets: Hover forwards pointer events
 * to Menu.Instance for the name tooltip, and the two boxes read typed text themselves and hand a
 * finished value back through a callback.
 */
using System;
using System.Globalization;
using BepInEx;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EzCrosshair
{
    internal sealed class Menu : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; Hover reaches the menu through this, and IsOpen reads false while no
        /// instance exists.
        /// </summary>
        public static Menu Instance;
        public static bool IsOpen => Instance != null && Instance._open;

        /// <summary>
        /// Layout in canvas units: the window is 748 by 580, picture tiles are 68 by 56 in six
        /// columns with 8 between them, and settings rows start at 336.
        /// </summary>
        const float W = 748f;
        const float H = 580f;
        const float Pad = 28f;
        const float CapY = 84f;
        const float TopY = 108f;
        const float ColorCapY = 248f;
        const float ColorY = 272f;
        const float RowsY = 336f;
        const float GridX = 272f;
        const float Gap = 8f;
        const float TileH = 56f;
        const float TileW = 68f;
        const int Columns = 6;

        /// <summary>
        /// _pauseBefore keeps the pause flag from before Open, so Close restores it instead of
        /// always unpausing; _rebinding makes Update listen for a new menu key instead of toggling.
        /// </summary>
        bool _open, _pauseBefore, _rebinding;
        Canvas _canvas;
        RawImage _preview;
        TextMeshProUGUI _scaleText;
        RectTransform _tip;
        TextMeshProUGUI _tipText;

        /// <summary>
        /// Seven swatches; Colors marks one as chosen by matching red, green and blue only, so the
        /// tint's alpha is ignored.
        /// </summary>
        static readonly Color32[] Swatches =
        {
            new Color32(255,255,255,255), new Color32(255,0,0,255), new Color32(255,255,0,255),
            new Color32(0,255,0,255),     new Color32(0,255,255,255), new Color32(0,0,255,255),
            new Color32(255,0,255,255)
        };

        void Awake() { Instance = this; }

        void Update()
        {
            // While rebinding, the menu key cannot close the menu, so the key just pressed becomes
            // the new binding.
            if (_rebinding) { WaitForKey(); return; }
            // Typing() blocks the toggle while a text field is focused or chat is open, so typing
            // the bound letter does not open or close the menu.
            if (KeyDown(EzCrosshairPlugin.MenuKey.Value) && !Typing())
            {
                if (_open) Close(); else Open();
            }
        }

        void LateUpdate()
        {
            // sit after the game unlocks
            if (!_open) return;
            // Reapplied every frame while open, and each property is written only when it differs.
            if (Cursor.lockState != CursorLockMode.None) Cursor.lockState = CursorLockMode.None;
            if (!Cursor.visible) Cursor.visible = true;
        }

        public void Open()
        {
            // Calling Open while already open skips the pause capture and only rebuilds, so
            // _pauseBefore is not overwritten with the menu's own pause.
            if (!_open)
            {
                _open = true;
                var pauses = PauseManager.Instance;
                // A missing PauseManager counts as not paused, which Close then restores as a
                // no-op.
                _pauseBefore = pauses != null && pauses.pause;
                if (pauses != null) pauses.pause = true;
                Ui.Prepare();
                Ui.EnsureEventSystem();
            }
            Build();
        }

        public void Close()
        {
            if (!_open) return;
            _open = false;
            _rebinding = false;
            // Destroying the canvas also removes every widget and the tip, so nothing else needs
            // cleanup; a TypeBox or HexBox being edited reacts in its own OnDisable.
            if (_canvas != null) Destroy(_canvas.gameObject);
            _canvas = null;
            var pauses = PauseManager.Instance;
            if (pauses != null) pauses.pause = _pauseBefore;
        }

        void Rebuild() { if (_open) Build(); }

        void Build()
        {
            // Every rebuild starts from nothing; all values come back from the config entries, not
            // from the old widgets.
            if (_canvas != null) Destroy(_canvas.gameObject);

            // Sort order 32001 puts this canvas above canvases with a lower order.
            _canvas = Ui.MakeCanvas("ezCrosshair Menu", 32001);
            var root = _canvas.transform as RectTransform;

            // blocks clicks to the game
            var cover = Ui.Panel(root, new Color(0, 0, 0, 0));
            Ui.Fill(cover.rectTransform);
            cover.raycastTarget = true;

            // The window is fully opaque in the main menu or when the game was already paused
            // before opening, and see-through glass at 0.66 otherwise.
            bool lobby = Overlay.InMainMenu() || _pauseBefore;
            var win = Ui.Window(root, lobby ? 1f : 0.66f, lobby ? Ui.BackgroundColor : Ui.GlassColor);
            var wRt = win.rectTransform;
            wRt.anchorMin = wRt.anchorMax = new Vector2(0.5f, 0.5f);
            wRt.sizeDelta = new Vector2(748, 580);
            win.raycastTarget = true;

            Ui.PositionAt(Ui.Label(wRt, "ezCrosshair", 26).rectTransform, 28, 16, 400, 40);
            var closeBtn = Ui.Btn(wRt, "x", 20, () => Close(), false);
            Ui.PositionAt(closeBtn.transform as RectTransform, 684, 16, 40, 40);
            Ui.Center(closeBtn);

            Preview(wRt);
            Pictures(wRt);
            Colors(wRt);

            // Each Row call moves ry down 56 (a 48-high row plus 8 gap), so the four rows sit at
            // 336, 392, 448 and 504.
            float ry = 336f;
            Row(wRt, ref ry, "scale", r => ScaleControl(r));
            Row(wRt, ref ry, "show while scoped", r =>
                Switch(r, EzCrosshairPlugin.ShowScoped.Value, v => EzCrosshairPlugin.ShowScoped.Value = v));
            Row(wRt, ref ry, "use this crosshair", r =>
                Switch(r, EzCrosshairPlugin.EnabledEntry.Value, v => EzCrosshairPlugin.EnabledEntry.Value = v));
            Row(wRt, ref ry, "menu key", r =>
            {
                // The last argument is true only while rebinding, so the button is marked while it
                // waits; clicking rebuilds at once to show the prompt.
                var key = Ui.Btn(r, _rebinding ? "press a key" : KeyLabel(EzCrosshairPlugin.MenuKey.Value), 20,
                    () => { _rebinding = true; Rebuild(); }, _rebinding);
                Ui.PositionAt(key.transform as RectTransform, 472, 4, 220, 40);
                Ui.Center(key);
            });

            // Made last and also moved to the end in ShowTip so it draws over the window; anchored
            // at the bottom-left corner with a top-left pivot so MoveTip can place it from screen
            // coordinates.
            var tip = Ui.Panel(root, Ui.WithAlpha(Ui.BackgroundColor, 0.95f), Ui.RoundSmall);
            Ui.Edge(tip, Ui.Tint(0.3f), true);
            _tip = tip.rectTransform;
            _tip.anchorMin = _tip.anchorMax = Vector2.zero;
            _tip.pivot = new Vector2(0, 1);
            _tipText = Ui.Label(_tip, "", 16, Ui.Txt, TextAlignmentOptions.Center);
            _tipText.enableWordWrapping = false;
            Ui.Fill(_tipText.rectTransform);
            _tip.gameObject.SetActive(false);
        }

        // crosshair preview

        void Preview(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "preview", 14, Ui.DimColor).rectTransform, 28, 84, 220, 20);
            var fr = Ui.Panel(w, Ui.Tint(0.06f), Ui.RoundSmall);
            Ui.PositionAt(fr.rectTransform, 28, 108, 220, 204);
            var tex = EzCrosshair.Pictures.Get(EzCrosshairPlugin.Pick.Value);
            // With no texture the frame stays empty, and SizePreview has nothing new to size.
            if (tex == null) return;
            var prev = Ui.Node("preview", fr.transform).gameObject.AddComponent<RawImage>();
            prev.texture = tex;
            prev.color = EzCrosshairPlugin.Tint.Value;
            prev.raycastTarget = false;
            var rt = prev.rectTransform;
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.anchoredPosition = Vector2.zero;
            _preview = prev;
            SizePreview();
        }

        // draw real size
        void SizePreview()
        {
            if (_preview == null || _preview.texture == null) return;
            // Overlay.ScreenSize gives the drawn size in screen pixels for the current scale.
            var half = Overlay.ScreenSize((Texture2D)_preview.texture, EzCrosshairPlugin.Scale.Value);
            // unit is screen pixel over 1080
            float unit = Mathf.Max(0.01f, Screen.height / 1080f);
            // Dividing by unit turns screen pixels into canvas units: on a 1440-high screen unit
            // is about 1.333, so a 40-pixel crosshair becomes 30 units.
            _preview.rectTransform.sizeDelta = new Vector2(half.x, half.y) / unit;
        }

        void ScaleControl(RectTransform r)
        {
            // track then box
            const float rightEdge = 692f;
            var track = Ui.MakeSlider(r, 0f, 2f, EzCrosshairPlugin.Scale.Value, v =>
            {
                // Snaps to steps of 0.05: 0.537 becomes round(10.74) = 11, then 0.55.
                v = Mathf.Round(v * 20f) / 20f; // even steps
                // Drags inside the same step change nothing and are dropped.
                if (Mathf.Abs(v - EzCrosshairPlugin.Scale.Value) < 0.001f) return;
                EzCrosshairPlugin.Scale.Value = v;
                // Only the label and preview are updated here; calling Rebuild would destroy the
                // slider being dragged.
                if (_scaleText != null) _scaleText.text = v.ToString("0.00", CultureInfo.InvariantCulture);
                SizePreview();
            });
            // The track runs from 332 to 572, leaving room for the 92-wide box that ends at 684.
            Ui.PositionAt(track.transform as RectTransform, rightEdge - 360, 12, 240, 24);

            // type a number
            var box = Ui.Panel(r, Ui.Tint(0.14f), Ui.RoundSmall);
            box.raycastTarget = true;
            Ui.PositionAt(box.rectTransform, rightEdge - 100, 4, 92, 40);
            var t1 = Ui.Label(box.transform, "", 18, Ui.Txt, TextAlignmentOptions.Center);
            Ui.Fill(t1.rectTransform);
            _scaleText = t1;
            // The box opens with the scale as two decimals, for example "1.25".
            box.gameObject.AddComponent<TypeBox>().Init(box, t1, EzCrosshairPlugin.Scale.Value.ToString("0.00", CultureInfo.InvariantCulture), text =>
            {
                // Returning false makes TypeBox revert to its last good text; a parsed value is
                // clamped, so "5" stores 2.
                if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var n)) return false;
                EzCrosshairPlugin.Scale.Value = Mathf.Clamp(n, 0f, 2f);
                Rebuild();
                return true;
            });
        }

        // choices

        void Pictures(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "crosshairs", 14, Ui.DimColor).rectTransform, 272, 84, 300, 20);
            var names = EzCrosshairPlugin.Names;
            var tint = EzCrosshairPlugin.Tint.Value;

            // pixel rule
            int widest = 1;
            foreach (var name in names)
            {
                var tex = EzCrosshair.Pictures.Get(name);
                if (tex != null) widest = Mathf.Max(widest, Mathf.Max(tex.width, tex.height));
            }
            // One whole-number multiplier for every picture: the widest side 11 gives floor(44/11)
            // = 4, so 44 units; 15 gives 2; anything over 44 gives 1.
            int pixelScale = Mathf.Max(1, Mathf.FloorToInt(44f / widest));

            const float left = 272, top = 108, tile = 56, step = 8, gap = 8;
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                bool on = name == EzCrosshairPlugin.Pick.Value;
                // Index 7 lands in column 1, row 1: x = 272 + 76 = 348, y = 108 + 64 = 172.
                float x = left + (i % 6) * (TileW + step);
                float y = top + (i / 6) * (tile + gap);

                // The accent is added before the button, so it sits behind it as the highlight for
                // the chosen picture.
                if (on) Ui.PositionAt(Ui.Accent(w).rectTransform, x, y, 68, tile);

                var b = Ui.Btn(w, null, 0, () =>
                {
                    EzCrosshairPlugin.Pick.Value = name;
                    Rebuild();
                }, false);
                Ui.PositionAt(b.transform as RectTransform, x, y, 68, tile);
                b.gameObject.AddComponent<Hover>().Text = name;

                var tex = EzCrosshair.Pictures.Get(name);
                // A name with no texture still gets a clickable, hoverable tile, just without a
                // picture.
                if (tex == null) continue;
                var pic = Ui.Node("picture", b.transform).gameObject.AddComponent<RawImage>();
                pic.texture = tex;
                pic.color = tint;
                pic.raycastTarget = false;
                var rt = pic.rectTransform;
                rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
                // All pictures use the same multiplier, so their relative sizes match.
                rt.sizeDelta = new Vector2(tex.width * pixelScale, tex.height * pixelScale);
            }
        }

        void Colors(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "color", 14, Ui.DimColor).rectTransform, 272, 248, 300, 20);
            var pick = (Color32)EzCrosshairPlugin.Tint.Value;
            const float y = 272;

            float x = 272;
            foreach (var color in Swatches)
            {
                var col = color;
                // The ring goes on a swatch only when its red, green and blue all equal the
                // current tint.
                bool on = pick.r == color.r && pick.g == color.g && pick.b == color.b;
                // The ring is 48 square, offset by 4, so it frames the 40-square swatch by 4 on
                // each side.
                if (on) Ui.PositionAt(Ui.Panel(w, Ui.Txt, Ui.RoundSmallRing).rectTransform, x - 4, y - 4, 48, 48);
                var dot = Ui.Panel(w, col, Ui.RoundSmall);
                dot.raycastTarget = true;
                Ui.PositionAt(dot.rectTransform, x, y, 40, 40);
                var b = dot.gameObject.AddComponent<Button>();
                b.targetGraphic = null;
                b.navigation = new Navigation { mode = Navigation.Mode.None };
                b.onClick.AddListener(() => { EzCrosshairPlugin.Tint.Value = col; Rebuild(); });
                x += 48;
            }

            // let them type value
            var box = Ui.Panel(w, Ui.Tint(0.14f), Ui.RoundSmall);
            box.raycastTarget = true;
            // After seven swatches x is 272 + 7 × 48 = 608, so the box starts at 616 and is 104
            // wide, ending at 720.
            Ui.PositionAt(box.rectTransform, x + 8, y, 720 - (x + 8), 40);
            var hex = Ui.Label(box.transform, "", 18, Ui.Txt, TextAlignmentOptions.Center);
            Ui.Fill(hex.rectTransform);
            box.gameObject.AddComponent<HexBox>().Init(box, hex, ColorUtility.ToHtmlStringRGB(EzCrosshairPlugin.Tint.Value).ToLowerInvariant(), text =>
            {
                // The box hands over six hex digits without "#", so it is added back before
                // parsing; a failed parse leaves the tint unchanged.
                if (!ColorUtility.TryParseHtmlString("#" + text, out var col)) return;
                EzCrosshairPlugin.Tint.Value = col;
                Rebuild();
            });
        }

        // settings rows

        static void Row(RectTransform w, ref float y, string label, Action<RectTransform> control)
        {
            // Rows are 692 wide from x 28; controls are placed inside the row, so their x values
            // count from the row's left edge.
            var r = Ui.Panel(w, Ui.Tint(0.06f), Ui.RoundSmall);
            Ui.PositionAt(r.rectTransform, 28, y, 692, 48);
            var name = Ui.Label(r.transform, label, 22);
            name.enableWordWrapping = false;
            Ui.PositionAt(name.rectTransform, 16, 0, 400, 48);
            control(r.rectTransform);
            y += 56;
        }

        // off on pair
        void Switch(RectTransform r, bool on, Action<bool> set)
        {
            const float rightEdge = 692f, margin = 8f, btn = 84f, gap = 4f;
            // The last Btn argument marks the button that matches the current value.
            var off = Ui.Btn(r, "off", 18, () => { set(false); Rebuild(); }, !on);
            // Off sits at 692 − 8 − 84 − 4 − 84 = 512 and on at 600, so the pair ends 8 short of
            // the row's right edge.
            Ui.PositionAt(off.transform as RectTransform, rightEdge - margin - btn - gap - btn, 4, btn, 40);
            Ui.Center(off);
            var onh = Ui.Btn(r, "on", 18, () => { set(true); Rebuild(); }, on);
            Ui.PositionAt(onh.transform as RectTransform, rightEdge - margin - btn, 4, btn, 40);
            Ui.Center(onh);
        }

        // tip caption

        public void ShowTip(string text, Vector2 at)
        {
            if (_tip == null) return;
            _tipText.text = text;
            // Width is the text's preferred width plus 28 padding, so the tip fits its caption
            // without wrapping.
            float w = _tipText.GetPreferredValues(text).x + 28f;
            _tip.sizeDelta = new Vector2(w, 32);
            _tip.gameObject.SetActive(true);
            _tip.SetAsLastSibling(); // drawn on top
            MoveTip(at);
        }

        // screen pixels to canvas
        public void MoveTip(Vector2 at)
        {
            if (_tip == null) return;
            float unit = Mathf.Max(0.01f, Screen.height / 1080f);
            // Screen points count from the bottom-left, as does the tip's anchor; at (960, 540) on
            // a 1440-high screen this gives (736, 389), so the tip sits 16 right and 16 below the
            // pointer.
            _tip.anchoredPosition = at / unit + new Vector2(16, -16);
        }

        public void HideTip() { if (_tip != null) _tip.gameObject.SetActive(false); }

        // wait the key

        void WaitForKey()
        {
            if (KeyDown(KeyCode.Escape)) { _rebinding = false; Rebuild(); return; }
            // Filled once and shared by every instance, since the KeyCode list never changes.
            if (_allKeys == null) _allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
            foreach (var k in _allKeys)
            {
                // skip mouse buttons
                if (k == KeyCode.None || k == KeyCode.Escape) continue;
                if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) continue;
                // Mouse buttons and every code after them in the enum are skipped, so only
                // keyboard keys can become the menu key; Escape is excluded because it cancels.
                if (k < KeyCode.Mouse0 && KeyDown(k))
                {
                    EzCrosshairPlugin.MenuKey.Value = k;
                    _rebinding = false;
                    Rebuild();
                    return;
                }
            }
        }

        static bool KeyDown(KeyCode k)
        {
            // Falls back to the legacy Input class if the BepInEx input wrapper throws.
            try { return UnityInput.Current.GetKeyDown(k); }
            catch { return Input.GetKeyDown(k); }
        }

        static string KeyLabel(KeyCode k)
        {
            // Alpha3 shows as "3", Keypad5 as "num 5", and anything else as its lowercase enum
            // name, such as "f1".
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)(k - KeyCode.Alpha0)).ToString();
            if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return "num " + ((int)(k - KeyCode.Keypad0));
            return k.ToString().ToLowerInvariant();
        }

        static KeyCode[] _allKeys;

        static bool Typing()
        {
            var es = EventSystem.current;
            var field = es != null ? es.currentSelectedGameObject : null;
            if (field != null)
            {
                var input = field.GetComponent<TMP_InputField>();
                if (input != null && input.isFocused) return true;
                var rich = field.GetComponent<InputField>();
                if (rich != null && rich.isFocused) return true;
            }
            var pauses = PauseManager.Instance;
            // Chat only counts outside the main menu.
            return pauses != null && pauses.chatting && !Overlay.InMainMenu();
        }
    }

    // shows the name tip
    internal sealed class Hover : MonoBehaviour, IPointerEnterHandler, IPointerMoveHandler, IPointerExitHandler
    {
        public string Text;
        /// <summary>
        /// The event position is in screen pixels, which ShowTip and MoveTip convert to canvas
        /// units.
        /// </summary>
        public void OnPointerEnter(PointerEventData e) { if (Menu.Instance != null) Menu.Instance.ShowTip(Text, e.position); }
        public void OnPointerMove(PointerEventData e) { if (Menu.Instance != null) Menu.Instance.MoveTip(e.position); }
        public void OnPointerExit(PointerEventData e) { if (Menu.Instance != null) Menu.Instance.HideTip(); }
    }

    // typing box
    internal sealed class TypeBox : MonoBehaviour, IPointerClickHandler
    {
        Image _back;
        TextMeshProUGUI _text;
        string _value, _good;
        Func<string, bool> _use;
        bool _editing;

        public void Init(Image back, TextMeshProUGUI text, string start, Func<string, bool> use)
        {
            _back = back; _text = text; _value = _good = start; _use = use;
            Show();
        }

        public void OnPointerClick(PointerEventData e)
        {
            // The shown text is the last good value, since the scale slider writes it directly.
            if (!_editing) _good = _text.text;
            // A click while already editing keeps the earlier good value and simply starts over.
            _editing = true;
            _value = ""; // type again clear
            Show();
        }

        void Update()
        {
            if (!_editing) return;
            // A click outside the box ends editing as if Enter had been pressed.
            if (Input.GetMouseButtonDown(0) && !RectTransformUtility.RectangleContainsScreenPoint(_back.rectTransform, Input.mousePosition))
            {
                Finish();
                return;
            }
            foreach (char c in Input.inputString)
            {
                if (c == '\b') { if (_value.Length > 0) _value = _value.Substring(0, _value.Length - 1); continue; }
                if (c == '\n' || c == '\r') { Finish(); return; }
                // Only digits and one decimal point are kept; a comma is stored as a dot, so
                // "1,25" becomes "1.25".
                if (char.IsDigit(c) || ((c == '.' || c == ',') && _value.IndexOf('.') < 0))
                {
                    // Capped at five characters, enough for values such as "1.255".
                    if (_value.Length < 5) _value += c == ',' ? '.' : c;
                }
            }
            // Escape puts back the good value first, so Finish finds nothing new and only redraws.
            if (Input.GetKeyDown(KeyCode.Escape)) { _value = _good; Finish(); return; }
            Show();
        }

        void Finish()
        {
            _editing = false;
            // When the callback accepts, it has already rebuilt the menu, which destroys this box,
            // so nothing more is drawn; empty, unchanged or rejected text falls through to the
            // revert.
            if (_value.Length > 0 && _value != _good && _use(_value)) return;
            _value = _good;
            Show();
        }

        void OnDisable()
        {
            // Leaving mid-edit, for example when the menu closes, drops the typed text without
            // calling the callback.
            if (_editing) { _editing = false; _value = _good; }
        }

        void Show()
        {
            if (_back == null) return;
            _back.color = _editing ? Ui.Tint(0.24f) : Ui.Tint(0.14f);
            // The caret blinks twice a second on unscaled time, so it keeps blinking while the
            // game is paused.
            bool bar = _editing && (Time.unscaledTime % 1f) < 0.5f;
            // The hidden caret keeps the same width, so the centered text does not shift as it
            // blinks.
            string next = _value + (_editing ? (bar ? "|" : "<alpha=#00>|</alpha>") : ""); // hide keep size
            if (_text.text != next) _text.text = next;
        }
    }

    // typing color
    internal sealed class HexBox : MonoBehaviour, IPointerClickHandler
    {
        Image _back;
        TextMeshProUGUI _text;
        string _value, _good;
        Action<string> _changed;
        bool _editing;

        public void Init(Image back, TextMeshProUGUI text, string start, Action<string> changed)
        {
            _back = back; _text = text; _value = _good = start; _changed = changed;
            Show();
        }

        /// <summary>
        /// Unlike TypeBox, clicking keeps the current digits instead of clearing them.
        /// </summary>
        public void OnPointerClick(PointerEventData e) { _editing = true; Show(); }

        void Update()
        {
            if (!_editing) return;
            if (Input.GetMouseButtonDown(0) && !RectTransformUtility.RectangleContainsScreenPoint(_back.rectTransform, Input.mousePosition))
            {
                Finish();
                return;
            }
            foreach (char c in Input.inputString)
            {
                if (c == '\b') { if (_value.Length > 0) _value = _value.Substring(0, _value.Length - 1); continue; }
                if (c == '\n' || c == '\r') { Finish(); return; }
                // Any hex digit is accepted up to six, stored lowercase to match the starting
                // text.
                if (Uri.IsHexDigit(c) && _value.Length < 6) _value += char.ToLowerInvariant(c); // 6 digits
            }
            if (Input.GetKeyDown(KeyCode.Escape)) { Finish(); return; }
            Show();
        }

        void Finish()
        {
            _editing = false;
            // Only a full six-digit value that differs is passed on; anything shorter reverts to
            // the last good color.
            if (_value.Length == 6 && _value != _good)
            {
                _good = _value;
                _changed(_good);
                return;
            }
            _value = _good; // keep last good
            Show();
        }

        void OnDisable()
        {
            // Unlike TypeBox, being disabled mid-edit still applies a complete, changed value.
            if (_editing) Finish();
        }

        void Show()
        {
            if (_back == null) return;
            _back.color = _editing ? Ui.Tint(0.24f) : Ui.Tint(0.14f);
            bool bar = _editing && (Time.unscaledTime % 1f) < 0.5f;
            // The invisible caret is added even when not editing, so the box keeps one width at
            // all times.
            string next = "#" + _value + (bar ? "|" : "<alpha=#00>|</alpha>");
            if (_text.text != next) _text.text = next; // less refresh
        }
    }
}
