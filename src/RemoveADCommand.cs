using PureMVC.Interfaces;
using PureMVC.Patterns;

/// <summary>
/// Removes ads for good: the flag is saved and the banners are hidden.
/// </summary>
public class RemoveADCommand : ControllerCommand
{
    public override void Execute(IMessage message)
    {
        InitScript.SetRemoveAds(true);
        AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(SDKType.HIDE_BANNER);
    }
}
