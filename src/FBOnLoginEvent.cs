/*
 * UnityEvent with a bool, which FBAgent invokes with the login result.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FBOnLoginEvent : UnityEvent<bool>
{

}
