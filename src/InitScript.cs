/*
 * Persists player progress and counters in Unity PlayerPrefs through static get, add and set
 * methods, each building its own key from one of the string constants. Keys take three shapes: a
 * bracketed "[constant][suffix]" for per-day, per-level, per-page or per-SKU values, a bracketed
 * constant alone, or the constant plainly concatenated with a suffix. A getter and its setter must
 * build the identical string. Date-scoped keys use DateTime.ToShortDateString, so they follow the
 * current culture's date pattern. Init must run first: it seeds first-launch defaults, fetches
 * SDKMgr, and fills the MaxLevel and CurrentLevel fields that LevelComplete relies on.
 */
using System;
using FruitGarden;
using LuaFramework;
using UnityEngine;

public static class InitScript
{

    /// <summary>
    /// The stored key is each constant's text, not its name, and the two can differ, as with
    /// STAR_COUNT. Changing a constant's text makes values saved under the old text unreachable.
    /// </summary>
    public const string HAS_GET_GAMEWIN_REWARD = "/HAS_GET_GAMEWIN_REWARD/" ;
    public const string GAMEPLAY_NEXT_WATCH_VIDEO_TICKS = "/GAMEPLAY_NEXT_WATCH_VIDEO_TICKS/";
    public const string GAMEPLAY_VIDEO_WATCH_TIMES = "/GAMEPLAY_VIDEO_WATCH_TIMES/";
    public const string IS_CONTINUOUS_LOGIN_REWARD_LAUNCH = "/IS_CONTINUOUS_LOGIN_REWARD_LAUNCH/";
    public const string CONTINUOUS_LOGIN_REWARD_GOT = "/CONTINUOUS_LOGIN_REWARD_GOT/";
    public const string CONTINUOUS_LOGIN_REWARD_DAYS = "/CONTINUOUS_LOGIN_REWARD_DAYS/";
    public const string UI_GUIDE_DONE = "/UI_GUIDE_DONE/";
    public const string GAME_PLAY_TIME_SOMEDAY = "/GAME_PLAY_TIME_SOMEDAY/";
    public const string BUY_PROP_TIMES = "/BUY_PROP_TIMES/";
    public const string FREE_COINS_CLICK_TIMES = "/FREE_COINS_CLICK_TIMES/";
    public const string PURCHASE_ITEM_TIMES = "/PURCHASE_ITEM_TIMES/";
    public const string CONTINUOUS_LOGIN_DAYS = "/CONTINUOUS_LOGIN_DAYS/";
    public const string LAUNCH_GAME_SOMEDAY = "/LAUNCH_GAME_SOMEDAY/";
    public const string TOTAL_PAGE_OPEN_TIMES = "/PAGE_OPEN_TIMES/";
    public const string IS_LEVEL_COMPLETE = "/LEVEL_COMPLETE/";
    public const string IS_TASK_REWARD_CLAIM = "/IS_TASK_REWARD_CLAIM/";
    public const string TOTAL_PAY_TIMES = "/TOTAL_PAY_TIMES/";
    public const string ITEM_DESTROY_COUNT = "/ITEM_DESTROY_COUNT/";
    public const string PLAYER_HEAD_IMAGE_INDEX = "/PLAYER_HEAD_IMAGE_INDEX/";
    public const string NEXT_CAN_WATCH_FREE_COINS_TIME = "/NEXT_CAN_WATCH_FREE_COINS_TIME/";
    public const string FREE_COINS_VIDEO_TIMES_TODAY = "/FREE_COINS_VIDEO_TIMES_TODAY/";
    public const string TOTAL_FREE_COINS_VIDEO_TIMES = "/TOTAL_FREE_COINS_VIDEO_TIMES/";
    public const string STAR_REWARDS_HAS_GET = "/STAR_REWARDS_HAS_GET/";
    public const string TOTAL_NEWCOMER_PACKAGE_SHOW_TIMES = "/TOTAL_NEWCOMER_PACKAGE_SHOW_TIMES/";
    public const string NEXT_NEWCOMER_PACKAGE_SHOW_TICKS = "/NEXT_NEWCOMER_PACKAGE_SHOW_TICKS/";
    public const string NEWCOMER_PACKAGE_BUYED = "/NEWCOMER_PACKAGE_BUYED/";
    public const string REMOVE_ADS = "/REMOVE_ADS/";
    public const string TOTAL_LEVEL_WIN_TIME_AFTER15 = "/TOTAL_LEVEL_WIN_TIME_AFTER15/";
    public const string PER_LEVEL_FAILED_TIME = "/PER_LEVEL_FAILED_TIME/";
    public const string PER_LEVEL_WIN_TIME = "/PER_LEVEL_WIN_TIME/";
    public const string LAUNCH_TIME = "/LAUNCH_TIME/";
    public const string FIRST_LAUNCH = "/FIRST_LAUNCH/";
    public const string FIRST_PLAY = "/FIRST_PLAY/";
    public const string STAR_COUNT = "/START_COUNT/";
    public const string CURRENT_LEVEL = "/CURRENT_LEVEL/";
    public const string SCORE = "/SCORE/";
    public const string MAX_LEVEL = "/MAX_LEVEL/";
    public const string COINS = "/COINS/";
    public const string SHOW_RATE = "/SHOW_RATE/";

    public const string FIRST_SHOW_RATE = "/FIRST_SHOW_RATE/";
    /// <summary>
    /// MaxLevel starts at 1 and is replaced by Init. CurrentLevel stays 0 until Init reads it from
    /// storage.
    /// </summary>
    public static int MaxLevel = 1;
    public static int CurrentLevel;

    /// <summary>
    /// Assigned in Init. LevelComplete calls through it, so Init has to run before any level is
    /// completed.
    /// </summary>
    public static SDKManager SDKMgr;

    public static void Init()
    {
        // -1 marks "never launched". FIRST_LAUNCH is set to 1 here, so this block runs only once
        // per install; every later launch sets it to 0.
        int first = PlayerPrefs.GetInt(FIRST_LAUNCH, -1);
        if (first < 0)
        {
            PlayerPrefs.SetInt(FIRST_LAUNCH, 1);
            // CurrentLevel is only read from storage at the end of Init, so these two keys use
            // whatever value the static field holds at this point.
            PlayerPrefs.SetInt(STAR_COUNT + CurrentLevel, 0);
            PlayerPrefs.SetInt(SCORE + CurrentLevel, 0);
            PlayerPrefs.SetInt(CURRENT_LEVEL, 1);
            if (!AppConst.LevelDebugMode)
            {
                PlayerPrefs.SetInt(COINS, AppConst.CoinCount);
                // Props are keyed as the PropType value's string form followed by "count", the
                // same key AddProp reads and writes.
                PlayerPrefs.SetInt(PropType.HAMMER + "count", AppConst.Prop1Count);
                PlayerPrefs.SetInt(PropType.CROSS + "count", AppConst.Prop2Count);
                PlayerPrefs.SetInt(PropType.COLORFUL + "count", AppConst.Prop3Count);
            }
            else
            {
                PlayerPrefs.SetInt(COINS, 100000);
                PlayerPrefs.SetInt(PropType.HAMMER + "count", 99);
                PlayerPrefs.SetInt(PropType.CROSS + "count", 99);
                PlayerPrefs.SetInt(PropType.COLORFUL + "count", 99);
            }
        }
        else
        {
            PlayerPrefs.SetInt(FIRST_LAUNCH, 0);
        }

        SDKMgr = AppFacade.Instance.GetManager<SDKManager>("SDKManager");

        // A stored MAX_LEVEL takes precedence. A value of -1 means none is stored, and the count
        // then comes from scanning Resources.
        MaxLevel = PlayerPrefs.GetInt(MAX_LEVEL, -1);
        if (MaxLevel == -1)
        {
            int i = 1;
            // Probes Levels/1, Levels/2 and so on until a load returns null. If Levels/1 to
            // Levels/40 exist, the loop stops at i = 41 and MaxLevel is 40; with no levels at all
            // it is 0. The result is not written back, so the scan repeats on every Init while
            // MAX_LEVEL is unset.
            while (Resources.Load("Levels/" + i) != null)
                ++i;
            MaxLevel = i - 1;
        }

        // Falls back to 1 when nothing is stored, the same value the first-launch block writes.
        CurrentLevel = PlayerPrefs.GetInt(CURRENT_LEVEL, 1);

    }

    #region GameWin Reward
    public static bool GetHasGetGameWinReward(int level)
    {
        // For level 3 the key is "[/HAS_GET_GAMEWIN_REWARD/][3]". Any nonzero stored value reads
        // as true, and SetHasGetGameWinReward only ever writes 1.
        string storeKey = string.Format("[{0}][{1}]", HAS_GET_GAMEWIN_REWARD, level.ToString());
        return PlayerPrefs.GetInt(storeKey, 0) != 0;
    }
    public static void SetHasGetGameWinReward(int level)
    {
        string storeKey = string.Format("[{0}][{1}]", HAS_GET_GAMEWIN_REWARD, level.ToString());
        PlayerPrefs.SetInt(storeKey, 1);
    }
    #endregion
    #region GamePlay WatchVideo Times

    public static int GetGamePlayWatchVideoTimes(DateTime date)
    {
        // Keeps one counter per calendar day. A day with no entry reads 0, so the count starts
        // over whenever the date string changes.
        string storeKey = string.Format("[{0}][{1}]", GAMEPLAY_VIDEO_WATCH_TIMES, date.ToShortDateString());
        return PlayerPrefs.GetInt(storeKey, 0);
    }

    public static void AddGamePlayWatchVideoTimes(DateTime date)
    {
        string storeKey = string.Format("[{0}][{1}]", GAMEPLAY_VIDEO_WATCH_TIMES, date.ToShortDateString());
        // Reads through the getter so both steps use the same key; for example, a stored 2 becomes
        // 3.
        int time = GetGamePlayWatchVideoTimes(date);
        PlayerPrefs.SetInt(storeKey, time + 1);
    }
    #endregion

    #region ContinueLoginReward

    public static bool IsContinueLoginRewardLaunch(DateTime date)
    {
        string storeKey = string.Format("[{0}][{1}]", IS_CONTINUOUS_LOGIN_REWARD_LAUNCH, date.ToShortDateString());
        return PlayerPrefs.GetInt(storeKey, 0) != 0;
    }

    public static void SetContinueLoginRewardLaunch(DateTime date, bool flag)
    {
        string storeKey = string.Format("[{0}][{1}]", IS_CONTINUOUS_LOGIN_REWARD_LAUNCH, date.ToShortDateString());
        // Stores 1 or 0 instead of deleting the key, so a false flag and a missing key both read
        // as false.
        PlayerPrefs.SetInt(storeKey, flag ? 1 : 0);
    }

    public static bool GetContinueLoginRewardGot(DateTime date)
    {
        string storeKey = string.Format("[{0}][{1}]", CONTINUOUS_LOGIN_REWARD_GOT, date.ToShortDateString());
        return PlayerPrefs.GetInt(storeKey, 0) != 0;
    }

    public static void SetContinueLoginRewardGot(DateTime date, bool flag)
    {
        string storeKey = string.Format("[{0}][{1}]", CONTINUOUS_LOGIN_REWARD_GOT, date.ToShortDateString());
        PlayerPrefs.SetInt(storeKey, flag ? 1 : 0);
    }

    public static int GetContinueLoginRewardDays()
    {
        // This counter is not date-scoped. Its key is only the bracketed constant,
        // "[/CONTINUOUS_LOGIN_REWARD_DAYS/]".
        string storeKey = string.Format("[{0}]", CONTINUOUS_LOGIN_REWARD_DAYS);
        return PlayerPrefs.GetInt(storeKey, 0);
    }

    public static void AddContinueLoginRewardDays()
    {
        string storeKey = string.Format("[{0}]", CONTINUOUS_LOGIN_REWARD_DAYS);
        int days = GetContinueLoginRewardDays();
        PlayerPrefs.SetInt(storeKey, days + 1);
    }

    public static void ResetContinueLoginRewardDays()
    {
        string storeKey = string.Format("[{0}]", CONTINUOUS_LOGIN_REWARD_DAYS);
        // Reset writes 1, not 0, so right after a reset GetContinueLoginRewardDays returns 1 and
        // AddContinueLoginRewardDays counts up from there.
        PlayerPrefs.SetInt(storeKey, 1);
    }
    #endregion

    #region UI Guide

    public static bool GetUIGuideMask(string name)
    {
        string storeKey = string.Format("[{0}][{1}]", UI_GUIDE_DONE, name);
        // Only "YES" counts as done.
        return PlayerPrefs.GetString(storeKey, string.Empty).Equals("YES");
    }

    public static void SetUIGuideMask(string name, bool flag)
    {
        string storeKey = string.Format("[{0}][{1}]", UI_GUIDE_DONE, name);
        // Writes "NO" rather than removing the key; GetUIGuideMask treats "NO" and a missing key
        // the same way.
        PlayerPrefs.SetString(storeKey, flag ? "YES" : "NO");
    }
    #endregion


    #region GamePlayTimes Some Day

    public static int GetGamePlayTimesSomeDay(DateTime date)
    {
        string storeKey = string.Format("[{0}][{1}]", GAME_PLAY_TIME_SOMEDAY, date.ToShortDateString());
        return PlayerPrefs.GetInt(storeKey, 0);
    }

    /// <summary>
    /// Overwrites the day's value outright, unlike the Add methods, which increment.
    /// </summary>
    public static void SetGamePlayTimesSomeDay(DateTime date, int time)
    {
        string storeKey = string.Format("[{0}][{1}]", GAME_PLAY_TIME_SOMEDAY, date.ToShortDateString());
        PlayerPrefs.SetInt(storeKey, time);
    }




    #endregion

    #region FreeCoins

    public static int GetFreeCoinsClickTimes()
    {
        return PlayerPrefs.GetInt(FREE_COINS_CLICK_TIMES, 0);
    }

    public static void AddFreeCoinsClickTimes()
    {
        // GetInt without a default yields 0 for a missing key, so the first call stores 1.
        int time = PlayerPrefs.GetInt(FREE_COINS_CLICK_TIMES);
        PlayerPrefs.SetInt(FREE_COINS_CLICK_TIMES, time + 1);
    }

    #endregion

    #region PurchaseItem

    public static int GetPurchaseItemTimes(string skuid)
    {
        // Keeps one counter per SKU string under "[/PURCHASE_ITEM_TIMES/][skuid]".
        return PlayerPrefs.GetInt(string.Format("[{0}][{1}]", PURCHASE_ITEM_TIMES, skuid), 0);
    }

    public static void AddPurchaseItemTimes(string skuid)
    {
        int time = GetPurchaseItemTimes(skuid);
        PlayerPrefs.SetInt(string.Format("[{0}][{1}]", PURCHASE_ITEM_TIMES, skuid), time + 1);
    }

    #endregion

    #region ContinuousLogin

    public static void AddContinuousLoginDays()
    {
        int time = GetContinuousLoginDays();
        PlayerPrefs.SetInt(CONTINUOUS_LOGIN_DAYS, time + 1);
    }

    public static int GetContinuousLoginDays()
    {
        return PlayerPrefs.GetInt(CONTINUOUS_LOGIN_DAYS, 0);
    }

    /// <summary>
    /// Unlike ResetContinueLoginRewardDays, this reset stores 0. These keys are the bare constants
    /// without brackets.
    /// </summary>
    public static void ResetContinuousLoginDays()
    {
        PlayerPrefs.SetInt(CONTINUOUS_LOGIN_DAYS, 0);
    }

    #endregion

    #region Launch Game At Someday

    public static bool IsLaunchGameSomeday(DateTime date)
    {
        string dayStr = date.ToShortDateString();
        string key = string.Format("[{0}][{1}]", LAUNCH_GAME_SOMEDAY, dayStr);

        // Acts as a presence flag for a calendar day: SetLaunchGameSomeday writes 1, and no method
        // here clears it.
        return PlayerPrefs.GetInt(key, 0) != 0;


    }

    public static void SetLaunchGameSomeday(DateTime date)
    {
        string dayStr = date.ToShortDateString();
        string key = string.Format("[{0}][{1}]", LAUNCH_GAME_SOMEDAY, dayStr);
        PlayerPrefs.SetInt(key, 1);
    }

    #endregion

    #region Total Page Open Times

    public static int GetTotalPageOpenTimes(string page)
    {
        return PlayerPrefs.GetInt(string.Format("[{0}][{1}]", TOTAL_PAGE_OPEN_TIMES, page), 0);
    }


    public static void AddTotalPageOpenTimes(string page, int times = 1)
    {
        // Adds times exactly as given, so a negative value lowers the count; the default adds one.
        int time = GetTotalPageOpenTimes(page) + times;
        PlayerPrefs.SetInt(string.Format("[{0}][{1}]", TOTAL_PAGE_OPEN_TIMES, page), time);
    }
    #endregion

    public static bool IsFirstLaunch()
    {
        // Init writes FIRST_LAUNCH as 1 on the very first run and 0 on each later one.
        return PlayerPrefs.GetInt(FIRST_LAUNCH, 0) == 0 ? false : true;
    }

    public static int GetMaxLevel()
    {
        // Returns the cached field, not storage. It holds 1 until Init runs, then the stored or
        // scanned count.
        return MaxLevel;
    }

    #region TotalFreeCoins And TotalFreeCoinsSomeday
    public static int GetTotalFreeCoinsVideoTimes()
    {
        return PlayerPrefs.GetInt(TOTAL_FREE_COINS_VIDEO_TIMES, 0);
    }

    public static void AddTotalFreeCoinsVideoTimes(int times = 1)
    {
        int time = GetTotalFreeCoinsVideoTimes();
        // Both the lifetime total and today's entry, keyed by DateTime.Now, grow by the same
        // amount in one call.
        PlayerPrefs.SetInt(TOTAL_FREE_COINS_VIDEO_TIMES, time + times);

        // Also Add the Date's Data;
        AddFreeCoinsVideoTimesSomeday(DateTime.Now, times);
    }


    public static int GetFreeCoinsVideoTimesSomeday(DateTime date)
    {
        string dayStr = date.ToShortDateString();
        Debug.Log(dayStr);
        // This key is plain concatenation with no brackets: the constant followed directly by the
        // short date string. The date string is also logged on each call.
        return PlayerPrefs.GetInt(FREE_COINS_VIDEO_TIMES_TODAY + dayStr, 0);
    }


    public static void AddFreeCoinsVideoTimesSomeday(DateTime date, int times = 1)
    {
        string dayStr = date.ToShortDateString();
        Debug.Log(dayStr);
        // The getter call logs the date a second time. The write uses the same concatenated key as
        // the getter.
        int time = GetFreeCoinsVideoTimesSomeday(date);
        PlayerPrefs.SetInt(FREE_COINS_VIDEO_TIMES_TODAY + dayStr, time + times);
    }
    #endregion

    #region PlayHead
    public static int GetPlayerHeadImageIndex(string playerId)
    {
        // -1 means no index has been stored for that player id.
        return PlayerPrefs.GetInt(PLAYER_HEAD_IMAGE_INDEX + playerId, -1);
    }
    public static void SetPlayerHeadImageIndex(string playerId, int index)
    {
        PlayerPrefs.SetInt(PLAYER_HEAD_IMAGE_INDEX + playerId, index);
    }
    #endregion

    public static long GetNextCanWatchFreeCoinsTimes()
    {
        long result = 0;
        // Tick values are kept as strings because PlayerPrefs has no long setter. A missing or
        // unparsable value reads as 0.
        string ticksStr = PlayerPrefs.GetString(NEXT_CAN_WATCH_FREE_COINS_TIME, string.Empty);
        if (string.IsNullOrEmpty(ticksStr))
            return result;
        if (long.TryParse(ticksStr, out result))
            return result;
        return 0;
    }

    public static void SetNextCanWatchFreeCoinsTimes(DateTime date)
    {
        // Stores DateTime.Ticks as text, so readers get back a tick count, not a DateTime.
        PlayerPrefs.SetString(NEXT_CAN_WATCH_FREE_COINS_TIME, date.Ticks.ToString());
    }




    public static long GetNextGamePlayWatchVideoTimes()
    {
        long result = 0;
        // Uses the same tick-string scheme as GetNextCanWatchFreeCoinsTimes, under its own key.
        string ticksStr = PlayerPrefs.GetString(GAMEPLAY_NEXT_WATCH_VIDEO_TICKS, string.Empty);
        if (string.IsNullOrEmpty(ticksStr))
            return result;
        if (long.TryParse(ticksStr, out result))
            return result;
        return 0;
    }

    public static void SetNextGamePlayWatchVideoTimes(DateTime date)
    {
        PlayerPrefs.SetString(GAMEPLAY_NEXT_WATCH_VIDEO_TICKS, date.Ticks.ToString());
    }

    #region FirstPlay
    public static bool CheckFirstPlay()
    {
        // A missing key reads 0, so this returns true until SetFirstPlay writes 1.
        int first = PlayerPrefs.GetInt(FIRST_PLAY, 0);
        return first == 0;
    }

    public static void SetFirstPlay()
    {
        PlayerPrefs.SetInt(FIRST_PLAY, 1);
    }
    #endregion

    #region First Show Rate

    public static bool CheckFirstShowRate()
    {
        // Follows the same pattern: true until SetFirstShowRate runs.
        return PlayerPrefs.GetInt(FIRST_SHOW_RATE, 0) == 0;
    }

    public static void SetFirstShowRate()
    {
        PlayerPrefs.SetInt(FIRST_SHOW_RATE,  1);
    }


    #endregion

    #region Show Rate

    public static bool CheckShowRate(int level)
    {
        // Per-level variant: level 5 uses "/SHOW_RATE/5" and returns true until SetShowRate(5)
        // runs.
        return PlayerPrefs.GetInt(SHOW_RATE+level, 0) == 0;
    }

    public static void SetShowRate(int level)
    {
        PlayerPrefs.SetInt(SHOW_RATE+level,1);
    }
  
   
 
    #endregion

    public static void LevelComplete(LevelCompleteData data)
    {
        // Levels above MaxLevel are ignored entirely, including their star and score bests.
        if (data.level > MaxLevel)
            return;

        // Progress advances only when the completed level is the current one or later. Replaying
        // an earlier level goes straight to the best-result checks below.
        if (CurrentLevel <= data.level)
        {
            SDKData sdkData = new SDKData();
            // The SDK message carries the level number before it is advanced.
            sdkData.ID = 23;
            sdkData.intValue = CurrentLevel;
            SDKMgr.CallSDK(new MsgInfo(sdkData.ID, sdkData));
            // Example: with CurrentLevel 5, completing level 5 sends 5 to the SDK, sets
            // CurrentLevel to 6, persists it, and writes 0 to "/START_COUNT/6" and "/SCORE/6".
            // Completing level MaxLevel leaves CurrentLevel at MaxLevel + 1.
            CurrentLevel = data.level + 1;
            PlayerPrefs.SetInt(CURRENT_LEVEL, CurrentLevel);
            PlayerPrefs.SetInt(STAR_COUNT + CurrentLevel, 0);
            PlayerPrefs.SetInt(SCORE + CurrentLevel, 0);
        }

        // Bests default to 0, so any positive first result is recorded; a tie does not rewrite.
        int bestStar = PlayerPrefs.GetInt(STAR_COUNT + data.level, 0);
        int bestScore = PlayerPrefs.GetInt(SCORE + data.level, 0);
        // Example: with 2 stars stored, a new 3 stars writes 3 and broadcasts
        // REWARDS_STARS_CHAGED, while a new 1 star changes nothing. Only star improvements
        // broadcast; score improvements do not.
        if (data.starCount > bestStar)
        {
            PlayerPrefs.SetInt(STAR_COUNT + data.level, data.starCount);
            AppFacade.Instance.SendMessageCommand("REWARDS_STARS_CHAGED", null);
        }

        if (data.score > bestScore)
        {
            PlayerPrefs.SetInt(SCORE + data.level, data.score);
        }
    }

    public static int GetCurrentLevel()
    {
        // Reads storage on every call instead of the CurrentLevel field. The two agree once Init
        // or LevelComplete has written the value.
        return PlayerPrefs.GetInt(CURRENT_LEVEL, 1);
    }


    public static int GetCoinsCount()
    {
        return PlayerPrefs.GetInt(COINS, 0);
    }

    public static void AddCoinsCount(int coins)
    {
        int lastcoins = GetCoinsCount();
        lastcoins += coins;
        // Clamps at zero: 30 coins plus -50 stores 0.
        if (lastcoins < 0)
            lastcoins = 0;
        PlayerPrefs.SetInt(COINS, lastcoins);
    }

    public static int GetStarCount(int level)
    {
        // Returns -1 when no value has been stored for that level; GetStarCountByChapter counts
        // that as 0.
        return PlayerPrefs.GetInt(STAR_COUNT + level, -1);
    }

    public static int GetStarCountByChapter(int chapter,int baseLevelCount)
    {
        int starCount = 0;
        // chapter is zero-based: chapter 1 with baseLevelCount 20 sums levels 21 through 40. A
        // baseLevelCount of 0 or less skips the loop and returns 0.
        for (int i = 1; i <= baseLevelCount; ++i)
        {
            int level = i + chapter*baseLevelCount;
            int star = GetStarCount(level);
            if (star < 0)
                star = 0;
            starCount += star;
        }
        return starCount;
    }
    public static int GetScore(int level)
    {
        // Returns -1 when no score has been stored for that level.
        return PlayerPrefs.GetInt(SCORE + level, -1);
    }


    public static void AddLaunchTime(int time = 1)
    {
        // Ignores increments below 1 and treats a negative stored value as 0 before adding. The
        // new total is logged.
        if (time < 1)
            return;
        int lasttime = PlayerPrefs.GetInt(LAUNCH_TIME, 0);
        if (lasttime < 0)
            lasttime = 0;
        lasttime += time;
        PlayerPrefs.SetInt(LAUNCH_TIME, lasttime);
        Debug.LogFormat("{0}:{1}", LAUNCH_TIME, lasttime);
    }

    public static int GetLaunchTime()
    {
        return PlayerPrefs.GetInt(LAUNCH_TIME);
    }

    public static void AddTotalLevelWinTimeAfter15(int time = 1)
    {
        if (time < 1)
            return;
        // Applies the same guard and clamp as AddLaunchTime to the win total.
        int lasttime = PlayerPrefs.GetInt(TOTAL_LEVEL_WIN_TIME_AFTER15, 0);
        if (lasttime < 0)
            lasttime = 0;
        lasttime += time;
        PlayerPrefs.SetInt(TOTAL_LEVEL_WIN_TIME_AFTER15, lasttime);
        Debug.LogFormat("{0}:{1}", TOTAL_LEVEL_WIN_TIME_AFTER15, lasttime);
    }


    public static int GetTotalLevelWinTimeAfter15()
    {
        return PlayerPrefs.GetInt(TOTAL_LEVEL_WIN_TIME_AFTER15);
    }


    public static void AddPerLevelWinTime(int level, int time = 1)
    {
        if (time < 1)
            return;
        // Per-level counter keyed by plain concatenation, such as "/PER_LEVEL_WIN_TIME/12". Its
        // guards match AddLaunchTime.
        int lasttime = PlayerPrefs.GetInt(PER_LEVEL_WIN_TIME + level, 0);
        if (lasttime < 0)
            lasttime = 0;
        lasttime += time;
        PlayerPrefs.SetInt(PER_LEVEL_WIN_TIME + level, lasttime);
        Debug.LogFormat("{0}-{1}:{2}", PER_LEVEL_WIN_TIME, level, lasttime);
    }

    public static int GetPerLevelWinTime(int level)
    {
        return PlayerPrefs.GetInt(PER_LEVEL_WIN_TIME + level, 0);
    }



    public static void AddPerLevelFailedTime(int level, int time = 1)
    {
        if (time < 1)
            return;
        // Mirrors AddPerLevelWinTime for failures, under "/PER_LEVEL_FAILED_TIME/" followed by the
        // level.
        int lasttime = PlayerPrefs.GetInt(PER_LEVEL_FAILED_TIME + level, 0);
        if (lasttime < 0)
            lasttime = 0;
        lasttime += time;
        PlayerPrefs.SetInt(PER_LEVEL_FAILED_TIME + level, lasttime);
        Debug.LogFormat("{0}-{1}:{2}", PER_LEVEL_FAILED_TIME, level, lasttime);
    }

    public static int GetPerLevelFailedTime(int level)
    {
        return PlayerPrefs.GetInt(PER_LEVEL_FAILED_TIME + level, 0);
    }



    public static void SetRemoveAds(bool flag)
    {
        PlayerPrefs.SetInt(REMOVE_ADS, flag ? 1 : 0);
    }

    public static bool GetRemoveAds()
    {
        // Only a stored 1 counts as true; SetRemoveAds writes only 1 or 0.
        return PlayerPrefs.GetInt(REMOVE_ADS, 0) == 1;
    }

    public static void AddProp(PropType type, int count)
    {
        // A negative count lowers the stored stock, and the result is not clamped.
        int lastcount = (PlayerPrefs.GetInt(type + "count", 0));
        PlayerPrefs.SetInt(type + "count", lastcount + count);
    }


    public static int GetBuyPropTimes()
    {
        return PlayerPrefs.GetInt(BUY_PROP_TIMES, 0);
    }

    public static void AddBuyPropTimes()
    {
        int times = GetBuyPropTimes();
        PlayerPrefs.SetInt(BUY_PROP_TIMES, times + 1);
    }


    public static bool GetNewcomerPackageBuyed()
    {
        return PlayerPrefs.GetInt(NEWCOMER_PACKAGE_BUYED, 0) == 1;
    }

    public static void SetNewcomerPackageBuyed(bool flag)
    {
        PlayerPrefs.SetInt(NEWCOMER_PACKAGE_BUYED, flag ? 1 : 0);
    }

    public static int GetNewcomerPackageShowTimes()
    {
        return PlayerPrefs.GetInt(TOTAL_NEWCOMER_PACKAGE_SHOW_TIMES, 0);
    }

    public static void AddNewcomerPackageShowTimes(int times = 1)
    {
        // Negative increments become 0, so this method never decreases the total.
        if (times < 0)
            times = 0;
        int lasttimes = GetNewcomerPackageShowTimes();
        PlayerPrefs.SetInt(TOTAL_NEWCOMER_PACKAGE_SHOW_TIMES, lasttimes + times);
    }

    public static long GetNewcomerPackageShowTicks()
    {
        long ticks = 0;
        // Defaults to the string "0", so a missing key parses to 0; unparsable text also yields 0.
        string ticksStr = PlayerPrefs.GetString(NEXT_NEWCOMER_PACKAGE_SHOW_TICKS, "0");
        if (long.TryParse(ticksStr, out ticks))
            return ticks;
        return 0;
    }

    public static void SetNewcomerPackageShowTicks(long ticksLong)
    {
        // Negative tick counts are stored as 0.
        if (ticksLong < 0)
            ticksLong = 0;
        PlayerPrefs.SetString(NEXT_NEWCOMER_PACKAGE_SHOW_TICKS, ticksLong.ToString());
    }

    public static void SetStarRewardHasGet(int chapter, int giftIndex, bool flag)
    {
        // For chapter 2, gift 1 the key is "/STAR_REWARDS_HAS_GET/2:1".
        PlayerPrefs.SetInt(STAR_REWARDS_HAS_GET + chapter + ":" + giftIndex, flag ? 1 : 0);
    }

    public static bool GetStarRewardHasGet(int chapter, int giftIndex)
    {
        return PlayerPrefs.GetInt(STAR_REWARDS_HAS_GET + chapter + ":" + giftIndex, 0) == 0 ? false : true;
    }

    public static void AddItemDestroyCount(string key, int count)
    {
        int lastCount = GetItemDestroyCount(key);
        // The key is the constant, a colon, then the caller's key. The count is added exactly as
        // given.
        PlayerPrefs.SetInt(string.Format("{0}:{1}", ITEM_DESTROY_COUNT, key), lastCount + count);
    }

    public static int GetItemDestroyCount(string key)
    {
        return PlayerPrefs.GetInt(string.Format("{0}:{1}", ITEM_DESTROY_COUNT, key), 0);
    }

    public static void AddTotalPayTimes(int times = 1)
    {
        int lasttimes = GetTotalPayTimes();
        // Adds times without any check; the default adds one.
        PlayerPrefs.SetInt(TOTAL_PAY_TIMES, times + lasttimes);

    }

    public static int GetTotalPayTimes()
    {
        return PlayerPrefs.GetInt(TOTAL_PAY_TIMES, 0);
    }

    public static bool IsTaskRewardClaim(int taskID)
    {
        // Any nonzero stored value counts as claimed; task 7 uses "/IS_TASK_REWARD_CLAIM/7".
        return PlayerPrefs.GetInt(IS_TASK_REWARD_CLAIM + taskID, 0) == 0 ? false : true;
    }

    public static void SetTaskRewardClaim(int taskID, bool flag)
    {
        PlayerPrefs.SetInt(IS_TASK_REWARD_CLAIM + taskID, flag ? 1 : 0);

    }



}
