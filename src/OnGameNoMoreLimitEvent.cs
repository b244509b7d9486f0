using UnityEngine;

/// <summary>
/// Event args with no data, whose Id returns the static EventId for this type.
/// </summary>
public class OnGameNoMoreLimitEvent : BaseEventArgs
{
    public static readonly int EventId = typeof(OnGameNoMoreLimitEvent).GetHashCode();
    public override int Id { get { return EventId; } }
}
