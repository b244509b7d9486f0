/*
 * Sends analytics events through a static trackEvent call on an Android Java class. Callers report
 * a game event, such as a level passed, the shop opened, coins bought or time played. SendEvent
 * looks up that event's ID and mark type in eventlist, asks CheckNeedToSend whether it may go out,
 * saves a mark in PlayerPrefs through SetSendMark and then calls TrackEvent. Single events are
 * sent only once while their mark stays saved. SingleAndReset and RepeatAndReset events go once
 * per calendar day, and Repeat events go every time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TapperEventManager : Manager
{
    /// <summary>
    /// Created in Start. If TrackEvent runs before that, the null reference is caught and only
    /// logged.
    /// </summary>
    AndroidJavaClass AdjustTapper;
    SDKManager m_SDKMgr;

    /// <summary>
    /// Prefix shared by every PlayerPrefs key this class writes, which keeps its send marks apart
    /// from other saved values.
    /// </summary>
    readonly string KEY = "/!TAPPEREVENTMANGER~/";
    /// <summary>
    /// Maps each event name used by the methods below to its mark type and to the ID that is
    /// actually sent. SendEvent only logs a warning for a name that is not listed here.
    /// </summary>
    readonly Dictionary<string, TapperEventDataBase> eventlist = new Dictionary<string, TapperEventDataBase>
    {
        {"user_main",new TapperEventDataBase(MarkType.Single,"ub3dvx")},//游戏启动
        {"user_game",new TapperEventDataBase(MarkType.Single,"aqytat")},//点击start btn
        {"video_user",new TapperEventDataBase(MarkType.SingleAndReset,"wii8gx")},//每天看1次视频
        {"video_times",new TapperEventDataBase(MarkType.Repeat,"yueh4j")},//每次看视频

        {"time_3min",new TapperEventDataBase(MarkType.RepeatAndReset,"v4u4ka")},//每次游戏3分钟
        {"time_5min",new TapperEventDataBase(MarkType.RepeatAndReset,"hlyjjf")},//每次游戏5分钟
        {"time_15min",new TapperEventDataBase(MarkType.RepeatAndReset,"n9v0q0")},//每次游戏15分钟
        {"time_30min",new TapperEventDataBase(MarkType.RepeatAndReset,"96e229")},//每次游戏30分钟

        {"daily login_3",new TapperEventDataBase(MarkType.Repeat,"jzuwb6")},//连续登录3天
        {"daily login_5",new TapperEventDataBase(MarkType.Repeat,"3ntp1n")},//连续登录5天
        {"daily login_7",new TapperEventDataBase(MarkType.Repeat,"vbmwt1")},//连续登录7天

        {"pass lv_1",new TapperEventDataBase(MarkType.Single,"7kayfx")},
        {"pass lv_5",new TapperEventDataBase(MarkType.Single,"x9vrgj")},
        {"pass lv_10",new TapperEventDataBase(MarkType.Single,"61b9fo")},
        {"pass lv_50",new TapperEventDataBase(MarkType.Single,"9r4xmc"  )},
        {"pass lv_100",new TapperEventDataBase(MarkType.Single,"hfcz4r")},
        {"pass lv_150",new TapperEventDataBase(MarkType.Single,"ya5jku")},
        {"pass lv_200",new TapperEventDataBase(MarkType.Single,"jsyl5s")},

        {"open shop_1",new TapperEventDataBase(MarkType.Single,"pr7ruz")},
        {"open shop_5",new TapperEventDataBase(MarkType.Single,"cy7o99")},
        {"open shop_10",new TapperEventDataBase(MarkType.Single,"wn3pe6")},
        {"open shop_15",new TapperEventDataBase(MarkType.Single,"infagt")},

        {"gold_100 times",new TapperEventDataBase(MarkType.Repeat,"bnpx5x")},//每次点击金币100购买
        {"gold_100 user",new TapperEventDataBase(MarkType.SingleAndReset,"gowlm0")},//每天点击金币100
        {"gold_525 times",new TapperEventDataBase(MarkType.Repeat,"1kg9i0")},//每次点击金币525购买
        {"gold_525 user",new TapperEventDataBase(MarkType.SingleAndReset,"rn25jv")},//每天点击金币525

        {"gold_1100 times",new TapperEventDataBase(MarkType.Repeat,"hgt3kv")},//每次点击金币1100购买
        {"gold_1100 user",new TapperEventDataBase(MarkType.SingleAndReset,"fye5ez")},//每天点击金币1100


        {"gold_5200 times",new TapperEventDataBase(MarkType.Repeat,"awfn9d")},
        {"gold_5200 user",new TapperEventDataBase(MarkType.SingleAndReset,"6x840i")},

        {"gold_9800 times",new TapperEventDataBase(MarkType.Repeat,"hpevu7")},
        {"gold_9800 user",new TapperEventDataBase(MarkType.SingleAndReset,"aoywkw")},

        {"free coins user",new TapperEventDataBase(MarkType.Repeat,"i0d02j")},


        {"buy prop coins_1",new TapperEventDataBase(MarkType.Single,"b1bz4r")},//使用金币购买道具1次
        {"buy prop coins_3",new TapperEventDataBase(MarkType.Single,"3bhpo4")},
        {"buy prop coins_6",new TapperEventDataBase(MarkType.Single,"ovgnss")},
        {"buy prop coins_12",new TapperEventDataBase(MarkType.Single,"e8dsg3")},

        {"pay 1_user",new TapperEventDataBase(MarkType.Single,"26jpoc")},
        {"pay 2_user",new TapperEventDataBase(MarkType.Single,"p5jvdh")},
        {"pay 3_user",new TapperEventDataBase(MarkType.Single,"iekmpl")},
        {"pay 4_user",new TapperEventDataBase(MarkType.Single,"pgzx2r")},
        {"pay 5_user",new TapperEventDataBase(MarkType.Single,"83ygia")},

        {"watch time_3s",new TapperEventDataBase(MarkType.SingleAndReset,"6iiiav")},//打开金币商店3s关闭
        {"watch time_10s",new TapperEventDataBase(MarkType.SingleAndReset,"6ar3c2")},//10s
        {"watch time_17s",new TapperEventDataBase(MarkType.SingleAndReset,"cf6ov5")},//17s


        {"pay user lv20",new TapperEventDataBase(MarkType.Single,"q25rio")},
        {"pay user lv40",new TapperEventDataBase(MarkType.Single,"3urymf")},
        {"pay user lv60",new TapperEventDataBase(MarkType.Single,"j5vr2t")},

        {"pay user lv80",new TapperEventDataBase(MarkType.Single,"m9nkn5")},
        {"pay user lv100",new TapperEventDataBase(MarkType.Single,"o2aq9x")},

        {"gold300_lv25",new TapperEventDataBase(MarkType.Single,"3vtr3i")},
        {"gold300_lv50",new TapperEventDataBase(MarkType.Single,"5ovkag")},
        {"gold300_lv75",new TapperEventDataBase(MarkType.Single,"cp6dv9")},
        {"gold300_lv100",new TapperEventDataBase(MarkType.Single,"9p5j7m")},
        {"gold300_lv150",new TapperEventDataBase(MarkType.Single,"amgkvg")},

        {"daily_times",new TapperEventDataBase(MarkType.Single,"ndu66c")},
        {"daily_video",new TapperEventDataBase(MarkType.Single,"4vzdyo")},

        {"continue_times",new TapperEventDataBase(MarkType.Single,"r1iima")},
        {"continue_gold",new TapperEventDataBase(MarkType.Single,"cjhxxg")},
        {"continue_video",new TapperEventDataBase(MarkType.Single,"6sfeja")},

    };


    private void Start()
    {
        m_SDKMgr =  AppFacade.Instance.GetManager<SDKManager>("SDKManager");
        AdjustTapper = new AndroidJavaClass("com.unity3d.android.AdjustTapper");
    }

    public void TrackEvent(string eventID)
    {
        try
        {
            // Any exception from the Java side is logged by its message and not rethrown, so the
            // caller carries on.
            AdjustTapper.CallStatic("trackEvent", eventID);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }






    /// <summary>
    /// Only VideoTimes has a case, so any other event type sends nothing.
    /// </summary>
    public void Tapper(TapperEventType eventType)
    {
        switch (eventType)
        {
            case TapperEventType.VideoTimes://每次观看视频
                TapperVideoTimes();
                break;
        }
    }

    public void SendEvent(string eventName)
    {
        TapperEventDataBase markdata = null;
        // For an unknown name nothing is marked or sent.
        if (eventlist.TryGetValue(eventName, out markdata))
        {
            if (CheckNeedToSend(markdata.eventID, markdata.markType))
            {
                // The mark is written before sending. If TrackEvent then fails, the event still
                // counts as sent and is not retried.
                SetSendMark(markdata.eventID, markdata.markType);
                Debug.Log("打点ID:" + markdata.eventID);
                TrackEvent(markdata.eventID);
            }
        }
        else
        {
            Debug.LogWarning(string.Format("event id {0} not found.", eventName));
        }

    }


    /// <summary>
    /// Repeat always passes, and Single passes until its key has been set. The two daily types add
    /// today's short date to the key, so they pass again on a new day. For example, a
    /// SingleAndReset event sent today stores [KEY][id][today]=1, while tomorrow's lookup builds a
    /// different key and reads the default 0.
    /// </summary>
    public bool CheckNeedToSend(string eventID, MarkType type)
    {
        switch (type)
        {
            case MarkType.Repeat:
                return true;
            case MarkType.RepeatAndReset:
            case MarkType.SingleAndReset:
                return PlayerPrefs.GetInt(string.Format("[{0}][{1}][{2}]", KEY, eventID, DateTime.Now.ToShortDateString()), 0) == 0;
            case MarkType.Single:
                return PlayerPrefs.GetInt(string.Format("[{0}][{1}]", KEY, eventID), 0) == 0;
        }
        // Reached only for a type not listed above, which is treated as sendable.
        return true;
    }

    /// <summary>
    /// These keys must match the ones read in CheckNeedToSend exactly. Repeat writes nothing, so it
    /// is never blocked.
    /// </summary>
    void SetSendMark(string eventID, MarkType type)
    {
        switch (type)
        {
            case MarkType.Repeat:
                return;
            case MarkType.RepeatAndReset:
            case MarkType.SingleAndReset:
                PlayerPrefs.SetInt(string.Format("[{0}][{1}][{2}]", KEY, eventID, DateTime.Now.ToShortDateString()), 1);
                break;
            case MarkType.Single:
                PlayerPrefs.SetInt(string.Format("[{0}][{1}]", KEY, eventID), 1);
                break;
        }
    }






    public void TapperVideoTimes()
    {
        // When InitScript reports a count of 1 for today, the once-per-day video_user event is
        // sent as well. video_times is sent on every call.
        if (InitScript.GetFreeCoinsVideoTimesSomeday(System.DateTime.Now) == 1) //第一次观看广告
        {
            SendEvent("video_user");
        }
        SendEvent("video_times");//每次观看广告
    }


    //开始游戏打点
    public void TapperStartLevel(int level)
    {
        // user_game is a Single event, so replaying level 1 still sends it only once.
        if (level == 1) //只有第一次提交
        {
            SendEvent("user_game");
        }
    }

    //通关打点
    public void TapperFinishLevel(int level)
    {
        // The thresholds are cumulative. Finishing level 60 tries lv_1, lv_5, lv_10 and lv_50, and
        // skips any that are already marked, so jumping past several thresholds still sends each
        // one that was missed.
        if (level >= 1)
        {
            SendEvent("pass lv_1");
        }
        if (level >= 5)
        {
            SendEvent("pass lv_5");
        }
        if (level >= 10)
        {
            SendEvent("pass lv_10");
        }
        if (level >= 50)
        {
            SendEvent("pass lv_50");
        }
        if (level >= 100)
        {
            SendEvent("pass lv_100");
        }
        if (level >= 150)
        {
            SendEvent("pass lv_150");
        }
        if (level >= 200)
        {
            SendEvent("pass lv_200");
        }
        // These milestones use the coin balance at the time of the call and are checked only while
        // it is at least 300.
        if (InitScript.GetCoinsCount() >= 300)
        {
            if (level >= 25)
                SendEvent("gold300_lv25");
            if (level >= 50)
                SendEvent("gold300_lv50");
            if (level >= 75)
                SendEvent("gold300_lv75");
            if (level >= 100)
                SendEvent("gold300_lv100");
            if (level >= 150)
                SendEvent("gold300_lv150");
        }

    }

    public void PayUserFinishLevel()
    {
        // The level is read from InitScript rather than passed in, and nothing is sent until at
        // least one payment has been recorded.
        int level = InitScript.GetCurrentLevel();
        if (InitScript.GetTotalPayTimes() > 0)
        {
            if (level >= 20)
            {
                SendEvent("pay user lv20");
            }
            if (level >= 40)
            {
                SendEvent("pay user lv40");
            }
            if (level >= 60)
            {
                SendEvent("pay user lv60");
            }
            if (level >= 80)
            {
                SendEvent("pay user lv80");
            }
            if (level >= 100)
            {
                SendEvent("pay user lv100");
            }
        }
    }



    public void TapperEnterPage(string page)
    {
        switch (page)
        {
            case "home":
                SendEvent("user_main"); //进入首页
                break;
            case "shop":
                // Uses the saved total of shop openings. A total of 7 tries open shop_1 and open
                // shop_5, and any already sent are skipped.
                int times = InitScript.GetTotalPageOpenTimes("shop");
                if (times >= 1)
                {
                    SendEvent("open shop_1");
                }
                if (times >= 5)
                {
                    SendEvent("open shop_5");
                }
                if (times >= 10)
                {
                    SendEvent("open shop_10");
                }
                if (times >= 15)
                {
                    SendEvent("open shop_15");
                }
                break;
        }
    }

    public void ContinuousLoginTapper()
    {
        // The login-streak events are Repeat, so a streak of 7 sends all three on every call.
        int day = InitScript.GetContinuousLoginDays();
        if (day >= 3)
        {
            SendEvent("daily login_3");
        }
        if (day >= 5)
        {
            SendEvent("daily login_5");
        }
        if (day >= 7)
        {
            SendEvent("daily login_7");
        }
    }

    //购买coins
    public void PurchaseTimesTapper()
    {

        // A payment count of 3 tries pay 1, pay 2 and pay 3, and each of these goes out at most
        // once.
        int count = InitScript.GetTotalPayTimes();
        if (count >= 1)
        {
            SendEvent("pay 1_user");

        }
        if (count >= 2)
        {
            SendEvent("pay 2_user");
        }
        if (count >= 3)
        {
            SendEvent("pay 3_user");
        }
        if (count >= 4)
        {
            SendEvent("pay 4_user");
        }
        if (count >= 5)
        {
            SendEvent("pay 5_user");
        }
    }

    public void PurchaseGoldTapper(string skuid)
    {
        // The events below depend only on the SKU, and unknown SKUs send nothing.
        switch (skuid)
        {
            // Each SKU sends a Repeat event on every purchase and a SingleAndReset event at most
            // once a day.
            case "g7_cpar1801039.coins.0099":
                SendEvent("gold_100 times");
                SendEvent("gold_100 user");
                break;
            case "g7_cpar1801039.coins.0499":
                SendEvent("gold_525 times");
                SendEvent("gold_525 user");
                break;
            case "g7_cpar1801039.coins.0999":
                SendEvent("gold_1100 times");
                SendEvent("gold_1100 user");
                break;
            case "g7_cpar1801039.coins.3999":
                SendEvent("gold_5200 times");
                SendEvent("gold_5200 user");
                break;
            case "g7_cpar1801039.coins.6999":
                SendEvent("gold_9800 times");
                SendEvent("gold_9800 user");
                break;
        }
    }


    public void FreeCoinClickTimes()
    {
        // free coins user is Repeat, so every call is sent.
        SendEvent("free coins user");
    }


    //购买道具次数（金币）
    public void BuyPropTimes()
    {
        // Milestones at 1, 3, 6 and 12 prop purchases with coins, each sent once.
        int count = InitScript.GetBuyPropTimes();
        if (count >= 1)
        {
            SendEvent("buy prop coins_1");
        }
        if (count >= 3)
        {
            SendEvent("buy prop coins_3");
        }
        if (count >= 6)
        {
            SendEvent("buy prop coins_6");
        }
        if (count >= 12)
        {
            SendEvent("buy prop coins_12");
        }
    }

    #region 游戏中打点
    //每次游戏时长
    public void GamePlayTimes(int min)
    {
        // min is whole minutes. The events are RepeatAndReset, which CheckNeedToSend handles like
        // SingleAndReset, so each threshold goes out at most once a day. For example, 20 minutes
        // tries the 3, 5 and 15 minute events.
        if (min >= 3)
        {
            SendEvent("time_3min");
        }
        if (min >= 5)
        {
            SendEvent("time_5min");
        }
        if (min >= 15)
        {
            SendEvent("time_15min");
        }
        if (min >= 30)
        {
            SendEvent("time_30min");
        }
    }

    //查看商店停留时间
    public void OpenShopPageTimes(int seconds)
    {
        // Each dwell threshold is sent at most once a day. For example, 12 seconds sends the 3s
        // and 10s events.
        if (seconds >= 3)
        {
            SendEvent("watch time_3s");
        }
        if (seconds >= 10)
        {
            SendEvent("watch time_10s");
        }
        if (seconds >= 17)
        {
            SendEvent("watch time_17s");
        }
    }
    #endregion
}
