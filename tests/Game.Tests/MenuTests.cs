/*
 * Exercises the main menu through the booted game by writing PlayerPrefs, sending facade messages
 * or clicking hierarchy paths, then reading texts, counters and the middle panel's scroll
 * position. Page() turns that position into a number to check after letting the snap finish. In
 * these tests, home reads 0, the shop 0.25, the next page 0.5 and tasks 1. NewDay rewinds today's
 * login flags and reshows the main page so the daily reward check runs as on a fresh day. Star and
 * level prefs a test changes are cleared or written back at its end.
 */
using System;
using System.Collections.Generic;
using FruitGarden;
using LuaFramework;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu's jobs through the booted game: top bar, chapters, page switching, settings,
/// daily login reward, tasks and the reward popup.
/// </summary>
[Collection("Game")]
public class MenuTests
{
    const string Main = "NormalRoot/GameMainPage(Clone)";
    /// <summary>
    /// Content of the task list, one child row per task.
    /// </summary>
    const string Tasks = Main + "/MiddlePanel/Pages/Task/Scroll View/Viewport/Content";
    /// <summary>
    /// Root of the reward popup that the claim tests read and close.
    /// </summary>
    const string Prop = "PopUpRoot/GetPropPage(Clone)";

    static string TextAt(string path)
    {
        return GameFixture.Find(path).GetComponent<Text>().text;
    }

    static float Page()
    {
        // One second of play lets the page snap finish before the value is read.
        Player.Run(1f);
        return GameFixture.Find(Main + "/MiddlePanel/Scrollbar").GetComponent<Scrollbar>().value;
    }

    static void ClearStars()
    {
        // Removes the star keys for levels 0 to 7, so the star totals these tests check start with
        // none of those levels set.
        for (int i = 0; i <= 7; i++) PlayerPrefs.DeleteKey(InitScript.STAR_COUNT + i);
    }

    [Fact]
    public void TopBarShowsCoinsAndStarsAndFollowsTheirMessages()
    {
        GameFixture.Home();
        PlayerPrefs.SetInt(InitScript.COINS, 345);
        // Writing COINS alone does not redraw the bar; the message makes it reread 345.
        AppFacade.Instance.SendMessageCommand(NotiConst.COINS_CHANGE);
        Assert.Equal("345", TextAt(Main + "/TopBarPage/Frame/Button-coins/Text"));

        ClearStars();
        PlayerPrefs.SetInt(InitScript.STAR_COUNT + 1, 3);
        PlayerPrefs.SetInt(InitScript.STAR_COUNT + 2, 2);
        // Levels 1 and 2 give 3 + 2 = 5 stars, out of three per level. The message name is used
        // exactly as spelled.
        AppFacade.Instance.SendMessageCommand("REWARDS_STARS_CHAGED");
        Assert.Equal("5/" + InitScript.GetMaxLevel() * 3, TextAt(Main + "/TopBarPage/Frame/Button-stars/Text"));
        ClearStars();
    }

    [Fact]
    public void ChapterShowsItsStarsAndOpensItsLevels()
    {
        ClearStars();
        PlayerPrefs.SetInt(InitScript.STAR_COUNT + 1, 3);
        GameFixture.Home();
        string chapter = Main + "/MiddlePanel/Pages/Home/Scroll View/Viewport/Content/Level";
        Assert.Equal("3/120", TextAt(chapter + "/Stars/Text"));
        // One three-star level shows 3/120 on the chapter, and its lock stays hidden.
        Assert.False(GameFixture.Find(chapter).transform.Find("Lock").gameObject.activeSelf);

        // Setting -1 first proves that the click itself sets the chapter to 0.
        SmallLevelPage.iBigLevel = -1;
        GameFixture.Click(chapter + "/Button");
        Assert.Equal(0, SmallLevelPage.iBigLevel);
        Assert.True(GameFixture.Find("NormalRoot/SmallLevelPage(Clone)").activeSelf);
        // The grid replaces the main page rather than opening over it.
        Assert.Null(GameObject.Find(Main));
        ClearStars();
        GameFixture.Home();
    }

    [Fact]
    public void PagesSwitchByButtonsSwipesAndMessageAndTheShopCountsVisits()
    {
        GameFixture.Home();
        GameFixture.Click(Main + "/BottomBar/Button-home");
        Assert.Equal(0f, Page());
        // This is the shop visit counter before any shop opening; each arrival on the shop page
        // adds one.
        int visits = InitScript.GetTotalPageOpenTimes("shop");

        GameFixture.Click(Main + "/TopBarPage/Frame/Button-coins");
        Assert.Equal(0.25f, Page());
        Assert.Equal(visits + 1, InitScript.GetTotalPageOpenTimes("shop"));
        // The shop has no free coins row.
        Assert.Null(GameObject.Find(Main + "/MiddlePanel/Pages/Shop/Scroll View/Viewport/Content/FreeCions"));

        GameObject panel = GameFixture.Find(Main + "/MiddlePanel");
        // A mostly leftward drag, 500 pixels across and 50 up, moves one page on, from 0.25 to
        // 0.5. The reverse drag returns and counts a second shop visit.
        EventSystem.Drag(panel, new Vector3(600, 900), new Vector3(100, 950));
        Assert.Equal(0.5f, Page());
        EventSystem.Drag(panel, new Vector3(100, 900), new Vector3(600, 900));
        Assert.Equal(0.25f, Page());
        Assert.Equal(visits + 2, InitScript.GetTotalPageOpenTimes("shop"));
        // A mostly vertical swipe only snaps back to the page.
        EventSystem.Drag(panel, new Vector3(100, 100), new Vector3(300, 900));
        Assert.Equal(0.25f, Page());

        GameFixture.Click(Main + "/BottomBar/Button-task");
        Assert.Equal(1f, Page());
        // Opening the task page builds twenty task rows.
        Assert.Equal(20, GameFixture.Find(Tasks).transform.childCount);

        // The body is the page index, and index 2 lands at 0.5.
        AppFacade.Instance.SendMessageCommand("SCROLL_TO_INDEX_PAGE", 2);
        Assert.Equal(0.5f, Page());
    }

    [Fact]
    public void SettingsSwitchSoundAndMusicAndClose()
    {
        GameFixture.Home();
        SoundManager sound = AppFacade.Instance.GetManager<SoundManager>("SoundManager");
        // Effects start off and music on, so each pair shows only the button matching its state:
        // Sound-mute and Music.
        sound.SetSoundEffect(false);
        sound.SetPlayBackSound(true);
        GameFixture.Click(Main + "/TopBarPage/Frame/Button-settings");
        string buttons = "NormalRoot/SettingsPage(Clone)/Frame/Buttons/";
        Assert.Null(GameObject.Find(buttons + "Button-login"));
        Assert.Null(GameObject.Find(buttons + "Button-logout"));
        Assert.Null(GameObject.Find(buttons + "Button-Sound"));
        Assert.Null(GameObject.Find(buttons + "Button-Music-mute"));

        // Sound-mute turns effects on and swaps in Sound, whose click turns them off again.
        GameFixture.Click(buttons + "Button-Sound-mute");
        GameFixture.Click(buttons + "Button-Sound");
        Assert.False(sound.CanPlaySoundEffect());
        Assert.Null(GameObject.Find(buttons + "Button-Sound"));
        // The Music button stops the music as well as disabling it.
        GameFixture.Click(buttons + "Button-Music");
        Assert.False(sound.CanPlayBackSound());
        Assert.False(sound.IsBackSoundPlaying());

        // Both mute buttons bring their sound back, and music plays again.
        GameFixture.Click(buttons + "Button-Sound-mute");
        GameFixture.Click(buttons + "Button-Music-mute");
        Assert.True(sound.CanPlaySoundEffect() && sound.CanPlayBackSound() && sound.IsBackSoundPlaying());
        Assert.Null(GameObject.Find(buttons + "Button-Music-mute"));

        List<string> logs = new List<string>();
        Action<LogType, string> log = (t, m) => logs.Add(m);
        // The exit request reaches the SDK only as a log line, so the handler is attached just
        // around the Menu click.
        Debug.Logged += log;
        GameFixture.Click(buttons + "Button-Menu");
        Debug.Logged -= log;
        Assert.Contains(logs, m => m.Contains("SDKBridge CallSDK " + SDKType.ONEXITGAME));

        // Restart closes the settings page.
        GameFixture.Click("NormalRoot/SettingsPage(Clone)/Frame/Button-Restart");
        Assert.Null(GameObject.Find("NormalRoot/SettingsPage(Clone)"));
    }

    /// <summary>
    /// Sets the streak and today's flags as if the game had not yet been opened today.
    /// </summary>
    static void NewDay(int days, bool launchedYesterday)
    {
        GameFixture.Home();
        // Marking the chapter guide as done keeps it from opening over the login reward.
        InitScript.SetUIGuideMask("BigLevelToSmallLevel", true);
        PlayerPrefs.SetInt("[" + InitScript.CONTINUOUS_LOGIN_REWARD_DAYS + "]", days);
        // Yesterday's launch flag is keyed by yesterday's short date string. Whether it is set
        // decides if the streak grows or restarts.
        PlayerPrefs.SetInt(string.Format("[{0}][{1}]", InitScript.LAUNCH_GAME_SOMEDAY, DateTime.Now.AddDays(-1).ToShortDateString()), launchedYesterday ? 1 : 0);
        // Clearing today's launch and claim flags makes the main page treat this as the first
        // opening today.
        InitScript.SetContinueLoginRewardLaunch(DateTime.Now, false);
        InitScript.SetContinueLoginRewardGot(DateTime.Now, false);
        // Showing the main page reruns the daily check, and 0.1 seconds lets the login page
        // appear.
        TTUIPage.ShowPage<GameMainPage>();
        Player.Run(0.1f);
    }

    [Fact]
    public void DailyLoginGrowsTheStreakAndPaysTodayOnce()
    {
        // Login days 2 and reward days 3, with yesterday launched, each grow by one, to 3 and 4.
        PlayerPrefs.SetInt(InitScript.CONTINUOUS_LOGIN_DAYS, 2);
        // Tracked is cleared first so it holds only this run's event.
        AdjustTapper.Tracked.Clear();
        NewDay(3, true);
        Assert.Equal(4, InitScript.GetContinueLoginRewardDays());
        Assert.Equal(3, InitScript.GetContinuousLoginDays());
        Assert.Equal(new[] { "jzuwb6" }, AdjustTapper.Tracked);
        string days = "NormalRoot/LoginRewardPage(Clone)/Frame/Days/";
        // Day 4 carries the today mark, and day 3 does not.
        Assert.NotNull(GameObject.Find(days + "day4/today"));
        Assert.Null(GameObject.Find(days + "day3/today"));

        int coins = InitScript.GetCoinsCount();
        GameFixture.Click("NormalRoot/LoginRewardPage(Clone)/Frame/Buttons/Button-claim");
        // Claiming pays 50 coins, shows 50 in the popup and records today as claimed.
        Assert.Equal(coins + 50, InitScript.GetCoinsCount());
        Assert.Equal("50", TextAt(Prop + "/RewardRoot/items/RewardItem(Clone)/num/Text"));
        Assert.True(InitScript.GetContinueLoginRewardGot(DateTime.Now));
        GameFixture.Click(Prop + "/trigger");

        // Reshowing the main page on the same day neither reopens the login page nor pays again.
        TTUIPage.ShowPage<GameMainPage>();
        Assert.Null(GameObject.Find("NormalRoot/LoginRewardPage(Clone)"));
        Assert.Equal(coins + 50, InitScript.GetCoinsCount());
    }

    [Fact]
    public void TasksShowProgressAndACompleteOnePaysOnce()
    {
        // The level is saved here and written back at the end.
        int level = InitScript.GetCurrentLevel();
        GameFixture.Home();
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, 21);
        // Clears the claimed flags of three task ids so that earlier runs cannot leave their rows
        // already claimed.
        foreach (int id in new[] { 10001, 20001, 20008 }) InitScript.SetTaskRewardClaim(id, false);
        int destroyed = InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(0, 0));
        // Adding the difference puts the destroy counter for key (0, 0) at exactly 499, one short
        // of 500.
        InitScript.AddItemDestroyCount(ItemDestroyData.GetKey(0, 0), 499 - destroyed);
        PlayerPrefs.SetInt(InitScript.TOTAL_PAY_TIMES, 1);
        // Going home first makes the task page build its rows from the new prefs.
        GameFixture.Click(Main + "/BottomBar/Button-home");
        GameFixture.Click(Main + "/BottomBar/Button-task");

        Transform rows = GameFixture.Find(Tasks).transform;
        // With current level 21, the first row reads 20/20.
        Assert.Equal("20/20", rows.GetChild(0).Find("process").GetComponent<Text>().text);
        Assert.False(rows.GetChild(1).Find("claim").GetComponent<Button>().interactable);
        // One short of its target, the row keeps its claim button disabled.
        Assert.Equal("499/500", rows.GetChild(9).Find("process").GetComponent<Text>().text);
        Assert.False(rows.GetChild(9).Find("claim").GetComponent<Button>().interactable);
        // One recorded payment completes row 16, which pays coins.
        Assert.Equal("1/1", rows.GetChild(16).Find("process").GetComponent<Text>().text);
        Assert.Equal("coin", rows.GetChild(16).Find("Icon").GetComponent<Image>().overrideSprite.name);

        int coins = InitScript.GetCoinsCount();
        // The first TaskItem's claim pays 8 coins and shows them in the popup's coins view.
        GameFixture.Click(Tasks + "/TaskItem(Clone)/claim");
        Assert.Equal(coins + 8, InitScript.GetCoinsCount());
        Assert.Equal("8", TextAt(Prop + "/CoinsRoot/coins/Text"));
        GameFixture.Click(Prop + "/trigger");
        // After the popup closes, row 0 shows complete instead of a claim button, and task 10001
        // is marked claimed.
        Assert.True(rows.GetChild(0).Find("complete").gameObject.activeSelf);
        Assert.False(rows.GetChild(0).Find("claim").gameObject.activeSelf);
        Assert.True(InitScript.IsTaskRewardClaim(10001));
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, level);
    }

    [Fact]
    public void RewardPopupShowsPropCoinsOrRowsAndClosesOnTap()
    {
        GameFixture.Home();
        TTUIPage.ShowPage<GetPropPage>();
        // PROP_BUY fills the open popup with the bought prop's image only.
        AppFacade.Instance.SendMessageCommand("PROP_BUY", PropType.CROSS);
        Assert.NotNull(GameObject.Find(Prop + "/PropRoot/cross"));
        Assert.Null(GameObject.Find(Prop + "/PropRoot/hammer"));
        // The popup replaces the main page.
        Assert.Null(GameObject.Find(Main));

        // The coins variant hides the prop view and shows the amount.
        GetPropPage.ShowGetCoinsPage(30);
        Assert.Null(GameObject.Find(Prop + "/PropRoot"));
        Assert.Equal("30", TextAt(Prop + "/CoinsRoot/coins/Text"));

        GetPropPage.ShowPageWithData(new List<RewardItem> {
            new RewardItem(RewardType.Coin, 5), new RewardItem(RewardType.Hammer, 1),
            new RewardItem(RewardType.Cross, 2), new RewardItem(RewardType.Colorful, 3) });
        // A list of four rewards builds one row each, laid out three per line, in list order.
        Player.Run(0.1f);
        Transform items = GameFixture.Find(Prop + "/RewardRoot/items").transform;
        Assert.Equal(4, items.childCount);
        Assert.Equal(3, items.GetComponent<GridLayoutGroup>().constraintCount);
        // Row 1 is the hammer, and row 3 shows the colorful count of 3.
        Assert.Equal("hammer", items.GetChild(1).Find("Icon").GetComponent<Image>().overrideSprite.name);
        Assert.Equal("3", items.GetChild(3).Find("num/Text").GetComponent<Text>().text);

        // Tapping the trigger closes the popup and brings the main page back.
        GameFixture.Click(Prop + "/trigger");
        Assert.Null(GameObject.Find(Prop));
        Assert.NotNull(GameObject.Find(Main));
    }

    [Fact]
    public void StreakResetsWithoutYesterday()
    {
        // Without yesterday's launch, the reward streak restarts at day 1 and login days drop to
        // 0, whatever the streak was.
        NewDay(5, false);
        Assert.Equal(1, InitScript.GetContinueLoginRewardDays());
        Assert.Equal(0, InitScript.GetContinuousLoginDays());
        GameFixture.Find("NormalRoot/LoginRewardPage(Clone)/Frame/Days/day1/today");
        GameFixture.Home();
    }
}
