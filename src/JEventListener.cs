using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards drags to every UI element under the pointer, not just the topmost one, so overlapping
/// elements can all react to the same drag.
/// </summary>
public class JEventListener : EventTrigger
{
    private List<RaycastResult> result;

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        PassEvent(eventData, ExecuteEvents.dragHandler);
    }

    private void PassEvent<T>(PointerEventData eventData, ExecuteEvents.EventFunction<T> functor)where T:IEventSystemHandler
    {
        if (result == null)
        {
            result = new List<RaycastResult>();
        }
        // The list is reused between drags to avoid allocating on every drag event.
        result.Clear();
        EventSystem.current.RaycastAll(eventData, result);
        var go = eventData.pointerCurrentRaycast.gameObject;
        for (int i = 0; i < result.Count; i++)
        {
            var recGo = result[i].gameObject;
            // Skips the object that already got the drag through the normal event flow, so it is
            // not handled twice, and this object, so the drag is not sent back to itself.
            if (recGo != go && recGo != gameObject)
            {
                ExecuteEvents.Execute<T>(recGo, eventData, functor);
            }
        }
    }
}
