/*
 * Blurs what a camera has rendered and shows that blur behind UI panels. Behind builds a masked
 * group holding a RawImage, plus a Follower that runs each LateUpdate. While its panel is active,
 * the Follower calls Want, which records the frame and attaches or enables a Grabber on the chosen
 * camera. The Grabber's OnRenderImage passes the frame through, then Process shrinks it to quarter
 * size and blurs it into the shared Result. Each Follower shows the part of Result that lies under
 * its panel, and the Grabber turns itself off 30 frames after the last Want.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EzCrosshair
{
    internal static class Blur
    {
        /// <summary>
        /// Shared quarter-size blurred screen; null until the first Process, and rebuilt whenever
        /// the screen size changes.
        /// </summary>
        public static RenderTexture Result;

        /// <summary>
        /// The single grabber; EnsureGrabber moves it to whichever camera is chosen.
        /// </summary>
        private static Grabber grabber;
        private static Material mat;
        /// <summary>
        /// Starting at -10 keeps Wanted false at startup: frameCount minus -10 is always above 2.
        /// </summary>
        private static int wantedFrame = -10;
        /// <summary>
        /// Reused buffer for GetAllCameras; TopCamera grows it on demand.
        /// </summary>
        private static Camera[] cams = new Camera[16];

        // Tap offsets for the separable blur and the matching running blend alphas.
        private static readonly float[] TapAt = { 0f, 1.3846f, -1.3846f, 3.2308f, -3.2308f };
        /// <summary>
        /// With these weights the blend alphas come out near 1, 0.582, 0.368, 0.0756 and 0.0703.
        /// </summary>
        private static readonly float[] TapAlpha = MakeAlphas(new[] { 0.227f, 0.3162f, 0.3162f, 0.0703f, 0.0703f });


        /// <summary>
        /// Only the first call in a frame does any work; later calls in the same frame return at
        /// once.
        /// </summary>
        public static void Want()
        {
            if (wantedFrame == Time.frameCount) return;
            wantedFrame = Time.frameCount;
            EnsureGrabber();
        }

        public static bool Usable { get { return Result != null && !Overlay.InMainMenu(); } }
        /// <summary>
        /// Stays true for two frames after the last Want: a Want at frame 100 keeps it true through
        /// frame 102.
        /// </summary>
        public static bool Wanted { get { return Time.frameCount - wantedFrame <= 2; } }

        private static void EnsureGrabber()
        {
            // Prefer the player camera, but only while it is actually active.
            Camera c = null;
            var player = Crosshair.Instance != null ? Crosshair.Instance.player : null;
            if (player != null) c = player.playerCamera;
            if (c == null || !c.isActiveAndEnabled) c = TopCamera();

            // Nothing to grab in the main menu.
            if (Overlay.InMainMenu())
            {
                if (grabber != null) grabber.enabled = false;
                return;
            }
            if (c == null) return;

            // Same camera as before, so the grabber only needs re-enabling.
            if (grabber != null && grabber.gameObject == c.gameObject)
            {
                if (!grabber.enabled) grabber.enabled = true;
                return;
            }
            // On a camera change the old component is destroyed, and any Grabber already on the
            // new camera is reused before a new one is added.
            if (grabber != null) UnityEngine.Object.Destroy(grabber);
            grabber = c.GetComponent<Grabber>();
            if (grabber == null) grabber = c.gameObject.AddComponent<Grabber>();
            grabber.enabled = true;
        }

        // Highest-depth active un-targeted camera: the window the player sees.
        private static Camera TopCamera()
        {
            // Grows the buffer with 8 spare slots so small increases in camera count do not
            // reallocate.
            if (cams.Length < Camera.allCamerasCount) cams = new Camera[Camera.allCamerasCount + 8];
            int n = Camera.GetAllCameras(cams);
            Camera best = null;
            for (int i = 0; i < n; i++)
            {
                Camera c = cams[i];
                if (c == null || !c.isActiveAndEnabled || c.targetTexture != null) continue;
                if (best == null || c.depth > best.depth) best = c;
            }
            // Clears the slots so the buffer holds no camera references between calls.
            Array.Clear(cams, 0, n);
            // Falls back to Camera.main, which may itself be null; EnsureGrabber then does
            // nothing.
            return best != null ? best : Camera.main;
        }

        // Panel must be a live Image inside a RectTransform canvas. Each blurred panel
        // lives under its own stencil group so overlapping siblings cannot spill blur.
        public static void Behind(Image panel)
        {
            if (panel == null) return;

            var groupRt = Ui.Node("blur", panel.transform.parent);
            // Taking the panel's index pushes the panel one place later, so the blur draws just
            // before it.
            groupRt.SetSiblingIndex(panel.transform.GetSiblingIndex());

            var shape = groupRt.gameObject.AddComponent<Image>();
            shape.sprite = panel.sprite;
            shape.type = Image.Type.Sliced; // mod menu panels are nine sliced, match the stencil shape
            shape.color = Color.white;
            shape.raycastTarget = false;
            // The mask clips the picture to the panel's sprite shape, and the shape itself stays
            // invisible.
            var stencil = groupRt.gameObject.AddComponent<Mask>();
            stencil.showMaskGraphic = false;

            var picRt = Ui.Node("picture", groupRt);
            var pic = picRt.gameObject.AddComponent<RawImage>();
            pic.raycastTarget = false;
            Ui.Fill(pic.rectTransform);

            // Follows the layout of the real panel.
            var follower = groupRt.gameObject.AddComponent<Follower>();
            follower.Panel = panel;
            follower.Pic = pic;
        }

        private sealed class Follower : MonoBehaviour
        {
            public Image Panel;
            public RawImage Pic;

            private readonly Vector3[] corners = new Vector3[4];

            private void LateUpdate()
            {
                // With the panel gone, the whole blur group removes itself.
                if (Panel == null) { Destroy(gameObject); return; }

                bool active = Panel.isActiveAndEnabled;
                if (active) Blur.Want();

                // The picture is hidden whenever the panel is inactive or no blur is ready.
                bool show = active && Blur.Usable;
                if (Pic.enabled != show) Pic.enabled = show;
                if (!show) return;

                var me = (RectTransform)transform;
                var theirs = Panel.rectTransform;
                // Each layout value is copied only when it differs, so unchanged values are not
                // rewritten every frame.
                if (me.anchorMin != theirs.anchorMin) me.anchorMin = theirs.anchorMin;
                if (me.anchorMax != theirs.anchorMax) me.anchorMax = theirs.anchorMax;
                if (me.pivot != theirs.pivot) me.pivot = theirs.pivot;
                if (me.anchoredPosition != theirs.anchoredPosition) me.anchoredPosition = theirs.anchoredPosition;
                if (me.sizeDelta != theirs.sizeDelta) me.sizeDelta = theirs.sizeDelta;
                if (me.localScale != theirs.localScale) me.localScale = theirs.localScale;

                if (Pic.texture != Blur.Result) Pic.texture = Blur.Result;

                // Corner 0 is bottom-left and corner 2 is top-right. On a 1000x500 screen, a panel
                // from (100,50) to (500,350) gives uvRect (0.1, 0.1, 0.4, 0.6), the part of the
                // full-screen blur under the panel. The Max(1) guards keep the division away from
                // zero.
                me.GetWorldCorners(corners);
                float sw = Mathf.Max(1f, Screen.width), sh = Mathf.Max(1f, Screen.height);
                var rect = new Rect(corners[0].x / sw, corners[0].y / sh,
                    (corners[2].x - corners[0].x) / sw, (corners[2].y - corners[0].y) / sh);
                if (Pic.uvRect != rect) Pic.uvRect = rect;
            }
        }

        private sealed class Grabber : MonoBehaviour
        {
            // Stops grabbing once nothing wants blur, so the passes cost nothing
            // until the next blurred view.
            private void Update()
            {
                // Want re-enables the grabber through EnsureGrabber.
                if (Time.frameCount - wantedFrame > 30) enabled = false;
            }

            private void OnRenderImage(RenderTexture src, RenderTexture dst)
            {
                // The copy always comes first, so the camera's image reaches the screen whether or
                // not a blur is made.
                Graphics.Blit(src, dst);
                if (!Wanted || src == null || Overlay.InMainMenu()) return;
                Process(src);
            }
        }

        // Downsample to quarter size, then blur with separable passes.
        private static void Process(Texture src)
        {
            // A 1920x1080 source gives 480x270; each side never drops below 8.
            int w = Mathf.Max(8, src.width / 4), h = Mathf.Max(8, src.height / 4);
            if (Result == null || Result.width != w || Result.height != h)
            {
                if (Result != null)
                {
                    Result.Release();
                    UnityEngine.Object.Destroy(Result);
                }
                Result = new RenderTexture(w, h, 0, RenderTextureFormat.ARGB32);
                Result.filterMode = FilterMode.Bilinear;
                Result.wrapMode = TextureWrapMode.Clamp;
                Result.name = "ezCrosshair_Blur";
                // Keeps the texture alive across scene loads.
                UnityEngine.Object.DontDestroyOnLoad(Result);
            }

            // Halving twice with bilinear filtering averages more source pixels into each Result
            // pixel than a single jump to quarter size would.
            var tmp = RenderTexture.GetTemporary(
                Mathf.Max(8, src.width / 2), Mathf.Max(8, src.height / 2), 0, RenderTextureFormat.ARGB32);
            var bounce = RenderTexture.GetTemporary(w, h, 0, RenderTextureFormat.ARGB32);

            // The source's filter mode is switched only for the downsample and restored straight
            // after.
            var oldFilter = src.filterMode;
            tmp.filterMode = bounce.filterMode = src.filterMode = FilterMode.Bilinear;
            bounce.wrapMode = TextureWrapMode.Clamp;

            Graphics.Blit(src, tmp); // box downsample
            Graphics.Blit(tmp, Result);
            src.filterMode = oldFilter;

            // Horizontal then vertical, done twice; the last pass writes into Result.
            Pass(Result, bounce, true);
            Pass(bounce, Result, false);
            Pass(Result, bounce, true);
            Pass(bounce, Result, false);

            RenderTexture.ReleaseTemporary(tmp);
            RenderTexture.ReleaseTemporary(bounce);
        }

        /// <summary>
        /// Builds the material on first use. If the shader is missing it returns false, and each
        /// later Pass tries again.
        /// </summary>
        private static bool Ready()
        {
            if (mat != null) return true;
            var sh = Shader.Find("UI/Default");
            if (sh == null) return false;
            mat = new Material(sh);
            mat.hideFlags = HideFlags.HideAndDontSave;
            if (mat.HasProperty("_ColorMask"))
                mat.SetFloat("_ColorMask", 14f); // write RGB only; keep alpha
            return true;
        }

        /// <summary>
        /// The plain copy acts as the centre tap at full weight. Each further tap draws the source
        /// over the whole target, shifted along one axis and blended with its running alpha.
        /// </summary>
        private static void Pass(RenderTexture src, RenderTexture dst, bool across)
        {
            Graphics.Blit(src, dst);
            if (!Ready()) return; // no shader: keep the plain copy

            // The previous target is saved and restored at the end so the caller's rendering is
            // left as it was.
            var prev = RenderTexture.active;
            RenderTexture.active = dst;
            mat.mainTexture = src;
            GL.PushMatrix();
            GL.LoadOrtho();
            mat.SetPass(0);

            // One texel in UV units; at width 480 the 1.3846 tap moves about 0.00288.
            float tx = 1f / src.width, ty = 1f / src.height;
            GL.Begin(GL.QUADS);
            // Tap 0 is the Blit above.
            for (int t = 1; t < TapAt.Length; t++)
            {
                float ox = across ? TapAt[t] * tx : 0f;
                float oy = across ? 0f : TapAt[t] * ty;
                GL.Color(new Color(1f, 1f, 1f, TapAlpha[t]));
                // A quad covering the whole target in the 0..1 ortho space. Shifted coordinates
                // that run past the edges are clamped, because both textures use Clamp wrapping.
                GL.TexCoord2(ox, oy); GL.Vertex3(0f, 0f, 0f);
                GL.TexCoord2(ox, 1f + oy); GL.Vertex3(0f, 1f, 0f);
                GL.TexCoord2(1f + ox, 1f + oy); GL.Vertex3(1f, 1f, 0f);
                GL.TexCoord2(1f + ox, oy); GL.Vertex3(1f, 0f, 0f);
            }
            GL.End();

            GL.PopMatrix();
            RenderTexture.active = prev;
        }

        /// <summary>
        /// Turns weights into alphas for a running blend. Layering item i with alpha weight_i
        /// divided by the sum of weights so far leaves each earlier item's share proportional to
        /// its weight.
        /// </summary>
        private static float[] MakeAlphas(float[] weights)
        {
            var alpha = new float[weights.Length];
            float left = 0f;
            for (int i = 0; i < weights.Length; i++)
            {
                left += weights[i];
                // Running sums are 0.227, 0.5432, 0.8594, 0.9297 and 1.0, so the second alpha is
                // 0.3162 / 0.5432, about 0.582. Because the weights sum to 1.0, the last alpha
                // equals its weight.
                alpha[i] = weights[i] / left; // running blend gives the weighted average
            }
            return alpha;
        }
    }
}
