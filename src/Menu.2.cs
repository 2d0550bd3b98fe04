using System;
using System.Globalization;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EzCrosshair
{
    // The in-game settings window: picture, colors, sliders. It takes its
    // own clicks, so they never reach the game, and pauses it while open.
    internal sealed class Menu : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and read by IsOpen and by Hover. If several instances wake, the last one to
        /// wake is the one kept.
        /// </summary>
        public static Menu I;

        // The window, and where it sits.
        const float W = 748f, H = 636f, Pad = 28f, CapY = 84f, TopY = 108f;
        /// <summary>
        /// Vertical offsets inside the window. Five rows start at RowsY and are 56 apart, so the
        /// last one starts at 560 and ends at 608, which leaves a bottom margin of 636 - 608 = 28,
        /// the same as Pad.
        /// </summary>
        const float ColorCapY = 248f, ColorY = 272f, RowsY = 336f;

        // The picture grid.
        const float GridX = 272f, Gap = 8f;

        // The tiles.
        const float TileH = 56f, TileW = 68f;
        /// <summary>
        /// Tiles are TileW + Gap = 76 apart, so the sixth column starts at 272 + 5 * 76 = 652 and
        /// ends at 720, which is W - Pad.
        /// </summary>
        const int Columns = 6;

        /// <summary>
        /// _pauseBefore holds the game's pause flag from the moment of opening, so that closing
        /// puts it back instead of always unpausing.
        /// </summary>
        bool _open, _pauseBefore;
        /// <summary>
        /// While this is set, Update does nothing but WaitForKey, and the menu key button reads
        /// "press a key".
        /// </summary>
        bool _rebinding;
        Canvas _canvas;
        RawImage _preview;
        /// <summary>
        /// Kept so the slider can rewrite the box's text. It is replaced on every Build.
        /// </summary>
        TextBox _scaleBox;
        RectTransform _tip;
        TextMeshProUGUI _tipText;

        /// <summary>
        /// Set when Escape closes the menu, and cleared by the SwallowEscape getter once the key is
        /// up.
        /// </summary>
        static bool escapeHeld;

        public static bool IsOpen => I != null && I._open;

        void Awake() { I = this; }

        void Update()
        {
            if (_rebinding) { WaitForKey(); return; }

            // Escape closes the open menu while nobody is typing. A held
            // Escape closes once, not once a frame.
            if (escapeHeld) SwallowEscape.ToString();
            // The line above reads SwallowEscape only so its getter can clear escapeHeld. Escape
            // is ignored if a TextBox was typed in this frame or the one before: typing at frame
            // 100 and Escape at 101 gives 1, which is not greater than 1.
            if (_open && KeyDown(KeyCode.Escape) && !Typing()
                && Time.frameCount - TextBox.LastTypingFrame > 1)
            {
                escapeFrame = Time.frameCount;
                escapeHeld = true;
                Close();
                return;
            }

            // The menu key toggles the window, but not while a text field or the chat is in use.
            if (!KeyDown(EzCrosshairPlugin.MenuKey.Value) || Typing()) return;
            if (_open) Close();
            else Open();
        }

        // True while the Escape that closed the menu is still held, so the
        // game does not read it as well.
        public static bool SwallowEscape
        {
            get
            {
                if (!escapeHeld) return false;
                // For the closing frame and the one after it, this returns true without polling
                // the key. After that, the answer follows the real key state.
                if (Time.frameCount - escapeFrame <= 1) return true;
                bool held;
                // BepInEx's input is tried first, with the legacy Input as the fallback if it
                // throws.
                try { held = UnityInput.Current.GetKey(KeyCode.Escape); }
                catch (Exception) { held = Input.GetKey(KeyCode.Escape); }
                // Once Escape is released, escapeHeld goes false, and later reads return false
                // without polling.
                if (!held) escapeHeld = false;
                return held;
            }
        }

        static int escapeFrame = -10;

        // The chosen place, in 1080p canvas units from the centre. Zero is
        // where the window was always built: the defaults look unmoved.
        static Vector2? spot;

        /// <summary>
        /// Parses the config string once and caches it. Anything other than exactly two
        /// comma-separated parts gives (0,0), and a part that fails to parse becomes 0, so
        /// "120,abc" gives (120,0).
        /// </summary>
        static Vector2 Spot()
        {
            if (spot.HasValue) return spot.Value;
            Vector2 v = Vector2.zero;
            string[] parts = (EzCrosshairPlugin.MenuSpot.Value ?? "").Split(',');
            if (parts.Length == 2)
            {
                float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out v.x);
                float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v.y);
            }
            // Only this method, SaveSpot and the drag's Moving callback set spot. A later change
            // to the config string is not read again.
            spot = v;
            return v;
        }

        /// <summary>
        /// The cache keeps the exact position, but the config stores whole units: (12.6,-3.4) is
        /// saved as "13,-3".
        /// </summary>
        static void SaveSpot(Vector2 p)
        {
            spot = p;
            EzCrosshairPlugin.MenuSpot.Value =
                Mathf.RoundToInt(p.x).ToString(CultureInfo.InvariantCulture) + ","
                + Mathf.RoundToInt(p.y).ToString(CultureInfo.InvariantCulture);
        }

        // Not past the edges. The canvas width follows the window's shape
        // and the height is fixed, so these are the canvas's own extremes.
        static Vector2 ClampSpot(Vector2 p)
        {
            // The canvas is 1080 units tall, so its half-width is 540 times the aspect ratio. At
            // 1920x1080 that is 960, so x may range over ±586 and y over ±(540 - 318) = ±222.
            // Max(1) guards against a zero height, and Max(0) pins the window to the centre when
            // it is larger than the canvas.
            float halfX = 1080f * Screen.width / Mathf.Max(1f, Screen.height) / 2f;
            float limitX = Mathf.Max(0f, halfX - W / 2f);
            float limitY = Mathf.Max(0f, 540f - H / 2f);
            return new Vector2(Mathf.Clamp(p.x, -limitX, limitX), Mathf.Clamp(p.y, -limitY, limitY));
        }

        // While the window is open, the cursor stays free and visible.
        void LateUpdate()
        {
            if (!_open) return;
            // LateUpdate runs after every Update, so a game script that locks or hides the cursor
            // in its Update is undone each frame.
            if (Cursor.lockState != CursorLockMode.None) Cursor.lockState = CursorLockMode.None;
            if (!Cursor.visible) Cursor.visible = true;
        }

        public void Open()
        {
            // Calling Open while the window is already open skips the pause and setup steps and
            // only rebuilds.
            if (!_open)
            {
                _open = true;
                PauseManager pause = PauseManager.Instance;
                _pauseBefore = pause != null && pause.pause;
                if (pause != null) pause.pause = true;
                Ui.Prepare();
                Ui.EnsureEventSystem();
                Ui.LoadColors();
            }
            Build();
        }

        public void Close()
        {
            // Closing twice does nothing. Clearing _rebinding means the window never reopens still
            // waiting for a key.
            if (!_open) return;
            _open = false;
            _rebinding = false;
            if (_canvas != null) Destroy(_canvas.gameObject);
            _canvas = null;
            // Undoes the Blur.DrawMenu(_canvas) call made in Build.
            Blur.DrawMenu(null);
            PauseManager pause = PauseManager.Instance;
            if (pause != null) pause.pause = _pauseBefore;
        }

        /// <summary>
        /// Does nothing once closed, so a callback firing after Close cannot bring the window back.
        /// </summary>
        void Rebuild() { if (_open) Build(); }

        // ---- building -------------------------------------------------

        void Build()
        {
            // Unity's Destroy takes effect at the end of the frame, and every control is made
            // again below. _preview, _scaleBox and _tip then point at the new objects.
            if (_canvas != null) Destroy(_canvas.gameObject);
            _canvas = Ui.MakeCanvas("ezCrosshair Menu", 32001);
            // Blur behind the window while it is open.
            Blur.DrawMenu(_canvas);
            var root = (RectTransform)_canvas.transform;

            // A clear backdrop over the whole screen takes every click, so
            // the game's screens behind ours never hear them.
            Image block = Ui.Panel(root, new Color(0, 0, 0, 0));
            Ui.Fill(block.rectTransform);
            // This backdrop is the first child of the canvas, so everything added after it is
            // drawn above it and gets its clicks first.
            block.raycastTarget = true;

            Image window = Ui.Window(root);
            RectTransform win = window.rectTransform;
            win.anchorMin = win.anchorMax = new Vector2(0.5f, 0.5f);
            win.sizeDelta = new Vector2(W, H);
            // The clamp only changes where the window is drawn. A saved spot that lies past the
            // current screen's edges stays stored as it is until the window is dragged.
            win.anchoredPosition = ClampSpot(Spot());
            window.raycastTarget = true;

            // The title is the handle: dragging it moves the window.
            Image title = Ui.Panel(win, new Color(0, 0, 0, 0));
            title.raycastTarget = true;
            Ui.PositionAt(title.rectTransform, 0, 0, W, 72);
            WindowDrag drag = title.gameObject.AddComponent<WindowDrag>();
            drag.Window = win;
            drag.Clamp = ClampSpot;
            // While dragging, only the cache follows the window. Moved also writes the config
            // string.
            drag.Moving = delegate (Vector2 p) { spot = p; };
            drag.Moved = SaveSpot;

            Ui.PositionAt(Ui.Label(win, "ezCrosshair", 26f, Ui.Txt,
                TextAlignmentOptions.MidlineLeft).rectTransform,
                Pad, 16, 400, 40);
            Button close = Ui.Btn(win, "x", 20f, Close);
            // W - Pad - 36 = 684, so the 40-wide button ends at 724, a little past the content
            // edge.
            Ui.PositionAt((RectTransform)close.transform, W - Pad - 36, 16, 40, 40);
            Ui.Center(close);

            Preview(win);
            Pictures(win);
            Colors(win);

            // Rows walk down.
            float y = RowsY;
            // Each Row call advances y by 56, giving rows at 336, 392, 448, 504 and 560.
            Row(win, ref y, "scale", r => ScaleControl(r));
            Row(win, ref y, "show while scoped",
                r => Switch(r, EzCrosshairPlugin.ShowScoped.Value,
                    v => EzCrosshairPlugin.ShowScoped.Value = v));
            Row(win, ref y, "use this crosshair",
                r => Switch(r, EzCrosshairPlugin.On.Value,
                    v => EzCrosshairPlugin.On.Value = v));
            Row(win, ref y, "hit color", r => HitControl(r));
            Row(win, ref y, "menu key", r =>
            {
                // Clicking the button sets _rebinding and rebuilds, so the label reads "press a
                // key". From the next Update on, input goes to WaitForKey.
                Button key = Ui.Btn(r, _rebinding ? "press a key"
                    : KeyLabel(EzCrosshairPlugin.MenuKey.Value), 20f, () => { _rebinding = true; Rebuild(); }, _rebinding);
                Ui.PositionAt((RectTransform)key.transform, 692 - 220, 4, 220, 40);
                Ui.Center(key);
            });

            // The window's shape, drawn with the blur's alpha-only material.
            Image cut = Ui.Panel(win, Color.white, Ui.Round);
            // It is added after every control, so it is the window's last child and is drawn over
            // the whole window.
            cut.material = Blur.AlphaOnly();
            Ui.Fill(cut.rectTransform);

            // The one pop-up: it sits above the window's edges, so it is
            // across the top of the canvas. Off until there is a word for it.
            Image tip = Ui.Panel(root, Ui.WithAlpha(Ui.Mix(0.16f), 0.95f), Ui.RoundSmall);
            Ui.Edge(tip, Ui.Tint(0.3f), true);
            _tip = tip.rectTransform;
            // Anchored at the canvas's bottom-left corner with a top-left pivot, anchoredPosition
            // is measured the same way as screen positions, with y growing upward. MoveTip depends
            // on this.
            _tip.anchorMin = _tip.anchorMax = Vector2.zero;
            _tip.pivot = new Vector2(0f, 1f);
            _tipText = Ui.Label(_tip, "", 16f, Ui.Txt, TextAlignmentOptions.Center);
            _tipText.enableWordWrapping = false;
            Ui.Fill(_tipText.rectTransform);
            _tip.gameObject.SetActive(false);
        }

        // ---- preview --------------------------------------------------

        void Preview(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "preview", 14f, Ui.DimColor,
                TextAlignmentOptions.MidlineLeft).rectTransform, Pad, CapY, 220, 20);
            Image wellImg = Ui.Panel(w, Ui.Tint(0.06f), Ui.RoundSmall);
            Ui.PositionAt(wellImg.rectTransform, Pad, TopY, 220, 204);

            Texture2D tex = EzCrosshair.Pictures.Get(EzCrosshairPlugin.Pick.Value);
            // When the picked name has no texture, the well stays empty and SizePreview has
            // nothing to size.
            if (tex == null) return;
            var raw = Ui.Node("preview", wellImg.transform).gameObject.AddComponent<RawImage>();
            raw.texture = tex;
            raw.color = EzCrosshairPlugin.Tint.Value;
            raw.raycastTarget = false;
            RectTransform r = raw.rectTransform;
            r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
            r.anchoredPosition = Vector2.zero;
            _preview = raw;
            SizePreview();
        }

        void SizePreview()
        {
            if (_preview == null || _preview.texture == null) return;
            // Turns the pixel size from Overlay.ScreenSize into canvas units. On a 2160-tall
            // screen s is 2, so 40 pixels become 20 units.
            Vector2Int px = Overlay.ScreenSize((Texture2D)_preview.texture, EzCrosshairPlugin.Scale.Value);
            float s = Mathf.Max(0.01f, Screen.height / 1080f);
            _preview.rectTransform.sizeDelta = new Vector2(px.x, px.y) / s;
        }

        void ScaleControl(RectTransform r)
        {
            float right = W - Pad;     // 692: the switches sit at right - 180.
            const float box = 92f;
            Slider s = Ui.MakeSlider(r, 0f, 2f, EzCrosshairPlugin.Scale.Value, v =>
            {
                // The value snaps to steps of 0.05: 1.23 becomes round(24.6) / 20 = 1.25. A drag
                // that stays within one step writes nothing.
                v = Mathf.Round(v * 20f) / 20f;
                if (Mathf.Abs(v - EzCrosshairPlugin.Scale.Value) < 0.001f) return;
                EzCrosshairPlugin.Scale.Value = v;
                // Resizing the preview directly avoids Rebuild, which would replace the slider
                // being dragged. The box is left alone while focused, so typed text is not
                // overwritten.
                if (_scaleBox != null && !_scaleBox.isFocused)
                    _scaleBox.SetTextWithoutNotify(v.ToString("0.00", CultureInfo.InvariantCulture));
                SizePreview();
            });
            Ui.PositionAt((RectTransform)s.transform, right - 360, 12, 240, 24);

            string shown = EzCrosshairPlugin.Scale.Value.ToString("0.00", CultureInfo.InvariantCulture);
            // Declared before it is assigned so that the Left callback can refer to the box it
            // belongs to.
            TextBox box2 = null;
            // Four characters are enough for "1.25". The filter keeps digits and dots, turns a
            // comma into a dot and drops anything else.
            box2 = TextBox.Make(r, right - box - 8, 4, box, 40, new TextBox.Options
            {
                Text = shown,
                Limit = 4,
                Filter = c => char.IsDigit(c) || c == '.' ? c
                    : c == ',' ? '.' : (char)0,
                Left = delegate (string text)
                {
                    if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                    {
                        // "5" becomes 2. Text that does not parse, or gives the same value, puts
                        // back the current scale, which the slider may have moved since.
                        f = Mathf.Clamp(f, 0f, 2f);
                        if (Mathf.Abs(f - EzCrosshairPlugin.Scale.Value) > 0.0001f)
                        {
                            EzCrosshairPlugin.Scale.Value = f;
                            Rebuild();
                            return;
                        }
                    }
                    if (box2 != null) box2.SetTextWithoutNotify(EzCrosshairPlugin.Scale.Value.ToString("0.00", CultureInfo.InvariantCulture));
                }
            });
            _scaleBox = box2;
        }

        // ---- pictures -------------------------------------------------

        void Pictures(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "crosshairs", 14f, Ui.DimColor,
                TextAlignmentOptions.MidlineLeft).rectTransform, GridX, CapY, 300, 20);
            string[] names = EzCrosshairPlugin.Names;
            Color tint = EzCrosshairPlugin.Tint.Value;
            // most is the largest width or height among all the pictures, and at least 1.
            int most = 1;
            for (int i = 0; i < names.Length; i++)
            {
                Texture2D t = EzCrosshair.Pictures.Get(names[i]);
                if (t != null) most = Mathf.Max(most, Mathf.Max(t.width, t.height));
            }
            // One whole-number zoom shared by every tile keeps their relative sizes. A largest
            // side of 11 px gives 4 (44 units) and 16 px gives 2 (32 units), while anything over
            // 44 px stays at 1.
            int per = Mathf.Max(1, Mathf.FloorToInt(44f / most));  // 6 x 44 = 264.

            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                bool left = name == EzCrosshairPlugin.Pick.Value;
                // Index 7 falls in column 1, row 1, at x = 272 + 76 = 348 and y = 108 + 64 = 172.
                float x = GridX + (i % Columns) * (TileW + Gap);
                float cy = TopY + (i / Columns) * (TileH + Gap);

                // The accent is added before the tile, so it lies beneath the picked tile.
                if (left) Ui.PositionAt(Ui.Accent(w).rectTransform, x, cy, TileW, TileH);

                Button tile = Ui.Btn(w, null, 0, () =>
                {
                    // name is declared inside the loop, so each tile's click stores its own name.
                    EzCrosshairPlugin.Pick.Value = name;
                    Rebuild();
                });
                Ui.PositionAt((RectTransform)tile.transform, x, cy, TileW, TileH);
                tile.gameObject.AddComponent<Hover>().Text = name;

                Texture2D t = EzCrosshair.Pictures.Get(name);
                // A name without a texture still gets a clickable tile with its hover text, just
                // without a picture.
                if (t == null) continue;
                var raw = Ui.Node("picture", tile.transform).gameObject.AddComponent<RawImage>();
                raw.texture = t;
                raw.color = tint;
                raw.raycastTarget = false;
                RectTransform r = raw.rectTransform;
                r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
                r.sizeDelta = new Vector2(t.width * per, t.height * per);
            }
        }

        // ---- colors ---------------------------------------------------

        void Colors(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "color", 14f, Ui.DimColor,
                TextAlignmentOptions.MidlineLeft).rectTransform, GridX, ColorCapY, 300, 20);
            Color32 cur = EzCrosshairPlugin.Tint.Value;
            float x = GridX;
            float cy = ColorY;
            foreach (Color32 c in Swatches)
            {
                Color32 col = c;
                // Only RGB is compared, so the ring marks a swatch even when the tint's alpha
                // differs.
                if (cur.r == c.r && cur.g == c.g && cur.b == c.b)
                    Ui.PositionAt(Ui.Panel(w, Ui.Txt, Ui.RoundSmallRing).rectTransform, x - 4, cy - 4, 48, 48);
                Image swatch = Ui.Panel(w, col, Ui.RoundSmall);
                swatch.raycastTarget = true;    // holes must take clicks too
                Ui.PositionAt(swatch.rectTransform, x, cy, 40, 40);
                Button b = swatch.gameObject.AddComponent<Button>();
                b.targetGraphic = null;         // the panel stays itself
                b.navigation = new Navigation { mode = Navigation.Mode.None };
                b.onClick.AddListener(() =>
                {
                    EzCrosshairPlugin.Tint.Value = col;
                    Rebuild();
                });
                // After seven swatches, x is 272 + 7 * 48 = 608. The hex box then starts at 616
                // and is 720 - 616 = 104 wide.
                x += 48;
            }

            HexBox(w, x + 8, cy, 720 - (x + 8), "crosshair color", EzCrosshairPlugin.Tint);
        }

        // A hex box for one color setting: a complete code is applied at
        // once, and an incomplete one is put back on leaving the box.
        void HexBox(Transform parent, float x, float y, float width, string key,
            BepInEx.Configuration.ConfigEntry<Color> color)
        {
            // good is the last applied code, in lowercase without '#'. It is what gets put back
            // when the box is left incomplete.
            string good = ColorUtility.ToHtmlStringRGB(color.Value).ToLowerInvariant();
            TextBox hex = null;
            hex = TextBox.Make(parent, x, y, width, 40, new TextBox.Options
            {
                Text = good,
                Prefix = "#",
                Limit = 6,
                Key = key,
                Filter = c => Uri.IsHexDigit(c) ? char.ToLowerInvariant(c) : (char)0,
                Changed = delegate (string v)
                {
                    // Only six digits that differ from good and parse are applied. Six digits
                    // always give an opaque color, and the Rebuild recreates this box showing the
                    // new value.
                    if (v.Length != 6 || v == good
                        || !ColorUtility.TryParseHtmlString("#" + v, out Color c)) return;
                    good = v;
                    color.Value = c;
                    Rebuild();
                },
                Left = delegate (string v)
                {
                    // Leaving with a complete code changes nothing here, because Changed has
                    // already applied it.
                    if (v.Length != 6 && hex != null) hex.SetTextWithoutNotify(good);
                }
            });
        }

        // A switch, a swatch and its hex code for the hit color.
        void HitControl(RectTransform r)
        {
            Switch(r, EzCrosshairPlugin.HitOn.Value, v => EzCrosshairPlugin.HitOn.Value = v);
            float X = W - Pad;
            // The swatch only shows the hit color. It is changed through the hex box to its right,
            // which sits 8 units left of the switch.
            Ui.PositionAt(Ui.Panel(r, EzCrosshairPlugin.HitTint.Value, Ui.RoundSmall).rectTransform,
                X - 180 - 8 - 150 - 8 - 40, 4, 40, 40);
            HexBox(r, X - 180 - 8 - 150, 4, 150, "hit color", EzCrosshairPlugin.HitTint);
        }

        static void Row(RectTransform w, ref float y, string label, Action<RectTransform> control)
        {
            Image row = Ui.Panel(w, Ui.Tint(0.06f), Ui.RoundSmall);
            // Rows span the content width, 748 - 56 = 692. With 48-unit rows and a 56-unit step,
            // there is an 8-unit gap between rows.
            Ui.PositionAt(row.rectTransform, Pad, y, W - 2 * Pad, 48);
            TextMeshProUGUI text = Ui.Label(row.transform, label, 22f, Ui.Txt,
                TextAlignmentOptions.MidlineLeft);
            text.enableWordWrapping = false;    // one line.
            Ui.PositionAt(text.rectTransform, 16, 0, 400, 48);
            control(row.rectTransform);
            y += 56f;
        }

        // ---- switches -------------------------------------------------

        void Switch(RectTransform r, bool on, Action<bool> set)
        {
            float right = W - Pad;
            const float h = 40f;

            // The button for the current state gets true as its last argument. Clicking either
            // button sets the value and rebuilds, even when it is already on.
            Button off = Ui.Btn(r, "off", 18f, () => { set(false); Rebuild(); }, !on);
            // The buttons are 84 wide: "off" covers 512 to 596 and "on" covers 600 to 684.
            Ui.PositionAt((RectTransform)off.transform, right - 180, 4, 84, h);
            Ui.Center(off);

            Button next = Ui.Btn(r, "on", 18f, () => { set(true); Rebuild(); }, on);
            Ui.PositionAt((RectTransform)next.transform, right - 92, 4, 84, h);
            Ui.Center(next);
        }

        // ---- the pop-up below a button --------------------------------

        // The pop-up is across the whole canvas, sized to its text.
        public void ShowTip(string text, Vector2 at)
        {
            if (_tip == null) return;
            _tipText.text = text;
            // The width is the text's preferred width plus 28, so 100 units of text give a
            // 128-wide pop-up.
            float f = _tipText.GetPreferredValues(text).x + Pad;
            _tip.sizeDelta = new Vector2(f, 32);
            _tip.gameObject.SetActive(true);
            // Moving it to the last child keeps it above the window and the backdrop.
            _tip.SetAsLastSibling();
            MoveTip(at);
        }

        // The cursor is in screen pixels; the canvas is 1080 units tall, so
        // one pixel is 1080 over the height.
        public void MoveTip(Vector2 at)
        {
            if (_tip == null) return;
            const float pad = 16f;
            float d = Mathf.Max(0.01f, Screen.height / 1080f);
            // The top-left corner goes 16 units right of and 16 below the cursor. At 1080p,
            // (960,540) gives (976,524), and on a 2160-tall screen the same spot is (1920,1080),
            // which becomes (960,540) before the offset.
            _tip.anchoredPosition = at / d + new Vector2(pad, -pad);
        }

        public void HideTip() { if (_tip != null) _tip.gameObject.SetActive(false); }

        // ---- the key we listen for ------------------------------------

        // Escape cancels; the first other key pressed becomes the menu key.
        void WaitForKey()
        {
            // Escape leaves the old key in place.
            if (KeyDown(KeyCode.Escape)) { _rebinding = false; Rebuild(); return; }
            // The enum's values are fetched once and kept for later calls.
            if (_allKeys == null) _allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
            foreach (KeyCode k in _allKeys)
            {
                if (k == KeyCode.None || k == KeyCode.Escape) continue;
                if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) continue; // clicks, not keys
                // Stops at the first code at or above JoystickButton0. This relies on GetValues
                // returning codes in ascending order.
                if (k >= KeyCode.JoystickButton0) break; // joystick buttons come last
                if (!KeyDown(k)) continue;
                // Only the first key in enum order is taken when several go down in the same
                // frame. Update returns right after, so the new key does not also toggle the menu
                // in that frame.
                EzCrosshairPlugin.MenuKey.Value = k;
                _rebinding = false;
                Rebuild();
                return;
            }
        }

        static KeyCode[] _allKeys;
        /// <summary>
        /// Seven opaque colors, drawn left to right from GridX.
        /// </summary>
        static readonly Color32[] Swatches =
        {
            new Color32(255, 255, 255, 255),
            new Color32(255, 0, 0, 255),
            new Color32(255, 255, 0, 255),
            new Color32(0, 255, 0, 255),
            new Color32(0, 255, 255, 255),
            new Color32(0, 0, 255, 255),
            new Color32(255, 0, 255, 255),
        };

        // BepInEx's input first, the legacy one if that throws.
        static bool KeyDown(KeyCode k)
        {
            try { return UnityInput.Current.GetKeyDown(k); }
            catch (Exception) { return Input.GetKeyDown(k); }
        }

        static string KeyLabel(KeyCode k)
        {
            // Alpha5 shows as "5", Keypad3 as "num 3", and any other key as its lowercased enum
            // name, such as "leftshift".
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)(k - KeyCode.Alpha0)).ToString();
            if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return "num " + (int)(k - KeyCode.Keypad0);
            return k.ToString().ToLowerInvariant();
        }

        // ---- typing ---------------------------------------------------

        // A focused text field of either kind, or the game's chat outside
        // the main menu.
        static bool Typing()
        {
            // Used to keep the menu key and Escape from acting while text is being typed.
            EventSystem es = EventSystem.current;
            GameObject go = es != null ? es.currentSelectedGameObject : null;
            if (go != null)
            {
                TMP_InputField tmp = go.GetComponent<TMP_InputField>();
                if (tmp != null && tmp.isFocused) return true;
                InputField legacy = go.GetComponent<InputField>();
                if (legacy != null && legacy.isFocused) return true;
            }
            PauseManager pause = PauseManager.Instance;
            // The game's chat flag counts only outside the main menu.
            return pause != null && pause.chatting && !Overlay.InMainMenu();
        }
    }

    // A raycaster that always ranks above every other one.
    internal sealed class TopRaycaster : UnityEngine.UI.GraphicRaycaster
    {
        /// <summary>
        /// The EventSystem sorts raycast hits by these priorities, so hits from this raycaster rank
        /// ahead of those from any other raycaster.
        /// </summary>
        public override int sortOrderPriority => int.MaxValue;
        public override int renderOrderPriority => int.MaxValue;
    }

    // Shows its text in the menu's pop-up while the pointer is over it.
    internal sealed class Hover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerMoveHandler
    {
        /// <summary>
        /// The text shown in the pop-up, set on each tile to its picture's name.
        /// </summary>
        public string Text;
        public void OnPointerEnter(PointerEventData e) { if (Menu.I != null) Menu.I.ShowTip(Text, e.position); }
        public void OnPointerMove(PointerEventData e) { if (Menu.I != null) Menu.I.MoveTip(e.position); }
        public void OnPointerExit(PointerEventData e) { if (Menu.I != null) Menu.I.HideTip(); }
    }
}
