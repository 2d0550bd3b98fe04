/*
 * Shared UI toolkit for the plugin's menu: a green-on-dark palette, a font chosen from those the
 * game has loaded, procedurally drawn rounded sprites, and factories that build uGUI panels,
 * sliders, buttons, TextMeshPro labels, canvases and an event system. Prepare should run first.
 * Until it does, the sprites are null, so panels get no rounded sprite, and Label keeps
 * TextMeshPro's default font. Generated textures, sprites, materials, canvases and the event
 * system are marked DontDestroyOnLoad so they survive scene changes. Sprites and materials are
 * held in static fields so each is built once.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EzCrosshair
{
    internal static class Ui
    {
        public static readonly Color Txt = new Color32(181, 247, 183, 255);
        public static readonly Color BackgroundColor = new Color32(21, 22, 16, 255);
        public static readonly Color GlassColor = new Color32(12, 13, 9, 255);
        /// <summary>
        /// Static initialisers run in textual order, so this relies on BackgroundColor and Txt
        /// being declared above it. If it moved higher, Mix would blend two default colours.
        /// </summary>
        public static readonly Color DimColor = Mix(0.66f);
        public const float GlassAlpha = 0.66f;

        public static TMP_FontAsset Font;
        /// <summary>
        /// Default used when no font is found; FindFont rewrites it to request only the styles the
        /// chosen font lacks.
        /// </summary>
        public static FontStyles Style = FontStyles.Bold | FontStyles.Italic;

        public static Sprite Round, RoundSmall, RoundRing, RoundSmallRing;

        /// <summary>
        /// Per-corner multipliers of the radius, indexed top-left, top-right, bottom-right,
        /// bottom-left as RoundSprite reads them, so each corner is a slightly different ellipse.
        /// For r = 10 the top-left corner is 11.4 wide and 9.3 tall.
        /// </summary>
        static readonly float[] CornerW = { 1.14f, 0.86f, 1.21f, 0.93f };
        static readonly float[] CornerH = { 0.93f, 1.14f, 0.86f, 1.07f };

        /// <summary>
        /// k = 0 gives BackgroundColor and k = 1 gives Txt; values between blend the two linearly.
        /// </summary>
        public static Color Mix(float k) { return Color.Lerp(BackgroundColor, Txt, k); }
        public static Color WithAlpha(Color c, float a) { c.a = a; return c; }
        public static Color Tint(float k) { return WithAlpha(Txt, k); }

        /// <summary>Sets the text fields' colours from the palette; the menu calls it as it opens.</summary>
        public static void LoadColors()
        {
            FieldStyle.Fill = Tint(0.06f);
            FieldStyle.EdgeIdle = Tint(0.2f);
            FieldStyle.EdgeTyping = Tint(0.5f);
        }

        /// <summary>
        /// Each sprite is built only while its field is null, so repeated calls cost only the
        /// FindFont check. The radii are 10 and 5 pixels; the ring versions are outlines 1.5 and
        /// 1.25 pixels wide.
        /// </summary>
        public static void Prepare()
        {
            if (Round == null) Round = RoundSprite(10, 0f);
            if (RoundSmall == null) RoundSmall = RoundSprite(5, 0f);
            if (RoundRing == null) RoundRing = RoundSprite(10, 1.5f);
            if (RoundSmallRing == null) RoundSmallRing = RoundSprite(5, 1.25f);
            FindFont();
        }

        static void FindFont()
        {
            if (Font != null) return;
            TMP_FontAsset[] all;
            // If the search throws, the list is empty and the TextMeshPro default font is used.
            try { all = Resources.FindObjectsOfTypeAll<TMP_FontAsset>(); }
            catch { all = new TMP_FontAsset[0]; }
            int best = 0;
            foreach (TMP_FontAsset f in all)
            {
                if (f == null) continue;
                string n = f.name.ToLowerInvariant();
                int score = 0;
                // A name containing gothic or century scores 2, gothicbi scores 5, and bold plus
                // italic raises a matching name to 4, either one to 3. Because only higher scores
                // replace the pick, the first font found wins a tie. For example,
                // CenturyGothic-Bold scores 3 and would lose to a later GothicBI.
                if (n.Contains("gothic") || n.Contains("century")) score = 2;
                if (n.Contains("gothicbi")) score = 5;
                else if (score > 0 && n.Contains("bold") && n.Contains("italic")) score = 4;
                else if (score > 0 && (n.Contains("bold") || n.Contains("italic"))) score = 3;
                if (score <= best) continue;
                best = score;
                Font = f;
            }
            // Faux italic and bold are requested only when the chosen font's name lacks them, and
            // gothicbi counts as both. A font named Century Gothic Bold ends up with Style set to
            // Italic alone.
            if (Font != null)
            {
                string n = Font.name.ToLowerInvariant();
                Style = 0;
                if (!n.Contains("italic") && !n.Contains("gothicbi")) Style |= FontStyles.Italic;
                if (!n.Contains("bold") && !n.Contains("gothicbi")) Style |= FontStyles.Bold;
            }
            // With no match, the default font is used and Style keeps its Bold and Italic default.
            if (Font == null) Font = TMP_Settings.defaultFontAsset;
        }

        /// <summary>
        /// Draws a white, anti-aliased rounded rectangle as a 9-slice sprite, or with ring &gt; 0
        /// just its outline. For r = 10: left = ceil(max(11.4, 9.3)) = 12, right = ceil(12.1) = 13,
        /// top = ceil(11.4) = 12, bottom = ceil(10.7) = 11, so the texture is 29 by 27.
        /// </summary>
        static Sprite RoundSprite(int r, float ring = 0f)
        {
            float ax = r * CornerW[0], bx = r * CornerW[1], cx = r * CornerW[2], dx = r * CornerW[3];
            float ay = r * CornerH[0], by = r * CornerH[1], cy = r * CornerH[2], dy = r * CornerH[3];
            int left = Mathf.CeilToInt(Mathf.Max(ax, dx));
            int right = Mathf.CeilToInt(Mathf.Max(bx, cx));
            int top = Mathf.CeilToInt(Mathf.Max(by, ay));
            int bottom = Mathf.CeilToInt(Mathf.Max(dy, cy));
            // The extra 4 pixels leave a straight middle strip that slicing can stretch between
            // the corners.
            int w = left + right + 4, h = top + bottom + 4;
            var tex = new Texture2D(w, h, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
            var px = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Samples at pixel centres. d is the distance inside the edge in pixels, taken
                    // from the corner ellipse inside a corner region and from the nearest side
                    // elsewhere.
                    float X = x + 0.5f, Y = y + 0.5f, d;
                    if (X < ax && Y > h - ay) d = InEllipse(X - ax, Y - (h - ay), ax, ay);
                    else if (X > w - bx && Y > h - by) d = InEllipse(X - (w - bx), Y - (h - by), bx, by);
                    else if (X > w - cx && Y < cy) d = InEllipse(X - (w - cx), Y - cy, cx, cy);
                    else if (X < dx && Y < dy) d = InEllipse(X - dx, Y - dy, dx, dy);
                    else d = Mathf.Min(Mathf.Min(X, w - X), Mathf.Min(Y, h - Y));
                    // A one-pixel soft edge: d = 0 gives half alpha, d = 0.5 or more gives full
                    // alpha.
                    float c = Mathf.Clamp01(d + 0.5f);
                    // Fades out pixels deeper than ring from the edge. With ring 1.5, d = 0.5
                    // stays opaque, d = 1.5 is half opaque and d = 2 is transparent.
                    if (ring > 0f) c *= Mathf.Clamp01(ring - d + 0.5f);
                    px[y * w + x] = new Color32(255, 255, 255, (byte)(c * 255f));
                }
            }
            tex.SetPixels32(px);
            tex.Apply();
            UnityEngine.Object.DontDestroyOnLoad(tex);
            // The border equals the corner extents, so a sliced Image stretches only the middle
            // and keeps the corners at their pixel shape.
            var s = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(.5f, .5f), 100f, 0, SpriteMeshType.FullRect, new Vector4(left, bottom, right, top));
            UnityEngine.Object.DontDestroyOnLoad(s);
            return s;
        }

        /// <summary>
        /// Approximate signed distance to an ellipse edge: the normalised radius n is 1 on the
        /// edge, and (1 - n) divided by n's gradient length converts it to pixels. For a circle of
        /// radius 10 at offset 5: n = 0.5, rate = 0.1, distance 5. At the centre, where the
        /// gradient is undefined, it returns the smaller radius.
        /// </summary>
        static float InEllipse(float dx, float dy, float rx, float ry)
        {
            float x = dx / rx, y = dy / ry;
            float n = Mathf.Sqrt(x * x + y * y);
            if (n < 1e-4f) return Mathf.Min(rx, ry);
            float rate = Mathf.Sqrt(x * x / (rx * rx) + y * y / (ry * ry)) / n;
            return (1f - n) / rate;
        }

        public static RectTransform Node(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps local values, so the new node is laid out relative to its parent
            // rather than keeping a world position.
            go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        /// <summary>
        /// Anchors and pivot at the parent's top-left, with y measured downward. x = 20, y = 30
        /// gives anchoredPosition (20, -30).
        /// </summary>
        public static RectTransform PositionAt(RectTransform rt, float x, float y, float w, float h)
        {
            rt.anchorMin = rt.anchorMax = new Vector2(0f, 1f);
            rt.pivot = new Vector2(0f, 1f);
            rt.anchoredPosition = new Vector2(x, -y);
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }

        public static RectTransform Fill(RectTransform rt)
        {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = rt.offsetMax = Vector2.zero;
            return rt;
        }

        public static Image Panel(Transform parent, Color c, Sprite s = null)
        {
            var img = Node("panel", parent).gameObject.AddComponent<Image>();
            img.color = c;
            // Decorative panels ignore pointer rays so they never block clicks; Btn and MakeSlider
            // turn raycasting back on where they need input.
            img.raycastTarget = false;
            if (s != null) { img.sprite = s; img.type = Image.Type.Sliced; }
            return img;
        }

        /// <summary>The see-through glass window the menu opens on.</summary>
        public static Image Window(Transform parent) { return Window(parent, GlassAlpha, GlassColor); }

        /// <summary>
        /// Uses the large outline ring. The blur behind is added only when the window is
        /// see-through.
        /// </summary>
        public static Image Window(Transform parent, float alpha, Color color)
        {
            Image panel = Panel(parent, WithAlpha(color, alpha), Round);
            Edge(panel, Tint(0.2f), false);
            if (alpha < 1f) Blur.Behind(panel);
            return panel;
        }

        public static Slider MakeSlider(Transform parent, float min, float max, float val, UnityAction<float> onChange)
        {
            RectTransform area = Node("slider", parent);
            // A fully transparent Image still receives raycasts, so clicks anywhere on the slider
            // strip reach it.
            area.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
            RectTransform track = Panel(area, Tint(0.2f), RoundSmall).rectTransform;
            track.anchorMin = new Vector2(0f, 0.5f);
            track.anchorMax = new Vector2(1f, 0.5f);
            track.sizeDelta = new Vector2(0f, 8f);
            RectTransform fillArea = Node("fill area", area);
            fillArea.anchorMin = new Vector2(0f, 0.5f);
            fillArea.anchorMax = new Vector2(1f, 0.5f);
            fillArea.sizeDelta = new Vector2(0f, 8f);
            Image fill = Panel(fillArea, WithAlpha(Txt, 0.55f), RoundSmall);
            // Zero size lets the Slider drive the fill purely through its anchors.
            fill.rectTransform.sizeDelta = Vector2.zero;
            RectTransform handleArea = Node("handle area", area);
            Fill(handleArea);
            // Insets of 9, half the 18-pixel handle, keep the handle inside the track at both
            // ends.
            handleArea.offsetMin = new Vector2(9f, 0f);
            handleArea.offsetMax = new Vector2(-9f, 0f);
            Image handle = Panel(handleArea, Txt, Round);
            handle.raycastTarget = true;
            var slider = area.gameObject.AddComponent<Slider>();
            slider.fillRect = fill.rectTransform;
            slider.handleRect = handle.rectTransform;
            slider.targetGraphic = handle;
            slider.direction = Slider.Direction.LeftToRight;
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = val;
            // With navigation off, keyboard and gamepad input never moves selection onto the
            // slider.
            slider.navigation = new Navigation { mode = Navigation.Mode.None };
            ColorBlock colors = slider.colors;
            colors.normalColor = new Color(1f, 1f, 1f, 0.85f);
            colors.highlightedColor = Color.white;
            colors.pressedColor = Color.white;
            // Matching normal means a clicked slider does not stay tinted as selected.
            colors.selectedColor = colors.normalColor;
            slider.colors = colors;
            // A zero-duration fade applies the normal tint at once, so the handle does not start
            // at full brightness before its first transition.
            handle.CrossFadeColor(colors.normalColor, 0f, true, true);
            RectTransform handleRt = handle.rectTransform;
            // The Slider sets the handle's x anchors; this centres it vertically at a fixed 18 by
            // 18 size.
            handleRt.anchorMin = new Vector2(handleRt.anchorMin.x, 0.5f);
            handleRt.anchorMax = new Vector2(handleRt.anchorMax.x, 0.5f);
            handleRt.sizeDelta = new Vector2(18f, 18f);
            if (onChange != null) slider.onValueChanged.AddListener(onChange);
            return slider;
        }

        public static Image Edge(Image host, Color c, bool small = true)
        {
            // The ring is a child stretched over the host, so it is drawn on top of the host's
            // fill.
            Image ring = Panel(host.transform, c, small ? RoundSmallRing : RoundRing);
            Fill(ring.rectTransform);
            return ring;
        }

        public static Image Accent(Transform parent)
        {
            Image accent = Panel(parent, Tint(0.15f), RoundSmall);
            Edge(accent, Tint(0.5f));
            return accent;
        }

        /// <summary>
        /// One cleaned material per font. A stored null does not stop a later retry, because the
        /// lookup also checks the value.
        /// </summary>
        static readonly Dictionary<TMP_FontAsset, Material> CleanMats = new Dictionary<TMP_FontAsset, Material>();

        static Material CleanMaterial(TMP_FontAsset font)
        {
            if (font == null || font.material == null) return null;
            Material m;
            if (CleanMats.TryGetValue(font, out m) && m != null) return m;
            m = null;
            try
            {
                // A copy, so the font's own material used by other text is left unchanged.
                m = new Material(font.material);
                m.name = font.material.name + " (crosshairs clean)";
                m.DisableKeyword("OUTLINE_ON");
                m.DisableKeyword("UNDERLAY_ON");
                m.DisableKeyword("UNDERLAY_INNER");
                m.DisableKeyword("GLOW_ON");
                foreach (string p in new[] { "_OutlineWidth", "_OutlineSoftness", "_FaceDilate",
                         "_UnderlayOffsetX", "_UnderlayOffsetY", "_UnderlayDilate", "_UnderlaySoftness",
                         "_GlowPower", "_GlowOuter", "_GlowInner", "_GlowOffset" })
                    if (m.HasProperty(p)) m.SetFloat(p, 0f);
                if (m.HasProperty("_Sharpness")) m.SetFloat("_Sharpness", 0.35f);
                // Property IDs are initialised before UpdateShaderRatios reads them, so the ratios
                // are recomputed after the effects are zeroed.
                TMPro.ShaderUtilities.GetShaderPropertyIDs();
                TMPro.ShaderUtilities.UpdateShaderRatios(m);
                UnityEngine.Object.DontDestroyOnLoad(m);
            }
            catch { m = null; }
            CleanMats[font] = m;
            return m;
        }

        public static TextMeshProUGUI Label(Transform parent, string text, float size, Color c, TextAlignmentOptions align = TextAlignmentOptions.MidlineLeft)
        {
            var tmp = Node("text", parent).gameObject.AddComponent<TextMeshProUGUI>();
            if (Font != null) tmp.font = Font;
            // Reads tmp.font after the swap, so when Font is null the component's default font
            // gets the cleaned material.
            Material mat = CleanMaterial(tmp.font);
            if (mat != null) tmp.fontSharedMaterial = mat;
            tmp.extraPadding = false;
            // Text at 18 or smaller gets wider spacing.
            if (size <= 18f) tmp.characterSpacing = 5f;
            tmp.fontStyle = Style;
            tmp.text = text;
            tmp.fontSize = size;
            tmp.color = c;
            tmp.alignment = align;
            tmp.enableWordWrapping = true;
            tmp.overflowMode = TextOverflowModes.Ellipsis;
            tmp.raycastTarget = false;
            return tmp;
        }

        public static Button Btn(Transform parent, string text, float size, UnityAction onClick, bool filled = false)
        {
            // ColorBlock tints multiply the image colour. On an unfilled button, normal alpha 0
            // hides the background until it is hovered or pressed.
            Image img = Panel(parent, filled ? Txt : Tint(0.14f), RoundSmall);
            img.raycastTarget = true;
            var b = img.gameObject.AddComponent<Button>();
            ColorBlock colors = b.colors;
            if (filled)
            {
                colors.normalColor = new Color(1f, 1f, 1f, 0.85f);
                colors.highlightedColor = Color.white;
                colors.pressedColor = new Color(1f, 1f, 1f, 0.65f);
            }
            else
            {
                colors.normalColor = new Color(1f, 1f, 1f, 0f);
                colors.highlightedColor = Color.white;
                colors.pressedColor = new Color(1f, 1f, 1f, 0.6f);
            }
            colors.selectedColor = colors.normalColor;
            colors.fadeDuration = 0.06f;
            b.navigation = new Navigation { mode = Navigation.Mode.None };
            b.targetGraphic = img;
            b.colors = colors;
            img.CrossFadeColor(colors.normalColor, 0f, true, true);
            if (onClick != null) b.onClick.AddListener(onClick);
            if (text != null)
            {
                TextMeshProUGUI label = Label(img.transform, text, size, filled ? BackgroundColor : Txt,
                    filled ? TextAlignmentOptions.Center : TextAlignmentOptions.MidlineLeft);
                // Resets the extra spacing Label adds to small text.
                label.characterSpacing = 0f;
                Fill(label.rectTransform);
                // Left-aligned labels get 16 pixels of side padding; centred ones get none.
                label.margin = filled ? Vector4.zero : new Vector4(16f, 0f, 16f, 0f);
            }
            return b;
        }

        /// <summary>
        /// Re-centres a button's label and removes the side padding Btn gave it.
        /// </summary>
        public static void Center(Button b)
        {
            TextMeshProUGUI label = b.GetComponentInChildren<TextMeshProUGUI>();
            if (label == null) return;
            label.alignment = TextAlignmentOptions.Center;
            label.margin = Vector4.zero;
        }

        public static Canvas MakeCanvas(string name, int order)
        {
            var go = new GameObject(name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            var canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = order;
            canvas.pixelPerfect = true;
            // Matching on height scales the UI by screen height over 1080, so a 1440-pixel-tall
            // screen draws it about 1.33 times larger.
            var scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            scaler.matchWidthOrHeight = 1f;
            go.AddComponent<TopRaycaster>();
            return canvas;
        }

        public static void EnsureEventSystem()
        {
            // uGUI needs an EventSystem to deliver clicks, so one is created only when the scene
            // has none.
            if (UnityEngine.EventSystems.EventSystem.current != null ||
                UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>() != null) return;
            var go = new GameObject("ezCrosshair EventSystem");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<UnityEngine.EventSystems.EventSystem>();
            go.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        }
    }
}
