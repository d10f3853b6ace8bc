// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer/drag/drop handlers and ExecuteEvents, driven by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    /// <summary>
    /// There is no input module: the host sends pointer events itself with ExecuteEvents.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
    }

    /// <summary>
    /// Built with no arguments here; Unity's constructor takes an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public Vector2 position { get; set; }
        public GameObject pointerDrag { get; set; }
        /// <summary>
        /// InputButton has only Left and button has no setter, so it always reads Left; Unity also
        /// has Right and Middle and lets button be set.
        /// </summary>
        public InputButton button { get; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (h, e) => h.OnPointerClick(Pointer(e));

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } =
            (h, e) => h.OnPointerDown(Pointer(e));

        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } =
            (h, e) => h.OnPointerUp(Pointer(e));

        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } =
            (h, e) => h.OnBeginDrag(Pointer(e));

        public static EventFunction<IDragHandler> dragHandler { get; } =
            (h, e) => h.OnDrag(Pointer(e));

        public static EventFunction<IEndDragHandler> endDragHandler { get; } =
            (h, e) => h.OnEndDrag(Pointer(e));

        public static EventFunction<IDropHandler> dropHandler { get; } =
            (h, e) => h.OnDrop(Pointer(e));

        /// <summary>
        /// Calls the function on every component of the object (not its children) that
        /// implements T and is enabled on an active object; true when at least one was called.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            List<T> handlers = new List<T>();
            foreach (Component c in target.GetComponentsInChildren<Component>(true))
            {
                if (c.gameObject != target || !(c is T))
                {
                    continue;
                }
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                handlers.Add((T)(object)c);
            }
            foreach (T handler in handlers)
            {
                // An exception from a handler escapes here and the remaining handlers are skipped;
                // Unity logs it and goes on to the next handler.
                functor(handler, eventData);
            }
            return handlers.Count > 0;
        }

        private static PointerEventData Pointer(BaseEventData data)
        {
            PointerEventData pointer = data as PointerEventData;
            if (pointer == null)
            {
                throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting PointerEventData");
            }
            return pointer;
        }
    }
}
