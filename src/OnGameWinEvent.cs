using UnityEngine;

/// <summary>
/// Carries no data, and subscribers match it by the EventId derived from the type's hash.
/// </summary>
public class OnGameWinEvent : BaseEventArgs
{
    public static readonly int EventId = typeof(OnGameWinEvent).GetHashCode();
    public override int Id { get { return EventId; } }
}
