// Stands in for UnityEngine.EventSystems: the event system, pointer event data, the handler interfaces and ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable() { current = this; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Only the field changes here; Unity also sends a deselect event to the old object and a
        /// select event to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public int pointerId = PointerInputModule.kMouseLeftId;
        public Vector2 position, delta;
        public InputButton button;
        public bool dragging;
        public GameObject pointerEnter, pointerPress, pointerDrag;
        public Camera pressEventCamera;

        /// <summary>
        /// The event system passed in is not kept, unlike Unity, whose event data holds on to it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class PointerInputModule : UIBehaviour
    {
        public const int kMouseLeftId = -1;
    }

    /// <summary>Sends an event to the handlers of one object, or of the first object up its parents that has one.</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = new List<T>();
            foreach (var h in target.GetComponents<T>())
            {
                if (!(h is Behaviour b) || b.isActiveAndEnabled) handlers.Add(h);
            }
            // A throwing handler stops the rest and the exception reaches the caller; Unity logs
            // each handler's exception and goes on to the next.
            foreach (var h in handlers) functor(h, eventData);
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                foreach (var h in t.GetComponents<T>())
                {
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            Execute(handler, eventData, functor);
            return handler;
        }
    }
}
