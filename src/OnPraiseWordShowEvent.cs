/*
 * Event args that carry one count, fixed at construction, under an Id derived from the type's hash
 * code.
 */
using UnityEngine;

public class OnPraiseWordShowEvent : BaseEventArgs
{
    public static readonly int EventId    = typeof(OnPraiseWordShowEvent).GetHashCode();
    public override int Id { get { return EventId; } }

    private int m_Count;
    public int   Count { get { return m_Count; } }

    public OnPraiseWordShowEvent(int count) {
        m_Count = count;
    }
}
