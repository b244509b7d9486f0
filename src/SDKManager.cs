/*
 * Outgoing calls go through CallSDK, which turns an optional payload into JSON and calls the Java
 * bridge's static CallSDK with the id and that JSON. Answers arrive as JSON in OnSDKMessage, which
 * switches on the ID and hands each to IAPManager, a facade notification or the log; other IDs are
 * ignored. A finished video pays by ADState.videoPlace, so that field has to name the placement
 * before the answer comes. Update sends ON_BACK_PRESS on each Escape press.
 */
using FruitGarden;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's side of the native SDK bridge: sends messages to it and acts on its answers, which
/// arrive through OnSDKMessage. It also turns the back key into ON_BACK_PRESS.
/// </summary>
public class SDKManager : Manager
{
    public const string BRIDGE_CLASS = "com.fruitgarden.sdk.SDKBridge";

    public AndroidJavaClass AndroidCall = new AndroidJavaClass(BRIDGE_CLASS);

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AppFacade.Instance.SendMessageCommand(NotiConst.ON_BACK_PRESS);
        }
    }

    public void CallSDK(int id)
    {
        CallSDK(new MsgInfo(id));
    }

    public void CallSDK(MsgInfo msg)
    {
        // A message without data passes null, not an empty JSON object.
        string json = msg.data == null ? null : JsonConvert.SerializeObject(msg.data);
        AndroidCall.CallStatic("CallSDK", msg.id, json);
    }

    public void setHomeShowInterstitial(bool show)
    {
        SDKData data = new SDKData();
        data.ID = SDK.SDK_ID.SET_HOME_SHOW_INTERSTITIAL;
        // The flag travels as intValue, 1 for show and 0 for hide, in the serialized SDKData.
        data.intValue = show ? 1 : 0;
        CallSDK(new MsgInfo(data.ID, data));
    }

    public void OnSDKMessage(string json)
    {
        SDKData data = JsonConvert.DeserializeObject<SDKData>(json);
        switch (data.ID)
        {
            case SDK.SDK_ID.Event_VIDEO_FINISHED:
                OnVideoFinished(data);
                break;
            case SDK.SDK_ID.PURCHASE_SUCCEEDED:
                AppFacade.Instance.GetManager<IAPManager>("IAPManager").HandleCoinsRequest(data.stringValue);
                break;
            case SDK.SDK_ID.PURCHASE_FAILED:
                Debug.Log("purchase failed: " + data.stringValue);
                break;
            case SDK.SDK_ID.READ_LEADERBOARD_TOP_SCORES:
                AppFacade.Instance.SendMessageCommand(NotiConst.LOAD_LEADERBOARD_HIGH_LEVELS, data.stringValue);
                break;
            case SDK.SDK_ID.READ_LEADERBOARD_PLAYER_CENTERED:
                AppFacade.Instance.SendMessageCommand(NotiConst.LOAD_PLAYER_LEADERBOARD_HIGH_LEVELS, data.stringValue);
                break;
            case SDK.SDK_ID.LOGIN_FAILED:
                AppFacade.Instance.SendMessageCommand(NotiConst.LOGIN_GOOGLE_PLAY_FAILED);
                break;
        }
    }

    /// <summary>
    /// Pays the reward of the placement whose video was shown last.
    /// </summary>
    void OnVideoFinished(SDKData data)
    {
        // An unknown placement pays nothing; "main" adds the answer's intValue as coins at once,
        // while the other two only notify, leaving the reward to the listener.
        switch (ADState.videoPlace)
        {
            case "main":
                AppFacade.Instance.GetManager<IAPManager>("IAPManager").AddCoins(data.intValue);
                break;
            case "success":
                AppFacade.Instance.SendMessageCommand(NotiConst.ON_WATCH_GAMEWIN_VIDEO);
                break;
            case "loading":
                AppFacade.Instance.SendMessageCommand(NotiConst.ON_WATCH_DALIY_BOUNS_VIDEO);
                break;
        }
    }
}
