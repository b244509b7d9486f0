// Stand-in for the Unity engine (UnityEngine.EventSystems), written for this project: pointer events
// sent to handler components; EventSystem.Click and EventSystem.Drag play a finger's part.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates Unity pointer events: Click and Drag send down, up, click or drag events to the
    /// nearest object from the target upward that has an active handler for each event.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored, and the event data holds only the raycast result.
        /// Unity's version also carries position, button and press data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static readonly HashSet<(Component, Type)> running = new HashSet<(Component, Type)>();

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);

        static IEnumerable<Component> Handlers<T>(GameObject go)
        {
            return go.components.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled));
        }

        // Sends the event to every active handler on the object. A handler already busy with it is
        // skipped and logged: in Unity, sending an event back to its own handler recurses without end.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            List<Component> handlers = Handlers<T>(target).ToList();
            foreach (Component c in handlers)
            {
                if (!running.Add((c, typeof(T))))
                {
                    Debug.LogError(c.GetType().Name + " got " + typeof(T).Name + " again while handling it");
                    continue;
                }
                try { functor((T)(object)c, eventData); }
                catch (Exception e) { Messages.Fail(c.GetType().Name + ".On" + typeof(T).Name.Substring(1).Replace("Handler", ""), e); }
                finally { running.Remove((c, typeof(T))); }
            }
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            }
            return null;
        }

        // The nearest object from root upwards that handles the event gets it.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            Execute(handler, eventData, functor);
            return handler;
        }
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem made;

        public static EventSystem current
        {
            // When no event system exists, reading current here creates one on a new object. Unity
            // returns null instead.
            get { return made != null ? made : made = new GameObject("EventSystem").AddComponent<EventSystem>(); }
        }

        // The pointer's object and its active ancestors that handle any event, nearest first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            GameObject go = eventData.pointerCurrentRaycast.gameObject;
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.components.Any(c => c is IEventSystemHandler))
                {
                    raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
                }
            }
        }

        // Like Unity's raycaster: inactive objects and objects under a CanvasGroup that blocks no raycasts are not hit.
        static bool Hit(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
            }
            return true;
        }

        static PointerEventData Pointer(GameObject go)
        {
            return new PointerEventData(current)
            {
                pointerCurrentRaycast = new RaycastResult { gameObject = go }
            };
        }

        // A tap on the object: pointer down, up, then click (if the object is still there).
        public static void Click(GameObject go)
        {
            if (!Hit(go)) return;
            PointerEventData data = Pointer(go);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            if (Hit(go)) ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        }

        // Press at from, drag to to, release there (no click).
        public static void Drag(GameObject go, Vector3 from, Vector3 to)
        {
            if (!Hit(go)) return;
            Input.mousePosition = from;
            PointerEventData data = Pointer(go);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            Input.mousePosition = to;
            // Exactly one drag event is sent, with no initialize-potential-drag, begin-drag or
            // end-drag events, all of which Unity would also send.
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dragHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        }
    }

    /// <summary>
    /// Only four of the trigger types are handled here, so entries for pointer enter, scroll, drop,
    /// select and the other types never run. Unity's EventTrigger handles all of them.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> entries;

        public List<Entry> triggers { get { return entries ?? (entries = new List<Entry>()); } set { entries = value; } }

        void Run(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Run(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Run(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Run(EventTriggerType.PointerClick, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Run(EventTriggerType.Drag, eventData); }
    }
}
