using UnityEngine;

/// <summary>
/// Base of the managers that StartUpCommand puts on the GameManager object.
/// </summary>
public class Manager : MonoBehaviour
{
    protected SDKManager SDKMgr
    {
        get { return AppFacade.Instance.GetManager<SDKManager>("SDKManager"); }
    }
}
