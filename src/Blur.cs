/*
 * Builds a blurred copy of the screen for menu backdrops and paints the menu over the game.
 * DrawMenu hands a canvas to the Glass component on a hidden camera object. At each frame's end
 * its coroutine captures the screen, shrinks and blurs it into the shared Result through Process
 * and Pass, then renders the menu layer with the disabled camera into its own texture and blends
 * that over the screen. Behind puts a masked RawImage under a panel. Its Follower copies the
 * panel's rect in each LateUpdate and picks the matching part of Result through uvRect.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace EzCrosshair
{
    // Menu backdrop: a copy of the screen, blurred at a quarter resolution.
    internal static class Blur
    {
        public const int MenuLayer = 31; // layer of the menu and its camera
        public static RenderTexture Result; // the blurred picture

        private static Glass glass;
        private static Material mat;   // weighted taps
        private static Material over;  // even copy of the menu picture onto the screen
        private static Material alphaOnly; // even copy into an output that reads alpha only
        /// <summary>
        /// Tap offsets in texels for one pass: the centre, then pairs mirrored on both sides so the
        /// blur does not shift the picture.
        /// </summary>
        private static readonly float[] TapAt = { 0f, 1.3846f, -1.3846f, 3.2308f, -3.2308f };
        /// <summary>
        /// These are alphas, not weights, because each tap is alpha-blended over what the earlier
        /// taps left.
        /// </summary>
        private static readonly float[] TapAlpha = MakeAlphas(new[] { 0.227f, 0.3162f, 0.3162f, 0.0703f, 0.0703f });

        /// <summary>
        /// Turns weights into blend alphas: each tap gets its weight over the running sum up to it,
        /// so blending it over the earlier taps leaves their weighted average. With these weights:
        /// 0.227/0.227 = 1, 0.3162/0.5432 ≈ 0.582, 0.3162/0.8594 ≈ 0.368, 0.0703/0.9297 ≈ 0.076,
        /// 0.0703/1.0 ≈ 0.070.
        /// </summary>
        private static float[] MakeAlphas(float[] weights)
        {
            var a = new float[weights.Length];
            float sum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                sum += weights[i];
                a[i] = weights[i] / sum;
            }
            return a;
        }

        // A camera that paints the menu into its own picture: placed far away,
        // so nothing in the game is in its view.
        public static Camera MenuCamera()
        {
            // Built once; later calls return the same camera. It stays disabled, so it renders
            // only when Glass calls Render.
            if (glass == null)
            {
                var go = new GameObject("ezCrosshair MenuCamera");
                UnityEngine.Object.DontDestroyOnLoad(go);
                go.transform.position = new Vector3(0f, -6100f, 0f);
                var cam = go.AddComponent<Camera>();
                cam.enabled = false;
                // Clears to transparent black, so the menu picture is see-through wherever the
                // menu draws nothing.
                cam.clearFlags = CameraClearFlags.Color;
                cam.backgroundColor = new Color(0, 0, 0, 0);
                cam.cullingMask = 1 << MenuLayer;
                cam.orthographic = true;
                cam.nearClipPlane = 0.01f;
                cam.farClipPlane = 20f;
                cam.useOcclusionCulling = false;
                cam.allowHDR = false;
                cam.allowMSAA = false;
                glass = go.AddComponent<Glass>();
                glass.Cam = cam;
            }
            return glass.Cam;
        }

        /// <summary>
        /// Passing null turns Glass off, and its loop ends at its next check. A canvas starts the
        /// loop unless it is already running.
        /// </summary>
        public static void DrawMenu(Canvas c)
        {
            MenuCamera();          // make sure the camera exists first
            glass.Menu = c;
            glass.enabled = c != null;
            if (c != null)
            {
                // The menu camera draws the canvas, so the screen copy is taken without the menu.
                c.renderMode = RenderMode.ScreenSpaceCamera;
                c.worldCamera = glass.Cam;
                c.planeDistance = 10f; // inside the camera's far plane
                glass.Run();       // start the work now, not next frame
            }
        }

        /// <summary>
        /// Builds the tap material on first use. Returns false while UI/Default cannot be found,
        /// and then Pass leaves only its plain copy.
        /// </summary>
        private static bool Ready()
        {
            if (mat != null)
            {
                return true;
            }
            var shader = Shader.Find("UI/Default");
            if (shader == null)
            {
                return false;
            }
            mat = new Material(shader) { hideFlags = HideFlags.HideAndDontSave };
            if (mat.HasProperty("_ColorMask"))
            {
                mat.SetFloat("_ColorMask", 14f); // rgb only, leave alpha
            }
            return true;
        }

        // One pass: five taps, one across or one up and down.
        private static void Pass(RenderTexture src, RenderTexture dst, bool across)
        {
            // Tap 0 has alpha 1, so it is a plain copy; this Blit stands for it.
            Graphics.Blit(src, dst);
            if (!Ready())
            {
                return;
            }
            var prev = RenderTexture.active;
            // GL draws into the active texture, and the old one is put back at the end.
            RenderTexture.active = dst;
            mat.mainTexture = src;
            GL.PushMatrix();
            GL.LoadOrtho();
            mat.SetPass(0);
            // One texel in UV terms: at a 480-pixel-wide source dx ≈ 0.00208, so tap 1.3846 shifts
            // the UVs by about 0.00288.
            float dx = 1f / src.width;
            float dy = 1f / src.height;
            GL.Begin(GL.QUADS);
            for (int i = 1; i < TapAt.Length; i++) // tap 0 is the copy already there
            {
                float x = across ? TapAt[i] * dx : 0f;
                float y = across ? 0f : TapAt[i] * dy;
                // The vertex alpha sets how much of this shifted copy blends over what dst already
                // holds. White RGB lets the texture's colours through unchanged.
                GL.Color(new Color(1, 1, 1, TapAlpha[i]));
                // A quad covering the whole target, since LoadOrtho maps 0..1 onto it, with UVs
                // offset by the tap. Samples past the edge read the clamped border.
                GL.TexCoord2(x, y); GL.Vertex3(0, 0, 0);
                GL.TexCoord2(x, 1 + y); GL.Vertex3(0, 1, 0);
                GL.TexCoord2(1 + x, 1 + y); GL.Vertex3(1, 1, 0);
                GL.TexCoord2(1 + x, y); GL.Vertex3(1, 0, 0);
            }
            GL.End();
            GL.PopMatrix();
            RenderTexture.active = prev;
        }

        // Copies the picture into a small texture, then blurs it in place on
        // that texture. Any size works.
        private static void Process(Texture src, bool flip)
        {
            // A quarter of the source on each side, never under 8. A 1920x1080 screen gives Result
            // 480x270, half 960x540, eighth 240x135 and sixteenth 120x67.
            int w = Mathf.Max(8, src.width / 4);
            int h = Mathf.Max(8, src.height / 4);
            // Result is kept between calls and across scene loads, and rebuilt only when the size
            // changes.
            if (Result == null || Result.width != w || Result.height != h)
            {
                if (Result != null)
                {
                    Result.Release();
                    UnityEngine.Object.Destroy(Result);
                }
                Result = new RenderTexture(w, h, 0, RenderTextureFormat.ARGB32)
                {
                    filterMode = FilterMode.Bilinear,
                    wrapMode = TextureWrapMode.Clamp,
                    name = "ezCrosshair_Blur"
                };
                UnityEngine.Object.DontDestroyOnLoad(Result);
            }

            // Pooled temporaries; all four are released at the end of each call.
            var half = RenderTexture.GetTemporary(Mathf.Max(8, src.width / 2), Mathf.Max(8, src.height / 2), 0, RenderTextureFormat.ARGB32);
            var tmp = RenderTexture.GetTemporary(w, h, 0, RenderTextureFormat.ARGB32);
            var eighth = RenderTexture.GetTemporary(Mathf.Max(8, w / 2), Mathf.Max(8, h / 2), 0, RenderTextureFormat.ARGB32);
            var sixteenth = RenderTexture.GetTemporary(Mathf.Max(8, w / 4), Mathf.Max(8, h / 4), 0, RenderTextureFormat.ARGB32);
            // The source is switched to bilinear for the downsampling, and its own filter is
            // restored once the chain is done.
            var filter = src.filterMode;
            src.filterMode = eighth.filterMode = sixteenth.filterMode = FilterMode.Bilinear;
            tmp.filterMode = eighth.filterMode = half.filterMode = FilterMode.Bilinear;
            tmp.wrapMode = TextureWrapMode.Clamp;

            if (flip)
            {
                // Scale (1,-1) with offset (0,1) maps v to 1-v, turning the picture upside down on
                // the way in.
                Graphics.Blit(src, half, new Vector2(1f, -1f), new Vector2(0f, 1f));
            }
            else
            {
                Graphics.Blit(src, half);
            }

            // Each bilinear step of this halving chain averages neighbours, so the picture is
            // already spread before the taps run.
            Graphics.Blit(half, Result);      // down to the target size
            Graphics.Blit(Result, eighth);    // half of that
            Graphics.Blit(eighth, sixteenth); // and half again
            Graphics.Blit(sixteenth, eighth); // back up
            Graphics.Blit(eighth, Result);    // back up to the target size
            src.filterMode = filter;          // put the source's filter back

            // Five across-then-down pairs. tmp holds each across pass, and each pair ends back in
            // Result.
            for (int i = 0; i < 5; i++)
            {
                Pass(Result, tmp, true);
                Pass(tmp, Result, false);
            }

            RenderTexture.ReleaseTemporary(half);
            RenderTexture.ReleaseTemporary(tmp);
            RenderTexture.ReleaseTemporary(eighth);
            RenderTexture.ReleaseTemporary(sixteenth);
        }

        // Even paint of the menu picture onto the screen.
        private static Material Over()
        {
            // Built once. UI/Default blends by source alpha, so the menu covers the screen only
            // where its picture is opaque.
            if (over == null)
            {
                over = new Material(Shader.Find("UI/Default")) { hideFlags = HideFlags.HideAndDontSave };
            }
            return over;
        }

        // Even paint that writes alpha only.
        public static Material AlphaOnly()
        {
            // Built lazily like Over. Its colour mask lets a Blit change only the target's alpha
            // and keep its colours.
            if (alphaOnly == null)
            {
                alphaOnly = new Material(Shader.Find("UI/Default")) { hideFlags = HideFlags.HideAndDontSave };
                if (alphaOnly.HasProperty("_ColorMask"))
                {
                    alphaOnly.SetFloat("_ColorMask", 1f); // alpha only
                }
            }
            return alphaOnly;
        }

        // One panel's backdrop: clones the panel's background below the content
        // and masks it inside, so the game restyles it exactly like the panel.
        public static void Behind(Image panel)
        {
            // A null panel gets no backdrop.
            if (panel == null)
            {
                return;
            }
            var backdrop = Ui.Node("blur", panel.transform.parent);
            // Taking the panel's index moves the panel one place later, so the backdrop draws
            // first and the panel lies on top.
            backdrop.SetSiblingIndex(panel.transform.GetSiblingIndex());

            var shape = backdrop.gameObject.AddComponent<Image>();
            // The mask uses the panel's own sliced sprite, so the picture is cut to the panel's
            // outline, corners included.
            shape.sprite = panel.sprite;
            shape.type = Image.Type.Sliced;
            shape.color = Color.white;
            shape.raycastTarget = false;
            var mask = backdrop.gameObject.AddComponent<Mask>();
            // The mask graphic only clips and is not drawn itself.
            mask.showMaskGraphic = false;

            var pic = Ui.Node("picture", backdrop).gameObject.AddComponent<RawImage>();
            pic.raycastTarget = false;
            Ui.Fill(pic.rectTransform);

            // The backdrop starts with no size of its own. Follower sizes it and feeds it Result
            // every frame.
            var follow = backdrop.gameObject.AddComponent<Follower>();
            follow.Panel = panel;
            follow.Pic = pic;
        }

        // Keeps a panel's backdrop on the panel and shows the picture through it.
        private sealed class Follower : MonoBehaviour
        {
            public Image Panel;
            public RawImage Pic;
            private readonly Vector3[] corners = new Vector3[4];

            private void LateUpdate()
            {
                // Once the panel is destroyed, the backdrop removes itself.
                if (Panel == null)
                {
                    UnityEngine.Object.Destroy(gameObject);
                    return;
                }

                // The picture shows only while the panel is showing and a blurred picture exists.
                bool on = Panel.isActiveAndEnabled && Result != null;
                if (Pic.enabled != on)
                {
                    Pic.enabled = on;
                }
                if (!on)
                {
                    return;
                }

                var mine = (RectTransform)transform;
                var theirs = Panel.rectTransform;
                // Copy the size every frame: the game sets it when it
                // restyles a panel, and the mask cuts on this object's rect.
                if (mine.anchorMin != theirs.anchorMin) mine.anchorMin = theirs.anchorMin;
                if (mine.anchorMax != theirs.anchorMax) mine.anchorMax = theirs.anchorMax;
                if (mine.pivot != theirs.pivot) mine.pivot = theirs.pivot;
                if (mine.anchoredPosition != theirs.anchoredPosition) mine.anchoredPosition = theirs.anchoredPosition;
                if (mine.sizeDelta != theirs.sizeDelta) mine.sizeDelta = theirs.sizeDelta;

                // Result is replaced when the screen size changes, so the texture is checked every
                // frame.
                if (Pic.texture != Result)
                {
                    Pic.texture = Result;
                }

                // Where the panel is on screen, in the picture's terms.
                mine.GetWorldCorners(corners);
                // Points go through the menu camera, which renders this canvas. Corners 0 and 2
                // are bottom-left and top-right.
                var cam = glass != null ? glass.Cam : null;
                var sw = RectTransformUtility.WorldToScreenPoint(cam, corners[0]);
                var ne = RectTransformUtility.WorldToScreenPoint(cam, corners[2]);
                float w = Mathf.Max(1f, Screen.width);
                float h = Mathf.Max(1f, Screen.height);
                // Screen pixels over screen size give Result's 0..1 terms. A panel from (480,270)
                // to (1440,810) on 1920x1080 gives (0.25, 0.25, 0.5, 0.5). Max(1) keeps a
                // zero-sized screen from dividing by zero.
                var uv = new Rect(sw.x / w, sw.y / h, (ne.x - sw.x) / w, (ne.y - sw.y) / h);
                if (Pic.uvRect != uv)
                {
                    Pic.uvRect = uv;
                }
            }
        }

        // Works every frame while a menu is set and showing.
        private sealed class Glass : MonoBehaviour
        {
            public Camera Cam;
            public Canvas Menu;
            private RenderTexture grab;   // the screen, all of it
            private RenderTexture menu;   // the menu picture
            private readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
            /// <summary>
            /// Stops a second coroutine from starting. Loop clears it when it ends, so Run can
            /// start a new one.
            /// </summary>
            private bool running;

            public void Run()
            {
                if (!running)
                {
                    StartCoroutine(Loop());
                }
            }

            private IEnumerator Loop()
            {
                running = true;
                yield return null;
                // Runs until DrawMenu(null) disables the component or clears Menu.
                while (enabled && Menu != null)
                {
                    // The screen is copied at the frame's end.
                    yield return endOfFrame;
                    // A menu that is set but hidden skips the work until a later frame.
                    if (Menu == null || !Menu.isActiveAndEnabled)
                    {
                        continue;
                    }

                    try
                    {
                        int w = Screen.width, h = Screen.height;
                        // Sized to the screen and rebuilt only when the screen size changes.
                        if (grab == null || grab.width != w || grab.height != h)
                        {
                            if (grab != null)
                            {
                                grab.Release();
                                UnityEngine.Object.Destroy(grab);
                            }
                            grab = new RenderTexture(w, h, 0, RenderTextureFormat.ARGB32) { name = "ezCrosshair_ScreenCopy" };
                            UnityEngine.Object.DontDestroyOnLoad(grab);
                        }
                        // Captured before the menu is painted over the screen, so the copy holds
                        // the game without this menu.
                        ScreenCapture.CaptureScreenshotIntoRenderTexture(grab);
                        // Flipped on graphics APIs where UV zero is at the top.
                        Process(grab, SystemInfo.graphicsUVStartsAtTop);

                        if (menu == null || menu.width != w || menu.height != h)
                        {
                            if (menu != null)
                            {
                                // The camera lets go of the old texture before it is destroyed.
                                Cam.targetTexture = null;
                                menu.Release();
                                UnityEngine.Object.Destroy(menu);
                            }
                            // 24-bit depth for the camera render, unlike the plain screen copies.
                            menu = new RenderTexture(w, h, 24, RenderTextureFormat.ARGB32) { name = "ezCrosshair_MenuPicture" };
                            UnityEngine.Object.DontDestroyOnLoad(menu);
                        }
                        if (Cam.targetTexture != menu)
                        {
                            Cam.targetTexture = menu;
                        }
                        // Everything built into the menu since the last frame joins the
                        // camera's layer.
                        foreach (var t in Menu.GetComponentsInChildren<Transform>(true))
                        {
                            t.gameObject.layer = MenuLayer;
                        }
                        // Rendered after Process, so the backdrops inside the menu show this
                        // frame's Result.
                        Cam.Render();
                        // Blends the menu picture onto the screen; thanks to the transparent
                        // clear, only the menu's pixels change it.
                        Graphics.Blit(menu, null, Over());
                    }
                    catch (Exception e)
                    {
                        // A failing frame is logged, and the loop goes on to the next.
                        EzCrosshairPlugin.Log.LogWarning("Menu blur: " + e.Message);
                    }
                }
                running = false;
            }
        }
    }
}
