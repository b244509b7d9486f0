using UnityEngine.Events;

/// <summary>
/// Concrete subclass so the event can be serialized. Raised only after an actual logout.
/// </summary>
public class FBOnLogoutEvent : UnityEvent
{
	
}
