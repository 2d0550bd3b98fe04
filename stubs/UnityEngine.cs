/*
 * Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.SceneManagement),
 * not Unity itself: only the members the add-on calls, so that it builds and runs outside the
 * game. Objects, components, their hierarchy and scenes are kept for real, and Host steps frames
 * (Awake, OnEnable, Start, Update, LateUpdate, OnDisable and coroutines) with the keys a host
 * presses. Nothing is drawn: cameras, Graphics, GL and screen capture do nothing.
 * ImageConversion.LoadImage decodes PNG through StbImageSharp and ColorUtility parses hex codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: steps frames and sets the keyboard.
    /// </summary>
    public static class Host
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pending = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static string typed = "";
        internal static string typedNow = "";
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The key goes down on the next frame and stays held until Release.</summary>
        public static void Press(KeyCode key) { pending.Add(key); held.Add(key); }

        public static void Release(KeyCode key) { held.Remove(key); }

        internal static bool Held(KeyCode key) { return held.Contains(key); }

        /// <summary>The text is typed on the next frame, as Input.inputString.</summary>
        public static void Type(string text) { typed += text; }

        /// <summary>Runs frames: Start, Update, LateUpdate, then the coroutines.</summary>
        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++)
            {
                Time.frameCount++;
                // Each frame adds exactly 1/60 second to the clock, however much real time passes,
                // while Unity measures the real time between frames.
                Time.unscaledTime += 1f / 60f;
                down = pending;
                pending = new HashSet<KeyCode>();
                typedNow = typed;
                typed = "";
                var all = Object.Live.OfType<MonoBehaviour>().ToList();
                foreach (var b in all)
                {
                    if (b.isActiveAndEnabled && !b.started)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
                foreach (var b in all) if (b.isActiveAndEnabled) Send(b, "Update");
                foreach (var b in all) if (b.isActiveAndEnabled) Send(b, "LateUpdate");
                // Coroutines resume here, after LateUpdate, and whatever they yield waits just one
                // frame; in Unity a null yield resumes between Update and LateUpdate, and yielding
                // another coroutine waits until that one ends.
                foreach (var c in Coroutines.ToList())
                {
                    if (c.Owner == null || !c.Owner.gameObject.activeInHierarchy || !c.Routine.MoveNext())
                    {
                        Coroutines.Remove(c);
                    }
                }
                down = new HashSet<KeyCode>();
                typedNow = "";
            }
        }

        /// <summary>Destroys every game object, kept ones too, and lets go of every key.</summary>
        public static void Reset()
        {
            foreach (var go in Object.Live.OfType<GameObject>().Where(g => g.transform.parent == null).ToList())
            {
                Object.Destroy(go);
            }
            held.Clear();
            pending.Clear();
            typed = "";
            Coroutines.Clear();
        }

        // Calls a message such as Update the way the engine does: by name, private or not.
        internal static void Send(MonoBehaviour b, string message)
        {
            var key = (b.GetType(), message);
            MethodInfo m;
            if (!messages.TryGetValue(key, out m))
            {
                for (var t = b.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                }
                messages[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        internal bool destroyed;
        internal bool kept;

        public Object() { Live.Add(this); }

        public virtual string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }

        public static void Destroy(Object o)
        {
            // Destruction happens at once: the object leaves Live and compares equal to null
            // straight away, whereas Unity destroys it at the end of the current frame.
            if (o != null) o.Kill();
        }

        internal virtual void Kill()
        {
            destroyed = true;
            Live.Remove(this);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var c = o as Component;
            var go = c != null ? c.gameObject : o as GameObject;
            // A child is kept by climbing to its root and keeping the whole tree, where Unity
            // applies DontDestroyOnLoad only to root objects and warns for a child.
            if (go != null)
            {
                while (go.transform.parent != null) go = go.transform.parent.gameObject;
                go.kept = true;
            }
            else if (o != null) o.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Live.OfType<T>().FirstOrDefault(o => !(o is Component c) || c.gameObject.activeInHierarchy);
        }

        static bool Gone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (Gone(a) || Gone(b)) return Gone(a) && Gone(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Gone(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> parts = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            parts.Add(transform);
            foreach (var t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // A canvas needs a RectTransform, which the engine puts in place of the plain one.
            if (type == typeof(Canvas) && !(transform is RectTransform))
            {
                var rect = new RectTransform { gameObject = this };
                rect.SetParent(transform.parent);
                foreach (var child in transform.children.ToList()) child.SetParent(rect);
                transform.SetParent(null);
                parts[parts.IndexOf(transform)] = rect;
                Live.Remove(transform);
                transform = rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            parts.Add(c);
            var b = c as MonoBehaviour;
            if (b != null && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() { return parts.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return parts.OfType<T>().ToArray(); }

        public void SetActive(bool value)
        {
            if (value == active) return;
            var below = Subtree().SelectMany(g => g.parts.OfType<MonoBehaviour>()).ToList();
            var was = below.Select(b => b.isActiveAndEnabled).ToList();
            active = value;
            for (int i = 0; i < below.Count; i++)
            {
                if (value && below[i].gameObject.activeInHierarchy) below[i].Wake();
                else if (was[i] && !below[i].isActiveAndEnabled) Host.Send(below[i], "OnDisable");
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var g in child.gameObject.Subtree()) yield return g;
            }
        }

        internal override void Kill()
        {
            if (destroyed) return;
            foreach (var g in Subtree().Reverse().ToList())
            {
                foreach (var c in g.parts.ToList()) c.Kill();
                g.destroyed = true;
                Live.Remove(g);
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.parts.OfType<T>()).ToArray();
        }

        internal override void Kill()
        {
            var b = this as MonoBehaviour;
            // Components get OnDisable here but never OnDestroy, which Unity also sends to each
            // destroyed behaviour that has woken.
            if (b != null && b.isActiveAndEnabled) Host.Send(b, "OnDisable");
            base.Kill();
            gameObject.parts.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (value == on) return;
                on = value;
                var b = this as MonoBehaviour;
                if (b != null && gameObject.activeInHierarchy) Host.Send(b, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return on && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Host.Send(this, "Awake");
            }
            if (isActiveAndEnabled) Host.Send(this, "OnEnable");
        }

        // Runs the routine to its first yield now, and on at the end of each frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { Owner = this, Routine = routine };
            if (routine.MoveNext()) Host.Coroutines.Add(c);
            return c;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;

        public Transform parent { get { return up; } set { SetParent(value); } }
        /// <summary>
        /// position is a plain stored value that moving or changing the parent does not alter,
        /// unlike Unity's world position.
        /// </summary>
        public Vector3 position { get; set; }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// worldPositionStays is ignored, and no position, anchor or size changes on a new parent.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (up != null) up.children.Remove(this);
            up = p;
            if (p != null) p.children.Add(this);
        }

        /// <summary>
        /// Root objects always report 0 and cannot be reordered here, while Unity orders them among
        /// the roots of their scene.
        /// </summary>
        public int GetSiblingIndex() { return up != null ? up.children.IndexOf(this) : 0; }

        public void SetSiblingIndex(int index)
        {
            if (up == null) return;
            up.children.Remove(this);
            up.children.Insert(Math.Max(0, Math.Min(index, up.children.Count)), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        // The rectangle in canvas units from the root canvas's lower left, and the canvas scale.
        internal void Area(out Vector2 min, out Vector2 size, out float scale)
        {
            var p = parent as RectTransform;
            if (p == null)
            {
                var canvas = GetComponent<Canvas>();
                scale = canvas != null ? canvas.scaleFactor : 1f;
                min = Vector2.zero;
                size = new Vector2(Screen.width, Screen.height) / scale;
                return;
            }
            Vector2 pmin, psize;
            p.Area(out pmin, out psize, out scale);
            size = Vector2.Scale(psize, anchorMax - anchorMin) + sizeDelta;
            var at = pmin + Vector2.Scale(psize, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot)) + anchoredPosition;
            min = at - Vector2.Scale(size, pivot);
        }

        // Corners in screen pixels: lower left, upper left, upper right, lower right.
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector2 min, size;
            float k;
            Area(out min, out size, out k);
            var max = min + size;
            corners[0] = new Vector3(min.x * k, min.y * k, 0f);
            corners[1] = new Vector3(min.x * k, max.y * k, 0f);
            corners[2] = new Vector3(max.x * k, max.y * k, 0f);
            corners[3] = new Vector3(max.x * k, min.y * k, 0f);
        }
    }

    public static class RectTransformUtility
    {
        // World corners are screen pixels here, whichever camera draws the canvas.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return new Vector2(worldPoint.x, worldPoint.y); }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public bool pixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;

        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<UI.CanvasScaler>();
                return scaler != null ? scaler.Factor() : 1f;
            }
        }
    }

    public sealed class CanvasRenderer : Component
    {
        float alpha = 1f;
        internal Color color = Color.white;
        public float GetAlpha() { return alpha; }
        public void SetAlpha(float a) { alpha = a; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Live.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera"); }
        }

        public void Render() { }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Both can be set here, while in Unity width and height are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.down.Contains(key); }
        public static bool GetKey(KeyCode key) { return Host.Held(key); }
        public static string inputString { get { return Host.typedNow; } }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.Live.OfType<T>().ToArray(); }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public void Apply() { }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
        public void Release() { }
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) { return new RenderTexture(width, height, depth, format); }
        public static void ReleaseTemporary(RenderTexture t) { Destroy(t); }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            // Only the texture is kept; rect, pivot, pixels per unit, extrude, mesh type and
            // border are dropped, whereas a Unity sprite reports them back.
            return new Sprite { texture = texture };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// A name with no matching shader still gives a new Shader, while Unity returns null for
        /// it.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { }

        public Material(Material source) { floats = new Dictionary<string, float>(source.floats); }

        public Texture mainTexture { get; set; }
        /// <summary>
        /// True only for names already set with SetFloat, since the shader passed in is never
        /// looked at; Unity answers from the shader's own properties.
        /// </summary>
        public bool HasProperty(string property) { return floats.ContainsKey(property); }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public void DisableKeyword(string keyword) { }
        public bool SetPass(int pass) { return true; }
    }

    // Drawing: nothing is drawn outside the game.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshotIntoRenderTexture(RenderTexture renderTexture) { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed at false, as on OpenGL, whereas Unity gives true on Direct3D and Metal.
        /// </summary>
        public static bool graphicsUVStartsAtTop { get { return false; } }
    }

    public static class ImageConversion
    {
        /// <summary>Decodes a PNG into the texture, rows bottom first as in the engine.</summary>
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            StbImageSharp.ImageResult img;
            try
            {
                img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            var px = new Color32[img.Width * img.Height];
            for (int y = 0; y < img.Height; y++)
            {
                for (int x = 0; x < img.Width; x++)
                {
                    int i = ((img.Height - 1 - y) * img.Width + x) * 4;
                    px[y * img.Width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            }
            tex.width = img.Width;
            tex.height = img.Height;
            tex.pixels = px;
            return true;
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color c)
        {
            Color32 k = c;
            return k.r.ToString("X2") + k.g.ToString("X2") + k.b.ToString("X2");
        }

        public static string ToHtmlStringRGBA(Color c)
        {
            Color32 k = c;
            return ToHtmlStringRGB(c) + k.a.ToString("X2");
        }

        /// <summary>Reads #RGB, #RGBA, #RRGGBB or #RRGGBBAA.</summary>
        public static bool TryParseHtmlString(string html, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            // Only codes starting with '#' parse here; Unity also reads colour names such as red
            // or white without a '#'.
            if (html == null || html.Length < 2 || html[0] != '#') return false;
            string hex = html.Substring(1);
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(ch => new string(ch, 2)));
            uint v;
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static bool operator ==(Vector2 a, Vector2 b) { var d = a - b; return d.x * d.x + d.y * d.y < 1e-10f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
        public override string ToString() { return "(" + x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture) + ")"; }
    }

    public struct Vector2Int
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }
        public override bool Equals(object o) { return o is Rect r && this == r; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode(); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99e-11f;
        }

        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && this == c; }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

        public static implicit operator Color32(Color c)
        {
            return new Color32((byte)Math.Round(Mathf.Clamp01(c.r) * 255f), (byte)Math.Round(Mathf.Clamp01(c.g) * 255f),
                (byte)Math.Round(Mathf.Clamp01(c.b) * 255f), (byte)Math.Round(Mathf.Clamp01(c.a) * 255f));
        }

        /// <summary>
        /// Each channel uses the current culture's default number format, while Unity prints three
        /// decimals, as in RGBA(1.000, 1.000, 1.000, 1.000).
        /// </summary>
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToList()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToList()) c(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int handle { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { handle = 1, name = "" };

        public static Scene GetActiveScene() { return active; }

        /// <summary>Destroys every root object not kept with DontDestroyOnLoad, then makes the scene active.</summary>
        public static void LoadScene(string sceneName)
        {
            // The old scene's objects go at once and the new scene is active straight away, with
            // only its name recorded and nothing loaded for it; Unity finishes LoadScene on the
            // next frame.
            foreach (var go in Object.Live.OfType<GameObject>().Where(g => g.transform.parent == null && !g.kept).ToList())
            {
                Object.Destroy(go);
            }
            active = new Scene { handle = active.handle + 1, name = sceneName };
        }
    }
}
