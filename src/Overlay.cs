using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EzCrosshair
{
    /// <summary>
    /// What the player actually sees: a canvas of its own over the screen, with the
    /// chosen picture pinned at the middle of the screen. It is shown only while the
    /// game's own crosshair and HUD are.
    /// </summary>
    internal sealed class Overlay : MonoBehaviour
    {
        private GameObject _root;
        private Canvas _canvas;
        private RawImage _image;
        private string _shown;
        private bool _loggedSize;
        private int _screenW;
        private int _screenH;
        private float _scale = -1f;
        private const float HitMoment = 0.25f; // seconds of unscaled time the hit color stays
        /// Set when a setting changes or a replay binds, so the picture is laid out again.
        internal static bool Dirty;

        /// Called as a replay view binds its HUD: lays the picture out again for it.
        public void ForReplay()
        {
            Dirty = true;
        }

        private void Make()
        {
            _root = new GameObject("ezCrosshair");
            DontDestroyOnLoad(_root);
            _canvas = _root.AddComponent<Canvas>();
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            _canvas.pixelPerfect = true;
            // A starting order; it is matched to the game's HUD every frame.
            _canvas.sortingOrder = 1;
            GameObject go = new GameObject("Crosshair", typeof(RectTransform));
            go.transform.SetParent(_root.transform, false);
            _image = go.AddComponent<RawImage>();
            // Clicks pass through to the game.
            _image.raycastTarget = false;
            RectTransform rt = _image.rectTransform;
            // Anchor and pivot sit at the lower left corner, so anchoredPosition is the picture's
            // lower left corner measured from the screen's lower left.
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = Vector2.zero;
            _image.enabled = false;
            _shown = null;
            EzCrosshairPlugin.Log.LogInfo("Crosshair overlay made");
        }

        private void LateUpdate()
        {
            bool want = ShouldShow();
            // The overlay is made lazily on the first frame it is wanted, so nothing is built
            // while it stays hidden.
            if (_image == null)
            {
                if (!want)
                {
                    return;
                }
                Make();
            }
            if (_image.enabled != want)
            {
                _image.enabled = want;
            }
            if (!want)
            {
                return;
            }

            // ShouldShow has just checked that the game's crosshair and its image exist, which
            // this line relies on.
            Canvas gameCanvas = Crosshair.Instance.image.canvas;
            // Taking the game's root canvas order puts this canvas at the same order as the HUD;
            // with no canvas it falls back to 0.
            int order = gameCanvas != null ? gameCanvas.rootCanvas.sortingOrder : 0;
            if (_canvas.sortingOrder != order)
            {
                _canvas.sortingOrder = order;
            }

            Texture2D tex = Pictures.Get(EzCrosshairPlugin.Pick.Value);
            if (tex == null)
            {
                // An unknown pick hides the picture for this frame only; it is tried again next
                // frame.
                _image.enabled = false;
                return;
            }
            // The size is logged once per run, for the first picture found, not again on later
            // changes.
            if (!_loggedSize)
            {
                _loggedSize = true;
                EzCrosshairPlugin.Log.LogInfo("Crosshair " + EzCrosshairPlugin.Pick.Value + " "
                    + tex.width + "x" + tex.height + " on a " + Screen.width + "x" + Screen.height
                    + " screen, canvas order " + _canvas.sortingOrder);
            }
            if (_image.texture != tex)
            {
                _image.texture = tex;
            }
            // The hit color for a moment after a hit, while Hit Color is on.
            Color tint = EzCrosshairPlugin.HitOn.Value && Time.unscaledTime - EzCrosshairPlugin.LastHit < HitMoment
                ? EzCrosshairPlugin.HitTint.Value : EzCrosshairPlugin.Tint.Value;
            if (_image.color != tint)
            {
                _image.color = tint;
            }

            // The size setting, held to its range, as a multiple of the picture's own pixels.
            float scale = EzCrosshairPlugin.Factor;
            // Size and position are recomputed only when the picture, scale or screen size
            // changes or the overlay is marked dirty, so a change in canvas scale alone is not
            // picked up until one of these happens.
            if (Dirty || _shown != EzCrosshairPlugin.Pick.Value || scale != _scale
                || Screen.width != _screenW || Screen.height != _screenH)
            {
                Dirty = false;
                _shown = EzCrosshairPlugin.Pick.Value;
                _scale = scale;
                _screenW = Screen.width;
                _screenH = Screen.height;
                Vector2Int size = ScreenSize(tex, scale);
                int pw = size.x;
                int ph = size.y;
                RectTransform rt = _image.rectTransform;
                // Sizes are worked out in screen pixels and divided by the canvas scale,
                // so that the picture lands on whole screen pixels.
                float ds = _canvas.scaleFactor > 0f ? _canvas.scaleFactor : 1f;
                rt.sizeDelta = new Vector2(pw, ph) / ds;
                rt.anchoredPosition = new Vector2(
                    Mathf.Floor((Screen.width - pw) / 2f), Mathf.Floor((Screen.height - ph) / 2f)) / ds;
            }
        }

        /// The size a picture takes on the screen, in pixels of the physical screen,
        /// at the given scale: at 1, one picture pixel to one screen pixel at any resolution.
        public static Vector2Int ScreenSize(Texture2D tex, float scale)
        {
            // A 32x32 picture at scale 1.5 becomes 48x48 on every screen.
            return new Vector2Int(
                Mathf.RoundToInt(tex.width * scale),
                Mathf.RoundToInt(tex.height * scale));
        }

        /// The last reason logged for hiding the picture, so that each change
        /// in whether it is shown is logged once.
        private static string _lastWhy;

        private static bool ShouldShow()
        {
            string why = WhyHidden();
            // Comparing reasons, not just shown or hidden, logs a line whenever the reason
            // changes, even from one hidden reason to another.
            if (why != _lastWhy)
            {
                _lastWhy = why;
                EzCrosshairPlugin.Log.LogInfo(why == null ? "Crosshair shown" : "Crosshair hidden: " + why);
            }
            return why == null;
        }

        /// The reason the picture is not shown, or null when it is.
        private static string WhyHidden()
        {
            if (!EzCrosshairPlugin.Ours)
            {
                return "turned off";
            }
            Crosshair cross = Crosshair.Instance;
            if (cross == null || cross.image == null)
            {
                return "no game crosshair yet";
            }
            if (!cross.isActiveAndEnabled)
            {
                return "the game's crosshair is switched off";
            }
            if (cross.player == null)
            {
                return "no player";
            }
            if (cross.image.canvas == null || !cross.image.canvas.isActiveAndEnabled)
            {
                return "the game's HUD is switched off";
            }
            if (InMainMenu())
            {
                return "main menu";
            }
            // A main camera is taken to mean the player is dead or watching, unless a replay is
            // showing.
            if (Camera.main != null && !EzCrosshairPlugin.Replay)
            {
                return "dead or watching";
            }
            // Hidden while scoped, as the game hides its own, unless asked to show it there.
            if (cross.canScopeAim && cross.aimCrosshair != null && cross.player.isAiming
                && cross.image.sprite == cross.invisibleCrosshair && !EzCrosshairPlugin.ShowScoped.Value)
            {
                return "scoped";
            }
            return null;
        }

        /// <summary>
        /// int.MinValue stands for no scene seen yet, so the first call always reads the scene
        /// name.
        /// </summary>
        private static int _sceneHandle = int.MinValue;
        private static bool _mainMenu;

        /// Whether the main menu scene is active. The scene name is checked again
        /// only when the scene has changed.
        public static bool InMainMenu()
        {
            Scene scene = SceneManager.GetActiveScene();
            if (scene.handle != _sceneHandle)
            {
                _sceneHandle = scene.handle;
                _mainMenu = scene.name == "MainMenu";
            }
            return _mainMenu;
        }
    }
}
