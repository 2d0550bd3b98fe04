/*
 * Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems): only the
 * members the add-on calls. Values are kept, sliders clamp and report, scroll views move their
 * content, and the event system keeps the selection and tells selectables when they gain or lose
 * it. Nothing casts rays or draws: a host hands pointer events to the handlers itself.
 */
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public int clickCount { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, e) => h.OnScroll((PointerEventData)e);

        /// <summary>Sends the event to the first object, from root upwards, that handles it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) functor(h, eventData);
                return t.gameObject;
            }
            return null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            var old = currentSelectedGameObject;
            if (ReferenceEquals(old, selected)) return;
            currentSelectedGameObject = selected;
            var data = new BaseEventData();
            if (old != null) foreach (var s in old.GetComponents<UI.Selectable>()) s.OnDeselect(data);
            if (selected != null) foreach (var s in selected.GetComponents<UI.Selectable>()) s.OnSelect(data);
        }

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    // The pointer and keyboard module: the host sends events itself.
    public class StandaloneInputModule : UIBehaviour { }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }

        internal float Factor()
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize) return 1f;
            double w = Math.Log(Screen.width / referenceResolution.x, 2), h = Math.Log(Screen.height / referenceResolution.y, 2);
            return (float)Math.Pow(2, w + (h - w) * matchWidthOrHeight);
        }
    }

    // Ranks below every other raycaster by default; this stand-in casts no rays.
    public class GraphicRaycaster : UIBehaviour
    {
        /// <summary>
        /// This stub always gives int.MinValue; Unity's GraphicRaycaster gives its canvas's
        /// sortingOrder here, and the root canvas's renderOrder below, when the canvas is a
        /// screen-space overlay.
        /// </summary>
        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }
    }

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        // Lands on the target colour at once: no time passes outside the game.
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var r = canvasRenderer;
            r.color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, r.color.a);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    public class RectMask2D : UIBehaviour { }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };

        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f),
            fadeDuration = 0.1f,
        };

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        /// <summary>
        /// Nothing in this stub invokes onClick; Unity's Button raises it from OnPointerClick and
        /// OnSubmit, so here the host has to invoke it.
        /// </summary>
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        public class SliderEvent : UnityEvent<float> { }

        float min, max = 1f, at;

        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public SliderEvent onValueChanged { get; } = new SliderEvent();
        /// <summary>
        /// This stub clamps the value silently when a bound moves; Unity's Slider routes it through
        /// its value setter, so onValueChanged fires if the value changes.
        /// </summary>
        public float minValue { get { return min; } set { min = value; at = Mathf.Clamp(at, min, max); } }
        public float maxValue { get { return max; } set { max = value; at = Mathf.Clamp(at, min, max); } }

        /// <summary>Clamped to the range; a change is reported to onValueChanged.</summary>
        public float value
        {
            get { return at; }
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (v == at) return;
                at = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool inertia { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float scrollSensitivity { get; set; } = 1f;
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        // The wheel moves the content up or down; a clamped view stops at its ends.
        public virtual void OnScroll(PointerEventData data)
        {
            if (content == null || viewport == null) return;
            float room = Mathf.Max(0f, content.sizeDelta.y - viewport.sizeDelta.y);
            var p = content.anchoredPosition;
            // Only the vertical wheel moves the content here, and horizontal is never read;
            // Unity's ScrollRect also moves it sideways when horizontal scrolling is on.
            p.y -= data.scrollDelta.y * scrollSensitivity;
            if (movementType == MovementType.Clamped) p.y = Mathf.Clamp(p.y, 0f, room);
            content.anchoredPosition = p;
            onValueChanged.Invoke(new Vector2(0f, room > 0f ? 1f - p.y / room : 1f));
        }
    }

    // The engine's older text field; the game's own code focuses it.
    public class InputField : Selectable
    {
        /// <summary>
        /// Settable in this stub; in Unity it is read-only and true only while the field is being
        /// edited.
        /// </summary>
        public bool isFocused { get; set; }
    }
}
