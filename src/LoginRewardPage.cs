/*
 * Shows the daily login reward popup and grants that day's reward, either normally or doubled
 * after a rewarded video. Awake wires the child buttons and gets LoginRewardManager from the same
 * GameObject. Each time the page is shown, Active reads the consecutive-login day count from
 * InitScript and resets the frame and buttons. The claim and close buttons grant the normal reward
 * and hide the page. The x2 button starts the video, and the ON_WATCH_DALIY_BOUNS_VIDEO message
 * grants the doubled reward and hides the page.
 */
using System.Collections.Generic;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FruitGarden;
public class LoginRewardPage : GamePage
{
    private Button button_ok;
    private Button button_claim;
    private Button button_video_close;
    private Button button_video_x2;
    private Transform Frame;
    private Transform VideoFrame;
    private Transform videoRewardContent;

    private LoginRewardManager m_LoginRewardManager;

    /// <summary>
    /// Names this view subscribes to; OnMessage switches on each one.
    /// </summary>
    List<string> m_MessageList = new List<string>
    {
        "ON_WATCH_DALIY_BOUNS_VIDEO",
    };

    public LoginRewardPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.Normal) 
	{
        
	}

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        // Routes every name in m_MessageList to this page's OnMessage.
        Controller.Instance.RegisterViewCommand(this, m_MessageList.ToArray());
        Frame = transform.Find("Frame");
        VideoFrame = transform.Find("VideoFrame");
        // The transform paths are fixed; a renamed child makes Find return null, and the
        // GetComponent call that follows then throws.
        videoRewardContent = VideoFrame.Find("VideoRewardContent");
        button_ok = Frame.Find("Button-ok").GetComponent<Button>();
        button_claim = Frame.Find("Buttons/Button-claim").GetComponent<Button>();
        button_video_close = VideoFrame.Find("Button-close").GetComponent<Button>();
        button_video_x2 = Frame.Find("Buttons/Button-x2").GetComponent<Button>();
        // Must sit on the page's own root GameObject; IssueReward and the item lookups depend on
        // it.
        m_LoginRewardManager = go.GetComponent<LoginRewardManager>();
        button_ok.onClick.AddListener(OnOkClick);
        button_claim.onClick.AddListener(OnClaimClick);
        button_video_close.onClick.AddListener(OnVideoCloseClick);
        button_video_x2.onClick.AddListener(OnVideoX2Click);
    }

    public override void Active()
    {
        base.Active();
        int days = InitScript.GetContinueLoginRewardDays();
        m_LoginRewardManager.SetIndex(days);
        ShowFrame();
        // The x2 button shows only in the editor or when a loading video is ready; interactable is
        // reset because a previous press disabled it.
        button_video_x2.gameObject.SetActive(CanShowVideox2());
        button_video_x2.interactable = true;
        button_claim.interactable = true;
    }


    #region Event

    void ShowFrame()
    {
        Frame.gameObject.SetActive(true);
        VideoFrame.gameObject.SetActive(false);
        button_claim.gameObject.SetActive(true);
        button_ok.gameObject.SetActive(false);
    }

    public override void OnMessage(IMessage message)
    {
        base.OnMessage(message);
        switch (message.Name)
        {
            case "ON_WATCH_DALIY_BOUNS_VIDEO":
                // The doubled reward is granted and the reward view is shown.
                IssueReward(true, true);
                Hide();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 发放常规奖励
    /// </summary>
    void OnClaimClick()
    {
        Debug.Log("发放常规奖励");
        IssueReward(false, true);
        Hide();
    }

    /// <summary>
    /// 可以展示x2按钮
    /// </summary>
    public bool CanShowVideox2()
    {
        return Application.isEditor || ADState.hasVideo("loading");
    }


    //发放奖励
    void IssueReward(bool doubleReward, bool showView = true)
    {
        // The day count is read again at grant time rather than reused from Active.
        int days = InitScript.GetContinueLoginRewardDays();
        m_LoginRewardManager.IssueRewards(days, doubleReward, showView);
    }

    void OnOkClick()
    {
        Hide();
    }

    void OnVideoCloseClick()
    {
        Debug.Log("发放常规奖励");
        IssueReward(false, true);
        VideoFrame.gameObject.SetActive(false);
        Frame.gameObject.SetActive(true);
        Hide();
    }

    //额外奖励(双倍)领取按钮事件
    void OnVideoX2Click()
    {
        Debug.Log("额外发放奖励");
        //投放广告
        if (ADState.hasVideo("loading"))
        {
            ADState.ShowVideo("loading");
            // Disabled so repeat presses can't start another video; Active enables it again.
            button_video_x2.interactable = false;
            if (Application.isEditor)
            {
                // In the editor the finish message is sent at once, so the doubled reward is
                // granted with no real video.
                AppFacade.Instance.SendMessageCommand("ON_WATCH_DALIY_BOUNS_VIDEO");
            }
        }

        TapperEventManager eventManager = AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager");
        eventManager.SendEvent("daily_video");
    }


    /// <summary>
    /// 弹出视频领取额外奖励页面
    /// </summary>
    void ShowVideoFrame()
    {
        VideoFrame.gameObject.SetActive(true);
        Frame.gameObject.SetActive(false);
        LoginRewardItem item = GetCurrentItem();
        // Clears earlier reward copies while keeping any child named effect; Destroy takes effect
        // at frame end, so childCount doesn't shrink during the loop.
        for (int i = 0; i < videoRewardContent.childCount; i++)
        {
            var child = videoRewardContent.GetChild(i);
            if ((child == null) || (child.name == "effect"))
            {
                continue;
            }
            GameObject.Destroy(child.gameObject);
        }
        if (item != null)
        {
            // A copy of the current day's reward content is placed centered at unit scale.
            GameObject rewardContentGameobject = GameObject.Instantiate<GameObject>(item.rewardContent.gameObject, videoRewardContent);
            rewardContentGameobject.transform.localPosition = Vector3.zero;
            rewardContentGameobject.transform.localScale = Vector3.one;
        }

        TapperEventManager eventManager = AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager");
        eventManager.SendEvent("daily_times");
    }


    void HideVideoFrame()
    {
        VideoFrame.gameObject.SetActive(false);
        Frame.gameObject.SetActive(true);
    }

    LoginRewardItem GetCurrentItem()
    {
        int days = InitScript.GetContinueLoginRewardDays();
        return m_LoginRewardManager.getLoginRewardItem(days);
    }

    LoginRewardInfo GetCurrentInfo()
    {
        int days = InitScript.GetContinueLoginRewardDays();
        return m_LoginRewardManager.getLoginRewardInfo(days);
    }
    #endregion
}
