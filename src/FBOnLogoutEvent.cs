/*
 * Parameterless UnityEvent that FBAgent invokes after it logs the user out.
 */
using UnityEngine.Events;

[System.Serializable]
public class FBOnLogoutEvent : UnityEvent
{
	
}
