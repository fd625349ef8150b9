// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): graphics record what they were told and draw nothing; a Button calls its
// onClick on a pointer click while active and interactable. The host plays the event system's part
// by calling the handlers.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        [System.NonSerialized] private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        /// <summary>The scene's enabled event system, if any.</summary>
        public static EventSystem current { get { return System.Array.Find(FindObjectsOfType<EventSystem>(), e => e.enabled); } }

        /// <summary>True while the pointer is on the live UI object that the host gave it to (Host.Point).</summary>
        public bool IsPointerOverGameObject() { return Host.PointerUi != null && Host.PointerUi.activeInHierarchy; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>The press camera is null: the canvases are screen-space overlays.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get { return null; } }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4 }

    public abstract class Graphic : UIBehaviour
    {
        [System.NonSerialized] private Material _material;
        public Color color { get; set; } = Color.white;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        public virtual void SetVerticesDirty() { }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where an Image resizes its RectTransform to its
        /// sprite's size.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private Sprite _overrideSprite;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return _overrideSprite ?? sprite; } set { _overrideSprite = value; } }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; internal set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
        /// <summary>
        /// Its fontSizeUsedForBestFit stays 0 unless set internally, unlike Unity, which records
        /// the size that best fit chose when the text is laid out.
        /// </summary>
        public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Checks only the flag in this stub, unlike Unity, which also refuses interaction when an
        /// enclosing CanvasGroup is not interactable.
        /// </summary>
        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public virtual void Rebuild(CanvasUpdate executing) { }
    }

    /// <summary>Unity 5.1's vertex effect: the host hands ModifyVertices the graphic's vertices.</summary>
    public abstract class BaseVertexEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
