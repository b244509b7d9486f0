/*
 * Drives the main menu page: Awake finds its buttons, texts and scroll views by hierarchy path and
 * registers for named messages, Active and Hide pair their event subscriptions and ad calls, and
 * Refresh redraws coins, stars, level entries, the reward-video panel, the leaderboard and the
 * invite button. Leaderboard JSON arrives later through OnMessage and is kept in m_DataList and
 * playerRankData, and RefreshRank redraws from whatever is stored. The video panel reads a per-day
 * watch count and a stored next-allowed time, and a coroutine counts down until it can check
 * again. OnHomeButtonChanged tracks the selected tab in currentPageIndex, so each tab's loading
 * work runs only when that tab is entered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;
using FruitGarden;
using RockVR.Utility;
using UnityEngine.Events;

public class GameMainPage : GamePage
{
    /// <summary>
    /// Supplies head sprites for the player's leaderboard row; RefreshRank uses HeadImageCount as
    /// the exclusive upper bound for a stored or random sprite index.
    /// </summary>
    HeadImage headImage;

    Button btn_connect;
    /// <summary>
    /// Message names handed to the controller in Awake; OnMessage switches on the same strings, so
    /// a name added here needs a matching case there, spelled exactly the same, such as
    /// REWARDS_STARS_CHAGED.
    /// </summary>
    List<string> m_MessageList = new List<string> { "LOAD_LEADERBOARD_HIGH_LEVELS", "LOAD_PLAYER_LEADERBOARD_HIGH_LEVELS" ,
        "COINS_CHANGE", "REWARDS_STARS_CHAGED",    "LOGIN_GOOGLE_PLAY_FAILED",
        "ON_BACK_PRESS","SCROLL_TO_INDEX_PAGE"};

    Button btn_settings;
    Button btn_freecoins;
    Text tex_watchVideoTimes;
    Text tex_watchVideoRewardCoins;
    Button btn_watchVideo;
    Transform btn_watchVideoTime;
    Text tex_watchVideoTime;

    Text coinsText;
    Text starsText;
    public bool hasLogin;
    BigLevel[] bigLevels;
    /// <summary>
    /// Fixed task entries bound to the task list view each time the task tab (index 4) is entered;
    /// this page never modifies the list.
    /// </summary>
    List<TaskData> tasklist = new List<TaskData>(){
        new TaskData(10001,TaskType.PassLevel,20,8),new TaskData(10002,TaskType.PassLevel,40,12),new TaskData(10003,TaskType.PassLevel,60,16),new TaskData(10004,TaskType.PassLevel,80,20),
        new TaskData(10005,TaskType.PassLevel,100,24),new TaskData(10006,TaskType.PassLevel,120,28),new TaskData(10007,TaskType.PassLevel,140,32),new TaskData(10008,TaskType.PassLevel,160,36),
        new TaskData(10009,TaskType.PassLevel,180,40),new TaskData(20001,TaskType.DestroyItem,500,10,new BaseItemData(0,0,1)),new TaskData(20002,TaskType.DestroyItem,1000,25,new BaseItemData(0,0,1)),
        new TaskData(20003,TaskType.DestroyItem,2000,50,new BaseItemData(0,0,1)),new TaskData(20004,TaskType.DestroyItem,10,10,new BaseItemData(8,0,1)),new TaskData(20005,TaskType.DestroyItem,30,25,new BaseItemData(8,0,1)),
        new TaskData(20006,TaskType.DestroyItem,60,40,new BaseItemData(8,0,1)),new TaskData(20007,TaskType.DestroyItem,100,60,new BaseItemData(8,0,1)),new TaskData(20008,TaskType.PurchaseTime,1,50),
        new TaskData(30001,TaskType.PurchaseTime,3,150),new TaskData(30002,TaskType.PurchaseTime,5,250),new TaskData(30003,TaskType.PurchaseTime,10,500)};

    /// <summary>
    /// Top leaderboard rows from the last LOAD_LEADERBOARD_HIGH_LEVELS message; while null,
    /// RefreshRank leaves the rank page in its unconnected layout.
    /// </summary>
    List<RankItemData> m_DataList;
    RefreshableScrollRect rankScrollView;
    LoopScrollView rankLoopScrollView;
    LoopScrollView taskLoopScrollView;
    SliderControl sliderControl;
    Transform UnConnectionTrans;
    Transform ConnectionTrans;
    Transform rankLoading;

    Transform playerRankItemTrans;
    RankItem playerRankItem;
    /// <summary>
    /// The player's own leaderboard entry; stays null until LOAD_PLAYER_LEADERBOARD_HIGH_LEVELS
    /// parses, and is then kept across refreshes.
    /// </summary>
    RankItemData playerRankData = null;

    GameObject objFreeCoins;
    /// <summary>
    /// Daily cap on free-coin videos; RefreshVideo shows the count as "n/3" and disables the watch
    /// button once today's count reaches it.
    /// </summary>
    public const int MAX_WATCH_TIMES = 3;
    Button btn_FBInvite;

    public GameMainPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        // Subscribes this page to the names in m_MessageList; OnMessage only has cases for those.
        Controller.Instance.RegisterViewCommand(this, m_MessageList.ToArray());

        // Every lookup below uses a fixed hierarchy path; if a child in the prefab is renamed,
        // Find returns null and the chained GetComponent call throws.
        btn_connect = transform.Find("MiddlePanel/Pages/Rank/UnConnection/Button-connect").GetComponent<Button>();
        btn_connect.onClick.AddListener(OnConnectionClick);

        btn_freecoins = transform.Find("TopBarPage/Frame/Button-coins").GetComponent<Button>();
        btn_settings = transform.Find("TopBarPage/Frame/Button-settings").GetComponent<Button>();

        btn_freecoins.onClick.AddListener(OnCoinsClick);
        btn_settings.onClick.AddListener(OnSettingsClick);

        objFreeCoins = transform.Find("MiddlePanel/Pages/Shop/Scroll View/Viewport/Content/FreeCions").gameObject;

        btn_FBInvite = transform.Find("MiddlePanel/Pages/Rank/Button-FBInvite").GetComponent<Button>();
        btn_FBInvite.onClick.AddListener(OnFBInviteClick);

        btn_watchVideo = transform.Find("MiddlePanel/Pages/Video/Frame/Button-watch").GetComponent<Button>();
        btn_watchVideoTime = transform.Find("MiddlePanel/Pages/Video/Frame/Button-remain");

        tex_watchVideoTimes = transform.Find("MiddlePanel/Pages/Video/Frame/remainTimes").GetComponent<Text>();
        tex_watchVideoRewardCoins = transform.Find("MiddlePanel/Pages/Video/Frame/content/Text").GetComponent<Text>();
        tex_watchVideoTime = btn_watchVideoTime.Find("Text").GetComponent<Text>();

        btn_watchVideo.onClick.AddListener(OnFreeCoinsVideoClick);

        sliderControl = transform.Find("MiddlePanel").GetComponent<SliderControl>();
        coinsText = transform.Find("TopBarPage/Frame/Button-coins/Text").GetComponent<Text>();
        starsText = transform.Find("TopBarPage/Frame/Button-stars/Text").GetComponent<Text>();

        headImage = gameObject.GetComponent<HeadImage>();
        //---初始化操作


        InitHomePage();
        // InitRankPage must run before any Refresh or OnMessage, because RefreshRank and the
        // login-failure case use ConnectionTrans, UnConnectionTrans, rankLoading and
        // playerRankItem, which it sets.
        InitRankPage();
    }

    public override void Active()
    {
        base.Active();

        LevelManager.Instance.GameState = GameState.HOME_PAGE;
        (AppFacade.Instance.GetManager<SDKManager>("SDKManager")).CallSDK(SDK.SDK_ID.SHOW_VIDEOAD);
        sliderControl.ScrollToDefaultIndex();

        // These three subscriptions are removed in Hide; each Active needs a matching Hide, or the
        // handlers are added twice and fire twice.
        GlobalDelegate.OnHomeButtonSelect += OnHomeButtonChanged;
        FBAgent.main.onLogin.AddListener(RefreshFBObject);
        FBAgent.main.onLogout.AddListener(RefreshFBObject);

        //引导第一次进入选关界面
        int launchTime = InitScript.GetLaunchTime();
        int currentLevel = InitScript.GetCurrentLevel();
        // The first-time guide runs only from the second launch on, below level 40, and only once,
        // since the mask is set right after it starts; this branch skips the login-streak
        // bookkeeping and reward page for this activation.
        if (currentLevel < 40 && launchTime > 1 && !InitScript.GetUIGuideMask("BigLevelToSmallLevel"))
        {
            UIGuideManager.UIGuideInfo uiGuideInfo = new UIGuideManager.UIGuideInfo();

            // The second guide step targets the current level's button on the small-level page,
            // e.g. current level 12 gives ".../Content/level12/level".
            string strNext = "NormalRoot/SmallLevelPage(Clone)/Scroll View/Viewport/Content/level"
                 + InitScript.GetCurrentLevel() + "/level";

            uiGuideInfo.sequence = new string[] { "NormalRoot/GameMainPage(Clone)/MiddlePanel/Pages/Home/Scroll View/Viewport/Content/Level/Button"
                        ,strNext        };
            UIGuideManager.main.Guide(uiGuideInfo);
            InitScript.SetUIGuideMask("BigLevelToSmallLevel", true);

        }
        else
        {
            // Streak bookkeeping runs only while InitScript reports no launch recorded for today;
            // the flag is set first, so later activations on the same day skip it.
            if (!InitScript.IsContinueLoginRewardLaunch(DateTime.Now))
            {
                InitScript.SetContinueLoginRewardLaunch(DateTime.Now, true);

                // A launch on the previous day adds one to both streak counters and logs an event;
                // any gap resets both.
                bool launchedYesterday = InitScript.IsLaunchGameSomeday(DateTime.Now.AddDays(-1));

                if (launchedYesterday)
                {
                    InitScript.AddContinueLoginRewardDays();
                    InitScript.AddContinuousLoginDays();
                    (AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager")).ContinuousLoginTapper();
                }
                else
                {
                    InitScript.ResetContinueLoginRewardDays();
                    InitScript.ResetContinuousLoginDays();
                }
            }

            //登陆信号送金币界面
            if (!InitScript.GetContinueLoginRewardGot(DateTime.Now))
            {
                // Checked on every activation, so the reward page keeps reappearing until today's
                // reward is marked as collected.
                TTUIPage.ShowPage<LoginRewardPage>();
            }
        }
    }


    public override void Hide()
    {
        // Undoes what Active added, so the tab handler and login listeners do not run while the
        // page is hidden.
        GlobalDelegate.OnHomeButtonSelect -= OnHomeButtonChanged;
        base.Hide();
        FBAgent.main.onLogin.RemoveListener(RefreshFBObject);
        FBAgent.main.onLogout.RemoveListener(RefreshFBObject);
        // HIDE_VIDEOAD is sent only when ads have not been removed, while Active sends
        // SHOW_VIDEOAD every time.
        if (!InitScript.GetRemoveAds())
        {
            (AppFacade.Instance.GetManager<SDKManager>("SDKManager")).CallSDK(SDK.SDK_ID.HIDE_VIDEOAD);
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        // Each call redraws from stored state; RefreshVideo may also restart the countdown
        // coroutine.
        RefreshTexts();
        RefreshBigLevels();
        RefreshVideo();

        RefreshRank();
        RefreshFBObject();
    }


    /// <summary>
    /// Index of the last selected tab; OnHomeButtonChanged compares against it so that per-tab work
    /// runs only when a tab is entered.
    /// </summary>
    int currentPageIndex = 0;
    /// <summary>
    /// 刷新本页面FB按钮是否显示
    /// </summary>
    void RefreshFBObject()
    {
        // Also used directly as the onLogin and onLogout listener, so it reads the current login
        // state again instead of relying on the event.
        bool isLogin = FBAgent.main.IsLoggedIn();
        RefreshFBObject(isLogin);
    }

    void RefreshFBObject(bool isLogin)
    {
        btn_FBInvite.gameObject.SetActive(isLogin);
    }
    void OnFBInviteClick()
    {
        // Reachable only while logged in, because RefreshFBObject hides the button otherwise.
        FBAgent.main.AppRequestWithAppNonUsers();
    }

    void InitHomePage()
    {
        Transform homePage = transform.Find("MiddlePanel/Pages/Home");
        // Collects every BigLevel under the home content once; RefreshBigLevels then iterates this
        // cached array and does nothing while it is null.
        bigLevels = homePage.Find("Scroll View/Viewport/Content").GetComponentsInChildren<BigLevel>();
        RefreshBigLevels();
    }

    void RefreshVideo()
    {
        // The shown reward is a fixed 20, matching the intValue the editor path sends in its
        // simulated finished-video message.
        tex_watchVideoRewardCoins.text = 20.ToString();
        int times = InitScript.GetFreeCoinsVideoTimesSomeday(DateTime.Now);

        tex_watchVideoTimes.text = string.Format("{0}/{1}", times, MAX_WATCH_TIMES);

        // Panel states: daily cap reached, the watch button is shown but disabled; video available
        // and cooldown over, it is enabled; cooldown running, the countdown button replaces it; no
        // video, it is shown disabled.
        if (times >= MAX_WATCH_TIMES)
        {
            btn_watchVideoTime.gameObject.SetActive(false);
            btn_watchVideo.gameObject.SetActive(true);
            btn_watchVideo.interactable = false;
            return;
        }

        //Application.isEditor 用于测试 自身在后台   video 没有东西返回 为false  导致不可点击
        if (FruitGarden.ADState.hasVideo("main") || Application.isEditor)
        {
            // The cooldown is stored as ticks; e.g. 90.7 seconds left gives TotalSeconds 90.7,
            // which the cast truncates to 90 for the countdown.
            long nextCanWatchTicks = InitScript.GetNextCanWatchFreeCoinsTimes();
            long nowTicks = DateTime.Now.Ticks;

            if (nowTicks >= nextCanWatchTicks)
            {
                btn_watchVideo.gameObject.SetActive(true);
                btn_watchVideo.interactable = true;
                btn_watchVideoTime.gameObject.SetActive(false);
            }
            else
            {
                btn_watchVideoTime.gameObject.SetActive(true);
                btn_watchVideo.gameObject.SetActive(false);

                TimeSpan timeSpan = new TimeSpan(nextCanWatchTicks - nowTicks);
                // Stopping first keeps repeated refreshes from running several countdowns on the
                // same label; the coroutine lives on the label, so hiding btn_watchVideoTime also
                // ends it.
                tex_watchVideoTime.StopAllCoroutines();
                tex_watchVideoTime.StartCoroutine(nextWatchFreeCoinsVideoTimer((int)timeSpan.TotalSeconds));
            }
        }
        else
        {
            btn_watchVideoTime.gameObject.SetActive(false);
            btn_watchVideo.gameObject.SetActive(true);
            btn_watchVideo.interactable = false;
            return;

        }
    }

    /// <summary>
    /// Counts down once per real-time second, e.g. 125 shows "02:05", "02:04" … "00:00" (126
    /// updates), then waits half a second and calls RefreshVideo so the button can come back; the
    /// loop also ends early once the page object is no longer active itself.
    /// </summary>
    IEnumerator nextWatchFreeCoinsVideoTimer(int totalSeconds)
    {
        while (totalSeconds >= 0 && gameObject.activeSelf)
        {
            int min = (totalSeconds / 60);
            int second = totalSeconds % 60;

            tex_watchVideoTime.text = string.Format("{0:D2}:{1:D2}", min, second);

            totalSeconds--;
            yield return new WaitForSecondsRealtime(1f);
        }

        yield return new WaitForSeconds(0.5f);
        RefreshVideo();
    }


    /// <summary>
    /// click the free coins video
    /// </summary>
    void OnFreeCoinsVideoClick()
    {
        int times = InitScript.GetFreeCoinsVideoTimesSomeday(DateTime.Now);

        // Every branch ends in RefreshVideo, so the panel shows the new count or cooldown whether
        // or not a video was started.
        if (FruitGarden.ADState.hasVideo("main") || Application.isEditor)
        {
            if (times <= MAX_WATCH_TIMES)
            {
                FruitGarden.ADState.ShowVideo("main");
                //非安卓手机播完直接结算
                if (Application.isEditor)
                {
                    // The hand-built JSON has the shape of an SDK message: the finished-video
                    // event id and a value of 20, passed straight to SDKManager.
                    string str = @"{""ID"":" + (int)FruitGarden.SDK.SDK_ID.Event_VIDEO_FINISHED + @",""intValue"":" + 20 + @"}";
                    AppFacade.Instance.GetManager<SDKManager>("SDKManager").OnSDKMessage(str);
                }

                // The watch count and the cooldown are recorded right after ShowVideo is called,
                // not when the video ends.
                InitScript.AddTotalFreeCoinsVideoTimes(1);

                //GA统计观看次数
                (AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager")).TapperVideoTimes();

                // E.g. a watch at 10:00 blocks the button until 10:15, and the RefreshVideo call
                // below shows that countdown at once.
                DateTime nextCanWatchTime = DateTime.Now.AddMinutes(15);
                InitScript.SetNextCanWatchFreeCoinsTimes(nextCanWatchTime);

                RefreshVideo();
            }
            else
            {
                RefreshVideo();

            }
        }
        else
        {
            RefreshVideo();
        }
    }

    public void RefreshTexts()
    {
        //现在拥有的钱
        RefreshRewardsStars();
        coinsText.text = InitScript.GetCoinsCount().ToString();
    }

    public void RefreshBigLevels()
    {
        if (bigLevels == null) return;
        for (int i = 0; i < bigLevels.Length; i++)
        {
            bigLevels[i].Refresh();
        }
    }

    void InitRankPage()
    {
        Transform rank = transform.Find("MiddlePanel/Pages/Rank");

        playerRankItemTrans = rank.Find("PlayerRankItem");
        playerRankItem = playerRankItemTrans.GetComponent<RankItem>();

        rankScrollView = rank.Find("Scroll View").GetComponent<RefreshableScrollRect>();
        rankLoopScrollView = rank.Find("Scroll View").GetComponent<LoopScrollView>();
        taskLoopScrollView = transform.Find("MiddlePanel/Pages/Task/Scroll View").GetComponent<LoopScrollView>();

        UnConnectionTrans = rank.Find("UnConnection");
        rankLoading = UnConnectionTrans.Find("loading");
        // The rank page starts unconnected: the connect area is visible and the loading object and
        // list are hidden, until RefreshRank sees data.
        rankLoading.gameObject.SetActive(false);
        // The connected view is the scroll view itself, so RefreshRank and the login-failure case
        // toggle it directly.
        ConnectionTrans = rankScrollView.transform;
        UnConnectionTrans.gameObject.SetActive(true);
        ConnectionTrans.gameObject.SetActive(false);
    }

    void OnConnectionClick()
    {
        // In the editor, sample leaderboard JSON is sent through the message system first, so
        // OnMessage and RefreshRank run without the SDK.
        if (Application.isEditor)
        {
            string jsonString = "[{\"rank\":1,\"score\":\"196\",\"imageUrl\":\"content:// com.google.android.gms.games.background/ images/ 6d5c071d/ 402\",\"userName\":\"SampleGamer0001\", \"playerId\":\"g1\"},{\"rank\":2,\"score\":\"195\",\"imageUrl\":\"content:// com.google.android.gms.games.background/ images/ 6d5c071d/ 402\",\"userName\":\"SampleGamer0001\", \"playerId\":\"g2\"},{\"rank\":3,\"score\":\"194\",\"imageUrl\":\"content:// com.google.android.gms.games.background/ images/ 6d5c071d/ 402\",\"userName\":\"SampleGamer0001\", \"playerId\":\"g3\"},{\"rank\":4,\"score\":\"193\",\"imageUrl\":\"content:// com.google.android.gms.games.background/ images/ 6d5c071d/ 402\",\"userName\":\"SampleGamer0001\", \"playerId\":\"g4\"},{\"rank\":5,\"score\":\"190\",\"imageUrl\":\"content:// com.google.android.gms.games.background/ images/ 6d5c071d/ 402\",\"userName\":\"SampleGamer0001\", \"playerId\":\"g5\"}]";
            AppFacade.Instance.SendMessageCommand("LOAD_LEADERBOARD_HIGH_LEVELS", jsonString);
            string playerJson = "{\"rank\":50,\"score\":\"200\",\"imageUrl\":\"content:// com.google.android.gms.games.background/ images/ 6d5c071d/ 402\",\"userName\":\"SampleGamer0001\", \"playerId\":\"g3\"}";
            AppFacade.Instance.SendMessageCommand("LOAD_PLAYER_LEADERBOARD_HIGH_LEVELS", playerJson);
        }
        // A hidden connect button is also the signal OnHomeButtonChanged uses to reload the
        // leaderboard on later visits to the rank tab.
        btn_connect.gameObject.SetActive(false);
        rankLoading.gameObject.SetActive(true);

        SDKData loadingData = new SDKData();
        loadingData.ID = SDK.SDK_ID.START_LOADING_GPGS_LEADERBOARD;
        // Passes the current level minus one, e.g. level 15 sends 14; OnHomeButtonChanged sends
        // the same three requests, so keep both in step.
        loadingData.intValue = (InitScript.GetCurrentLevel() - 1);
        AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(loadingData.ID, loadingData));

        SDKData centeredData = new SDKData();
        centeredData.ID = SDK.SDK_ID.READ_LEADERBOARD_PLAYER_CENTERED;
        centeredData.stringValue = "high_level";
        AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(centeredData.ID, centeredData));

        SDKData topScoresData = new SDKData();
        topScoresData.ID = SDK.SDK_ID.READ_LEADERBOARD_TOP_SCORES;
        topScoresData.stringValue = "high_level";
        AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(topScoresData.ID, topScoresData));

    }

    void OnCoinsClick()
    {
        GlobalDelegate.OnButtonClick();
        // Page 1 is the tab that OnHomeButtonChanged handles as the shop.
        sliderControl.ScrollToIndex(1, false);
    }

    /// <summary>
    /// setting panel
    /// </summary>
    void OnSettingsClick()
    {
        PribeZa.UI.TTUIPage.ShowPage<SettingsPage>();
    }

    void ShowOffer(int taskType, string page)
    {
        // Calls a static method on the Android side through SDKManager's AndroidCall; any
        // exception is logged and not rethrown.
        try
        {
            (AppFacade.Instance.GetManager<SDKManager>("SDKManager")).AndroidCall.CallStatic("showOffer", taskType, page);
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
    }


    public override void OnMessage(IMessage message)
    {
        switch (message.Name)
        {
            case "LOAD_PLAYER_LEADERBOARD_HIGH_LEVELS":
                // The body must be a JSON string; any other type becomes null and only a warning
                // is logged.
                string playerJson = message.Body as string;
                if (playerJson == null)
                {
                    Debug.LogWarning("jsonstring is null.");
                    return;
                }
                try
                {
                    // A parse failure is logged and leaves the earlier playerRankData in place.
                    playerRankData = Newtonsoft.Json.JsonConvert.DeserializeObject<RankItemData>(playerJson);
                    RefreshRank();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.StackTrace);
                }
                break;
            case "LOAD_LEADERBOARD_HIGH_LEVELS":
                string jsonString = message.Body as string;
                if (jsonString == null)
                {
                    Debug.LogWarning("jsonstring is null.");
                    return;
                }
                // Replaces the whole list; RefreshRank then switches the page to the connected
                // view.
                m_DataList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RankItemData>>(jsonString);
                RefreshRank();

                break;


            case "COINS_CHANGE":
                RefreshTexts();


                break;


            case "REWARDS_STARS_CHAGED":
                RefreshRewardsStars();
                break;
            case "LOGIN_GOOGLE_PLAY_FAILED":
                // Returns the rank page to its starting unconnected layout with the connect button
                // shown, so later tab switches stop requesting data until the player connects
                // again.
                ConnectionTrans.gameObject.SetActive(false);
                UnConnectionTrans.gameObject.SetActive(true);
                btn_connect.gameObject.SetActive(true);
                rankLoading.gameObject.SetActive(false);
                //设置显示
                break;
            case "ON_BACK_PRESS":
                break;
            case "SCROLL_TO_INDEX_PAGE":
                // The body must be a boxed int; any other type makes the cast throw.
                sliderControl.ScrollToIndex((int)message.Body, false);
                break;
            default:
                break;
        }

    }

    void RefreshRank()
    {
        // The list and the player row are drawn independently, so their two messages may arrive in
        // either order.
        if (m_DataList != null)
        {
            ConnectionTrans.gameObject.SetActive(true);
            UnConnectionTrans.gameObject.SetActive(false);
            rankLoopScrollView.Data(m_DataList);
        }

        if (playerRankData != null)
        {
            playerRankItem.SetData(playerRankData);
            // The player's row always shows "You" rather than the name from the JSON.
            playerRankItem.SetPlayerName("You");
            int index = InitScript.GetPlayerHeadImageIndex(playerRankData.playerId);

            // The sprite index is stored per playerId; a value outside 0..HeadImageCount-1 is
            // replaced by a random one and saved, e.g. with 8 sprites a stored 9 becomes one of
            // 0–7 and stays the same on later refreshes.
            if (index <0 || index >=headImage.HeadImageCount)
            {
                index = UnityEngine.Random.Range(0, headImage.HeadImageCount);
                InitScript.SetPlayerHeadImageIndex(playerRankData.playerId, index);
            }

            playerRankItem.SetImageSprite(headImage.GetSpriteByIndex(index));
        }
    }



    void OnBackClick()
    {
        GlobalDelegate.OnButtonClick();
        (AppFacade.Instance.GetManager<SDKManager>("SDKManager")).CallSDK(SDK.SDK_ID.NATIVE_HOME);

    }

    static Dictionary<string, int> appInfoDic;




    public void RefreshRewardsStars()
    {
        // Sums stored stars for levels 0 through maxLevel inclusive and counts negative values as
        // 0, e.g. maxLevel 2 with counts 3, -1, 2 shows "5/6".
        int sum = 0;
        int maxLevel = InitScript.GetMaxLevel();
        int total = maxLevel * 3;

        for (int i = 0; i <= maxLevel; i++)
        {
            int star = InitScript.GetStarCount(i);
            if (star < 0) star = 0;

            sum += star;

        }

        starsText.text = sum.ToString() + "/" + total.ToString();
    }

    public void OnHomeButtonChanged(Button button, int index)
    {
        if (index == 3)//paihang button
        {
            if (currentPageIndex != index)
            {
                Debug.Log("从其他页面切换到rank页面");
                // The leaderboard is reloaded on entering the rank tab only after connect has been
                // pressed; before that the unconnected page stays as it is.
                if (!btn_connect.gameObject.activeSelf)
                {

                    SDKData loadingData = new SDKData();
                    loadingData.ID = SDK.SDK_ID.START_LOADING_GPGS_LEADERBOARD;
                    loadingData.intValue = InitScript.GetCurrentLevel() - 1;
                    AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(loadingData.ID, loadingData));

                    SDKData centeredData = new SDKData();
                    centeredData.ID = SDK.SDK_ID.READ_LEADERBOARD_PLAYER_CENTERED;
                    centeredData.stringValue = "high_level";
                    AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(centeredData.ID, centeredData));

                    SDKData topScoresData = new SDKData();
                    topScoresData.ID = SDK.SDK_ID.READ_LEADERBOARD_TOP_SCORES;
                    topScoresData.stringValue = "high_level";
                    AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(new MsgInfo(topScoresData.ID, topScoresData));

                }
            }
        }

        else if (index == 4)
        {
            if (currentPageIndex != index)
            {
                // The task data is bound again on every entry to the tab.
                taskLoopScrollView.Data(tasklist);
            }

        }
        else if (index == 1)
        {
            if (currentPageIndex != index)
            {
                // On entering the shop, the free-coins item is shown only when an offer is
                // available, and the visit is counted and sent as an event.
                objFreeCoins.SetActive(ADState.hasOffer(0, true));
                InitScript.AddTotalPageOpenTimes("shop");
                (AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager")).TapperEnterPage("shop");

            }
        }
        // Updated for every index, including tabs with no entry work, so coming back to a tab
        // counts as entering it again.
        currentPageIndex = index;



    }

}
