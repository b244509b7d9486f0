/*
 * Event args with no payload, identified by an id taken from the type's hash code.
 */
using UnityEngine;

public class OnGameFailedEvent : BaseEventArgs
{
    public static readonly int EventId = typeof(OnGameFailedEvent).GetHashCode();
    public override int Id { get { return EventId; } }
}
