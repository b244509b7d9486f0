using System;

/// <summary>
/// Base of the events EventManager queues; each event type gives its own Id.
/// </summary>
public abstract class BaseEventArgs : EventArgs
{
    public abstract int Id { get; }
}
