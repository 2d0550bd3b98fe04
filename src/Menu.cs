using System;
using System.Globalization;
using BepInEx;
using BepInEx.Configuration;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EzCrosshair
{
	// the settings window: pick the crosshair picture, its color, how big, the hit color,
	// and if it shows while scoped. size and color also have boxes for typing numbers
	internal sealed class Menu : MonoBehaviour
	{
		/// <summary>
		/// the instance that last ran Awake; IsOpen and Hover reach the menu only through it and
		/// treat null as no menu.
		/// </summary>
		public static Menu I;

		/// <summary>
		/// seven opaque colors offered as buttons; a swatch counts as picked when its r, g and b
		/// match the tint, whatever the alpha.
		/// </summary>
		static readonly Color32[] Swatches = new Color32[]
		{
			new Color32(255, 255, 255, 255), new Color32(255, 0, 0, 255),
			new Color32(255, 255, 0, 255), new Color32(0, 255, 0, 255),
			new Color32(0, 255, 255, 255), new Color32(0, 0, 255, 255),
			new Color32(255, 0, 255, 255),
		};

		/// <summary>
		/// window size and left margin in the same units as every position handed to
		/// Ui.PositionAt below.
		/// </summary>
		const float W = 748f, H = 636f, Pad = 28f;
		const float CapY = 84f;
		const float TopY = 108f;
		const float ColorCapY = 248f;
		const float ColorY = 272f;
		const float RowsY = 336f;
		/// <summary>
		/// the grid and the color row start at 272, right of the 220-wide preview box that begins
		/// at Pad 28 (it ends at 248).
		/// </summary>
		const float GridX = 272f, Gap = 8f;
		const float TileH = 56f;
		const float TileW = 68f;
		/// <summary>
		/// six columns give a view 6*68 + 5*8 = 448 wide, so the grid ends at 720 and its 4-wide
		/// scrollbar at 728..732, inside W.
		/// </summary>
		const int Columns = 6;

		bool _open;
		/// <summary>
		/// pause state found by Open, given back by Close, so a game that was already paused stays
		/// paused.
		/// </summary>
		bool _pauseBefore;
		/// <summary>
		/// while true, Update sends each frame to WaitForKey and the key button reads "press a
		/// key".
		/// </summary>
		bool _rebinding;

		Canvas _canvas;
		RawImage _preview;
		TextBox _scaleBox;
		RectTransform _tip;
		TextMeshProUGUI _tipText;
		float _gridY = -1f;     // how far the picture list was scrolled, kept across rebuilds

		/// <summary>
		/// filled on the first rebind and reused after that.
		/// </summary>
		static KeyCode[] _allKeys;

		public static bool IsOpen => I != null && I._open;

		void Awake() => I = this;

		void Update()
		{
			// checked first so the menu key and esc go to the key capture and don't toggle or
			// close the menu.
			if (_rebinding) { WaitForKey(); return; }
			if (escapeHeld) { var _ = SwallowEscape; } // let go once the key really is up

			// esc closes the menu too, not only the menu key
			if (_open && KeyDown(KeyCode.Escape) && !Typing() &&
				Time.frameCount - TextBox.LastTypingFrame > 1)
			{
				// escapeFrame and escapeHeld let SwallowEscape report this esc as used. the frame
				// check above skips an esc that comes within one frame of TextBox.LastTypingFrame.
				escapeFrame = Time.frameCount; escapeHeld = true;
				Close(); return;
			}
			// esc was handled above, so here only the bound menu key toggles the window.
			if (!KeyDown(EzCrosshairPlugin.MenuKey.Value) || Typing()) return;
			if (_open) Close(); else Open();
		}

		// the esc that closed the menu is reported as swallowed until the key is up again
		static int escapeFrame = -10;
		static bool escapeHeld;
		/// <summary>
		/// say escapeFrame is 100. on frames 100 and 101 it returns true without reading the key.
		/// from 102 on it returns whether esc is still held, and on the first frame it is up it
		/// clears escapeHeld and returns false for good.
		/// </summary>
		public static bool SwallowEscape
		{
			get
			{
				if (!escapeHeld) return false;
				if (Time.frameCount - escapeFrame <= 1) return true;

				bool held;
				try { held = UnityInput.Current.GetKey(KeyCode.Escape); }
				catch { held = Input.GetKey(KeyCode.Escape); }
				if (!held) escapeHeld = false;
				return held;
			}
		}

        /// <summary>
        /// null until first read; after that drags and SaveSpot keep it current, so the string is
        /// parsed at most once.
        /// </summary>
        static Vector2? spot;   // cached so the setting isn't parsed every time

		static Vector2 Spot()
		{
            if (spot != null) return spot.Value;

			var p = Vector2.zero;
			// a null setting splits into one part. that, or any count other than two, gives (0,0),
			// the window centre. a part that fails to parse gives 0 for that axis only.
			var bits = (EzCrosshairPlugin.MenuSpot.Value ?? "").Split(',');
			if (bits.Length == 2)
			{
				float.TryParse(bits[0], NumberStyles.Float, CultureInfo.InvariantCulture, out p.x);
				float.TryParse(bits[1], NumberStyles.Float, CultureInfo.InvariantCulture, out p.y);
			}
			spot = p;
			return p;
		}

		// where the menu's centre is allowed to sit. 1080 is the design height; the width
		// scales with the screen
		static Vector2 ClampSpot(Vector2 p)
		{
			// width of the screen in design units. at 1920x1080 it is 1920 and maxX = (1920-748)/2
			// = 586; at 1440x1080 maxX is 346. y is held within ±222.
			float cw = 1080f * Screen.width / Mathf.Max(1f, Screen.height);
			float maxX = Mathf.Max(0f, (cw - W) / 2f);
			float maxY = 222f;
			return new Vector2(Mathf.Clamp(p.x, -maxX, maxX), Mathf.Clamp(p.y, -maxY, maxY));
		}

		static void SaveSpot(Vector2 p)
		{
			// the cache keeps the exact point while the setting stores whole numbers: (12.6, -3.4)
			// is saved as "13,-3".
			spot = p;
			EzCrosshairPlugin.MenuSpot.Value = Mathf.RoundToInt(p.x).ToString(CultureInfo.InvariantCulture)
				+ "," + Mathf.RoundToInt(p.y).ToString(CultureInfo.InvariantCulture);
		}

		// keeps the cursor free and visible while the menu is open
		void LateUpdate()
		{
			// LateUpdate runs after every Update, so the cursor is freed again even if game code
			// locked it earlier in the frame.
			if (!_open) return;
			if (Cursor.lockState != CursorLockMode.None) Cursor.lockState = CursorLockMode.None;
			if (!Cursor.visible) Cursor.visible = true;
		}

		public void Open()
		{
			// only the first Open pauses and sets up Ui; calling it while open just rebuilds.
			if (!_open)
			{
				_open = true;
				var p = PauseManager.Instance;
				_pauseBefore = p != null && p.pause;
				if (p != null) p.pause = true;
				Ui.Prepare();
				Ui.EnsureEventSystem();
				Ui.LoadColors();
			}
			Build();
		}

		public void Close()
		{
			if (!_open) return;
			_open = false;
			// dropping the kept scroll makes the next open start the grid at the picked row.
			_gridY = -1f;
			_rebinding = false;
			if (_canvas != null) Destroy(_canvas.gameObject);
			_canvas = null;
			Blur.DrawMenu(null);
			var p = PauseManager.Instance;
			if (p != null) p.pause = _pauseBefore;
		}

		/// <summary>
		/// a change made while the window is closed builds nothing.
		/// </summary>
		void Rebuild() { if (_open) Build(); }

		// ----- building -----

		void Build()
		{
			// the whole window is made again from the settings, so every control shows the current
			// values without being updated one by one.
			if (_canvas != null) Destroy(_canvas.gameObject);
			_canvas = Ui.MakeCanvas("ezCrosshair Menu", 32001);
			Blur.DrawMenu(_canvas);
			var root = _canvas.transform as RectTransform;

			// full-screen layer that catches any click off the window
			var focusLayer = Ui.Panel(root, new Color(0, 0, 0, 0), null); Ui.Fill(focusLayer.rectTransform);
			focusLayer.raycastTarget = true;
			var window = Ui.Window(root);
			var rt = window.rectTransform;
			rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
			rt.sizeDelta = new Vector2(W, H);
			// clamped against the current screen, so a spot saved at a wider resolution still
			// keeps the window on screen.
			rt.anchoredPosition = ClampSpot(Spot());
			window.raycastTarget = true;     // a click on the window's own background stops there

			// a clear band along the top is the drag handle
			var handle = Ui.Panel(rt, new Color(0, 0, 0, 0), null);
			handle.raycastTarget = true;
			// the band is 72 tall and covers the title row; the close button is added later, so it
			// sits above the band and still takes its own clicks.
			Ui.PositionAt(handle.rectTransform, 0f, 0f, W, 72f);
			var drag = handle.gameObject.AddComponent<WindowDrag>();
			drag.Window = rt;
			drag.Clamp = ClampSpot;
			// while a drag is going on only the cache moves, so a rebuild during the grab keeps
			// the window where it is.
			drag.Moving = delegate(Vector2 p) { spot = p; };
			// only write the setting once a grab lets go, not on every frame of one
			drag.Moved = SaveSpot;

			Ui.PositionAt(Ui.Label(rt, "ezCrosshair", 26f, Ui.Txt, TextAlignmentOptions.MidlineLeft).rectTransform,
				Pad, 16f, 400f, 40f);
			var close = Ui.Btn(rt, "x", 20f, Close, false);
			// 684 + 40 puts the button's right edge 24 in from the window edge.
			Ui.PositionAt(close.transform as RectTransform, W - 64f, 16f, 40f, 40f); Ui.Center(close);

			Preview(rt);
			Pictures(rt);
			Colors(rt);

			// each Row moves y down 56, so the five cards start at 336, 392, 448, 504 and 560, and
			// the last one ends at 608, 28 above H.
			float y = RowsY;
			Row(rt, ref y, "size", r =>
			{
				ScaleControl(r);
			});
			Row(rt, ref y, "show while scoped", r => Switch(r, EzCrosshairPlugin.ShowScoped.Value,
				v => EzCrosshairPlugin.ShowScoped.Value = v));
			Row(rt, ref y, "use this crosshair", r => Switch(r, EzCrosshairPlugin.On.Value,
				v => EzCrosshairPlugin.On.Value = v));
            Row(rt, ref y, "hit color", r => HitControl(r));
			Row(rt, ref y, "menu key", r =>
			{
				var key = Ui.Btn(r, _rebinding ? "press a key" : KeyLabel(EzCrosshairPlugin.MenuKey.Value),
					20f, delegate { _rebinding = true; Rebuild(); }, _rebinding);
				// 692 - 220 lines the button's right edge up with the card's right edge.
				Ui.PositionAt(key.transform as RectTransform, 692f - 220f, 4f, 220f, 40f); Ui.Center(key);
			});

			var round = Ui.Panel(rt, Color.white, Ui.Round);
			round.material = Blur.AlphaOnly();
			Ui.Fill(round.rectTransform);

			// hung on the canvas root and not on the window, so the tip can reach past the
			// window's edges.
			var box = Ui.Panel(root, Ui.WithAlpha(Ui.Mix(0.16f), 0.95f), Ui.RoundSmall);
			Ui.Edge(box, Ui.Tint(0.3f), true); _tip = box.rectTransform;
			_tip.anchorMax = _tip.anchorMin = Vector2.zero;   // bottom left, so it follows screen pixels
			// top-left pivot, so the point given to MoveTip is the tip's top-left corner.
			_tip.pivot = new Vector2(0f, 1f);

			_tipText = Ui.Label(_tip, "", 16f, Ui.Txt, TextAlignmentOptions.Center);
			_tipText.enableWordWrapping = false;
			Ui.Fill(_tipText.rectTransform);

			// it stays hidden until a Hover calls ShowTip.
			_tip.gameObject.SetActive(false);
		}

		void Preview(RectTransform w)
		{
			Ui.PositionAt(Ui.Label(w, "preview", 14f, Ui.DimColor, TextAlignmentOptions.MidlineLeft).rectTransform, Pad, CapY, 220f, 20f);
			var box = Ui.Panel(w, Ui.Tint(0.06f), Ui.RoundSmall);
			Ui.PositionAt(box.rectTransform, Pad, TopY, 220f, 204f);

			var tex = EzCrosshair.Pictures.Get(EzCrosshairPlugin.Pick.Value);
			// a pick that has no picture leaves the box empty and skips sizing.
			if (tex == null) return;

            var img = Ui.Node("preview", box.transform).gameObject.AddComponent<RawImage>();
			img.texture = tex; img.color = EzCrosshairPlugin.Tint.Value; img.raycastTarget = false;

			var rt = img.rectTransform;
			rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
			rt.anchoredPosition = Vector2.zero;

			_preview = img;
			SizePreview();
		}

		void SizePreview()
		{
			if (_preview == null || _preview.texture == null) return;

			// ScreenSize gives the crosshair's size in screen pixels; dividing by per turns that
			// into 1080-high units. at 2160 high per is 2, so a 64-pixel crosshair gets 32 units
			// and shows at 64 real pixels.
			var px = Overlay.ScreenSize(_preview.texture as Texture2D, EzCrosshairPlugin.Factor);
			float per = Mathf.Max(0.01f, Screen.height / 1080f);
			_preview.rectTransform.sizeDelta = new Vector2(px.x, px.y) / per;
		}

		// slider over 10 to 1000, with a box for typing the number
		void ScaleControl(RectTransform r)
		{
			const float W = 692f;  // matches Row()'s card
			Ui.PositionAt(Ui.MakeSlider(r, EzCrosshairPlugin.MinSize, EzCrosshairPlugin.MaxSize, EzCrosshairPlugin.Size.Value, f =>
			{
				// the slider gives floats; the value is rounded, and a value that rounds to the
				// current size writes nothing.
				int v = Mathf.RoundToInt(f);
				if (v == EzCrosshairPlugin.Size.Value) return;
				EzCrosshairPlugin.Size.Value = v;
				// a focused box is left alone so the slider can't overwrite what is being typed.
				if (_scaleBox != null && !_scaleBox.isFocused)
					_scaleBox.SetTextWithoutNotify(v.ToString(CultureInfo.InvariantCulture));
				// only the preview is resized and there is no Rebuild, so the slider being dragged
				// is not destroyed.
				SizePreview();
			}).transform as RectTransform, W - 360f, 12f, 240f, 24f);

			// the value at build time; leaving the box with bad or unchanged text puts back the
			// current size, which the slider may have moved since.
			string shown = EzCrosshairPlugin.Size.Value.ToString(CultureInfo.InvariantCulture);
			TextBox box = null;
			box = TextBox.Make(r, W - 100f, 4f, 92f, 40f, new TextBox.Options {
				Text = shown, Limit = 4, Filter = c => char.IsDigit(c) ? c : '\0',
				Left = delegate(string text)
				{
					int v;
					if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
					{
						// "5" becomes 10 and "9999" becomes 1000. an empty box fails the parse and
						// falls through to restore the text.
						v = Mathf.Clamp(v, EzCrosshairPlugin.MinSize, EzCrosshairPlugin.MaxSize);
						if (v != EzCrosshairPlugin.Size.Value)
						{
							EzCrosshairPlugin.Size.Value = v;
							Rebuild(); // keeps the slider handle in step
							return;
						}
					}
					if (box != null) box.SetTextWithoutNotify(EzCrosshairPlugin.Size.Value.ToString(CultureInfo.InvariantCulture));
				}});
			_scaleBox = box;
		}

        // the grid of crosshair pictures, with the current pick highlighted
        void Pictures(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "crosshairs", 14f, Ui.DimColor, TextAlignmentOptions.MidlineLeft).rectTransform, GridX, CapY, 300f, 20f);

            var names = EzCrosshairPlugin.Names;
            var color = EzCrosshairPlugin.Tint.Value;

            // every picture is blown up by the same whole rate, the biggest that keeps
            // the biggest small picture inside the cap
            const float Cap = 44f;
            // pictures over the cap are skipped here. if none fits, biggest stays 1 and the rate
            // is 44.
            int biggest = 1;
            foreach (string name in names)
            {
                var art = EzCrosshair.Pictures.Get(name);
                if (art == null || Mathf.Max(art.width, art.height) > Cap) continue;
                biggest = Mathf.Max(biggest, Mathf.Max(art.width, art.height));
            }
            // with small pictures of 16 and 11 pixels, biggest is 16 and the rate is floor(44/16)
            // = 2, so the 11-pixel one shows at 22.
            int magnify = Mathf.Max(1, Mathf.FloorToInt(Cap / biggest));

            // the whole grid scrolls in a view two rows tall
            int rows = (names.Length + Columns - 1) / Columns;
            const float viewH = 120f;                // two rows
            float viewW = Columns * TileW + (Columns - 1) * Gap;
            float fullH = rows * TileH + (rows - 1) * Gap;   // what the rows need to fit, no blank gap left at the end

            var view = Ui.Node("crosshairs", w);
            Ui.PositionAt(view, GridX, TopY, viewW, viewH);
            view.gameObject.AddComponent<RectMask2D>();
            // a clear graphic so the view itself takes raycasts for scrolling
            view.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);

            var content = Ui.Node("tiles", view);
            Ui.PositionAt(content, 0f, 0f, viewW, fullH);
            var scroll = view.gameObject.AddComponent<ScrollRect>();
            scroll.content = content; scroll.viewport = view;
            scroll.horizontal = false; scroll.inertia = false;
            scroll.movementType = ScrollRect.MovementType.Clamped;
            scroll.scrollSensitivity = 64f;

            // with two rows or fewer nothing scrolls, so no start position or scrollbar is set.
            if (fullH > viewH)
            {
                // start at the kept scroll, or at the picked row
                int picked = Array.IndexOf(names, EzCrosshairPlugin.Pick.Value);
                // a kept scroll wins over the pick. with the pick at index 8 the row is 1, so y =
                // 64, clamped to 184-120 = 64 for three rows.
                float y = _gridY >= 0f ? _gridY : picked < 0 ? 0f : (picked / Columns) * (TileH + Gap);
                content.anchoredPosition = new Vector2(0f, Mathf.Clamp(y, 0f, fullH - viewH));

                // a thin scrollbar track beside the grid, with a thumb as tall as the
                // share of the list that fits
                {
                    Ui.PositionAt(Ui.Panel(w, Ui.Tint(0.08f), null).rectTransform,
                        GridX + viewW + 8f, TopY, 4f, viewH);
                    var thumb = Ui.Panel(w, Ui.Tint(0.5f), null);
                    // for 184 of content this is 120*120/184 ≈ 78; the 16 floor keeps the thumb
                    // usable on long lists.
                    float thumbH = Mathf.Max(16f, viewH * viewH / fullH);
                    UnityAction<Vector2> place = delegate(Vector2 v)
                    {
                        float move = content.anchoredPosition.y;
                        // storing the scroll here is what keeps the grid in place after a tile
                        // click rebuilds the window.
                        _gridY = move;
                        Ui.PositionAt(thumb.rectTransform,
                            GridX + viewW + 8f, TopY + (viewH - thumbH) * move / (fullH - viewH),
                            4f, thumbH);
                    };
                    scroll.onValueChanged.AddListener(place);
                    // run once by hand so the thumb is placed before any scrolling.
                    place(Vector2.zero);
                }
            }

            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                bool on = name == EzCrosshairPlugin.Pick.Value;
                // index 7 lands in column 1 and row 1, at (76, 64).
                float x = (i % Columns) * (TileW + Gap), yy = (i / Columns) * (TileH + Gap);

                // the highlight goes in before the button so the button draws over it.
                if (on) Ui.PositionAt(Ui.Accent(content).rectTransform, x, yy, TileW, TileH);

                var btn = Ui.Btn(content, null, 0f, delegate
                {
                    EzCrosshairPlugin.Pick.Value = name;
                    Rebuild();
                }, false);
                Ui.PositionAt(btn.transform as RectTransform, x, yy, TileW, TileH);
                // the tooltip shows the picture's name.
                btn.gameObject.AddComponent<Hover>().Text = name;

                var tex = EzCrosshair.Pictures.Get(name);
                // a name with no picture still gets a button that can be picked; it only lacks the
                // image.
                if (tex == null) continue;

                var img = Ui.Node("picture", btn.transform).gameObject.AddComponent<RawImage>();
                img.texture = tex; img.color = color; img.raycastTarget = false;

                var rt = img.rectTransform;
                rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
                // every pick at the same rate; only one bigger than the cap is cut down to it
                float scale = Mathf.Max(tex.width, tex.height) > Cap ? Cap / Mathf.Max(tex.width, tex.height) : magnify;
                // a 64-pixel picture gets 44/64 = 0.6875 and shows at 44x44.
                rt.sizeDelta = new Vector2(tex.width * scale, tex.height * scale);
            }
        }

        void Colors(RectTransform w)
        {
            Ui.PositionAt(Ui.Label(w, "color", 14f, Ui.DimColor, TextAlignmentOptions.MidlineLeft).rectTransform, GridX, ColorCapY, 300f, 20f);

			Color32 current = EzCrosshairPlugin.Tint.Value;
			float x = GridX, y = ColorY;

			foreach (var sw in Swatches)
			{
				bool on = current.r == sw.r && current.g == sw.g && current.b == sw.b;
				// a 48 square ring, pulled back 4 on each side, around the picked 40 swatch.
				if (on) Ui.PositionAt(Ui.Panel(w, Ui.Txt, Ui.RoundSmallRing).rectTransform, x - 4f, y - 4f, 48f, 48f);
				var blob = Ui.Panel(w, sw, Ui.RoundSmall); blob.raycastTarget = true;
				Ui.PositionAt(blob.rectTransform, x, y, 40f, 40f);
				var b = blob.gameObject.AddComponent<Button>();
				// no target graphic and no navigation, so the swatch shows no press transition and
				// keyboard navigation skips it.
				b.targetGraphic = null; b.navigation = new Navigation { mode = Navigation.Mode.None };
				b.onClick.AddListener(delegate { EzCrosshairPlugin.Tint.Value = sw; Rebuild(); });
				// seven swatches end the row at 272 + 7*48 = 608, which leaves the hex box 720 -
				// 616 = 104 wide.
				x += 48f;
			}

			// text box after the swatches for the hex code
            HexBox(w, x + 8f, y, 720f - (x + 8f), "crosshair color", EzCrosshairPlugin.Tint);
        }

		// hex code box with a fixed "#" in front and six digits after it
		void HexBox(Transform parent, float x, float y, float width, string key, ConfigEntry<Color> color)
		{
			// the current color as six lowercase hex digits with no "#". the box shows this, and
			// text that is left unfinished falls back to it.
			string good = ColorUtility.ToHtmlStringRGB(color.Value).ToLowerInvariant();
			TextBox hex = null;
			hex = TextBox.Make(parent, x, y, width, 40f, new TextBox.Options {
				Text = good, Prefix = "#", Limit = 6, Key = key,
				Filter = c => Uri.IsHexDigit(c) ? char.ToLowerInvariant(c) : '\0',
				// a full, new code is taken as soon as it is typed
				Changed = delegate(string v)
				{
					Color parsed;
					// partial, unchanged or unparsable codes are ignored while typing; only a new
					// full code is applied.
					if (v.Length != 6 || v == good || !ColorUtility.TryParseHtmlString("#" + v, out parsed)) return;
					good = v; color.Value = parsed; Rebuild();
				},
				Left = delegate(string v) { if (v.Length != 6 && hex != null) hex.SetTextWithoutNotify(good); }
			});
		}

        // on/off buttons, then a swatch and a hex box for the hit color
        void HitControl(RectTransform r)
        {
            // Switch puts off at 512 and on at 600 in the card. x is 692-180-8-150 = 354, so the
            // hex box ends at 504, before off.
            Switch(r, EzCrosshairPlugin.HitOn.Value, v => EzCrosshairPlugin.HitOn.Value = v);
            const float W = 692f;
            float x = W - 180f - 8f - 150f;
            var sw = Ui.Panel(r, EzCrosshairPlugin.HitTint.Value, Ui.RoundSmall);
            // the swatch is only a display of the hit color, set at 306, just left of the hex box.
            Ui.PositionAt(sw.rectTransform, x - 8f - 40f, 4f, 40f, 40f);
            HexBox(r, x, 4f, 150f, "hit color", EzCrosshairPlugin.HitTint);
        }

        /// <summary>
        /// controls get the card's RectTransform, so their positions count from the card's corner.
        /// the card spans 28..720.
        /// </summary>
        static void Row(RectTransform w, ref float y, string label, Action<RectTransform> control)
        {
            var card = Ui.Panel(w, Ui.Tint(0.06f), Ui.RoundSmall);
            Ui.PositionAt(card.rectTransform, Pad, y, 692f, 48f);
			var lb = Ui.Label(card.transform, label, 22f, Ui.Txt, TextAlignmentOptions.MidlineLeft);
			lb.enableWordWrapping = false;
			Ui.PositionAt(lb.rectTransform, 16f, 0f, 400f, 48f);

			control(card.rectTransform);
            // 48 of card plus an 8 gap.
            y += 56f;
		}

		// two off/on buttons on a card
		void Switch(RectTransform r, bool on, Action<bool> set)
		{
			const float W = 692f;
			var off = Ui.Btn(r, "off", 18f, delegate { set(false); Rebuild(); }, !on);
			Ui.PositionAt(off.transform as RectTransform, W - 180f, 4f, 84f, 40f); Ui.Center(off);
			var yes = Ui.Btn(r, "on", 18f, delegate { set(true); Rebuild(); }, on);
			Ui.PositionAt(yes.transform as RectTransform, W - 92f, 4f, 84f, 40f); Ui.Center(yes);
		}

		public void ShowTip(string text, Vector2 at)
		{
			if (_tip == null) return;
			_tipText.text = text;
			// the width fits the text plus 28 padding, and the height is always 32.
			float w = _tipText.GetPreferredValues(text).x + 28f;
			_tip.sizeDelta = new Vector2(w, 32f);
			_tip.gameObject.SetActive(true);
			// moved to the end of the root so it draws above the window.
			_tip.SetAsLastSibling();

			MoveTip(at);
		}

		public void MoveTip(Vector2 at)
		{
			if (_tip == null) return;

			// screen pixels to the 1080-high design space
			float per = Mathf.Max(0.01f, Screen.height / 1080f);
			// the anchor is bottom-left, so a negative y is down. on a 2160-high screen a pointer
			// at (800, 1000) puts the tip at (416, 484).
			_tip.anchoredPosition = at / per + new Vector2(16f, -16f);
		}

		public void HideTip() { if (_tip != null) _tip.gameObject.SetActive(false); }

        // capture one key press for the menu hot key; esc cancels
        void WaitForKey()
		{
			// esc cancels and leaves the bound key as it was.
			if (KeyDown(KeyCode.Escape)) { _rebinding = false; Rebuild(); return; }

			if (_allKeys == null) _allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
			foreach (var k in _allKeys)
			{
				switch (k)
				{
					// esc can never be bound, since it is the cancel key.
					case KeyCode.None: case KeyCode.Escape: continue;
						// keep mouse clicks away: rebinding to one means the menu would
						// toggle on every click
					case KeyCode mb when mb >= KeyCode.Mouse0 && mb <= KeyCode.Mouse6: continue;
				}
				// KeyCode's joystick codes all start at JoystickButton0, so this skips every
				// controller button.
				if (k >= KeyCode.JoystickButton0) continue;
				// the first code in enum order pressed this frame is the one taken.
				if (KeyDown(k))
				{
                    EzCrosshairPlugin.MenuKey.Value = k; _rebinding = false; Rebuild();
					return;
				}
			}
		}

		// BepInEx's UnityInput first, UnityEngine.Input if that fails
		static bool KeyDown(KeyCode k)
		{
			// any exception from BepInEx's input falls back to the legacy Input class.
			try { return UnityInput.Current.GetKeyDown(k); }
			catch { return Input.GetKeyDown(k); }
		}

		static string KeyLabel(KeyCode k)
		{
			// Alpha5 shows "5", Keypad3 shows "num 3", and others show their lowercased enum name,
			// such as "f1".
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)(k - KeyCode.Alpha0)).ToString();
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return "num " + (int)(k - KeyCode.Keypad0);
			return k.ToString().ToLowerInvariant();
		}

		// the menu key and esc are ignored while someone is typing in a field or in chat
		static bool Typing()
		{
			var es = UnityEngine.EventSystems.EventSystem.current;
			var sel = es != null ? es.currentSelectedGameObject : null;
			if (sel != null)
			{
				var tmp = sel.GetComponent<TMP_InputField>();
				if (tmp != null && tmp.isFocused) return true;
				var ui = sel.GetComponent<InputField>();
				if (ui != null && ui.isFocused) return true;
			}
			var pm = PauseManager.Instance;
			// open chat counts as typing only when Overlay.InMainMenu() is false.
			return pm != null && pm.chatting && !Overlay.InMainMenu();
		}
	}

    // a raycaster that ranks above every other one
    internal sealed class TopRaycaster : GraphicRaycaster
    {
        public override int sortOrderPriority { get { return int.MaxValue; } }
        public override int renderOrderPriority { get { return int.MaxValue; } }
    }

    // The title drags the window. Only a drag moves it; a double click
    // puts the window back in the middle.
    internal sealed class WindowDrag : MonoBehaviour, IPointerDownHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        public RectTransform Window;
        public Func<Vector2, Vector2> Clamp;
        public Action<Vector2> Moving;
        public Action<Vector2> Moved;
        static bool dragged;
        /// <summary>
        /// Starting at -10 makes the first double click pass the half-second test.
        /// </summary>
        static float lastDrag = -10f;

        public void OnPointerDown(PointerEventData e) => dragged = false;

        public void OnBeginDrag(PointerEventData e) => dragged = true;

        public void OnDrag(PointerEventData e)
        {
            Canvas canvas = Window.GetComponentInParent<Canvas>();
            // e.delta is in screen pixels. Dividing by the scale factor turns it into canvas
            // units: at factor 1.333, a 40-pixel move is 30 units. Without a canvas or with a zero
            // factor, 1 is used.
            float f = canvas != null && canvas.rootCanvas.scaleFactor > 0f
                ? canvas.rootCanvas.scaleFactor : 1f;
            Window.anchoredPosition = Clamp(Window.anchoredPosition + e.delta / f);
            Moving(Window.anchoredPosition);
        }

        // A drag also ends with a click; that one must not reset the window.
        public void OnEndDrag(PointerEventData e)
        {
            lastDrag = Time.unscaledTime;
            Moved(Window.anchoredPosition);
        }

        public void OnPointerClick(PointerEventData e)
        {
            // Only a double click resets the window. A click that ends a drag, or comes within
            // half a second after one, is ignored. Unscaled time keeps the count running even
            // while the time scale is stopped.
            if (e.clickCount < 2 || dragged || Time.unscaledTime - lastDrag < 0.5f) return;
            Window.anchoredPosition = Vector2.zero;
            Moved(Vector2.zero);
        }
    }

    /// <summary>
    /// added to each picture tile with its name. every event goes to the window through Menu.I and
    /// does nothing when there is none.
    /// </summary>
    internal sealed class Hover : MonoBehaviour, IPointerEnterHandler, IPointerMoveHandler, IPointerExitHandler
    {
        public string Text;

        public void OnPointerEnter(PointerEventData e) { if (Menu.I != null) Menu.I.ShowTip(Text, e.position); }
        // and with every move after it, or the tip is left wherever it first opened
        public void OnPointerMove(PointerEventData e) { if (Menu.I != null) Menu.I.MoveTip(e.position); }
        public void OnPointerExit(PointerEventData e) { if (Menu.I != null) Menu.I.HideTip(); }
    }

} // namespace
