/*
 * Tests the parts of the game that talk to the phone (ads, shop, leaderboard, event tracker and
 * Facebook) by watching what goes out. The static constructor adds every Debug message to Logs,
 * Calls() keeps the SDK bridge ids from those lines, and AdjustTapper.Tracked lists the tokens the
 * tracker sent. Tests clear Logs right before the action they check, so Calls holds only that
 * action's ids. Unmark deletes the tracker's once-only and today marks so an event can be sent
 * again. Billing success, removed ads and the current level are put back at the end of the tests
 * that change them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FruitGarden;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The phone-side jobs through the booted game and the stand-ins of the native layer and Facebook.
/// </summary>
[Collection("Game")]
public class PhoneTests
{
    const string Main = "NormalRoot/GameMainPage(Clone)/", Pages = Main + "MiddlePanel/Pages/";
    const string Video = Pages + "Video/Frame/", Rank = Pages + "Rank/", Shop = Pages + "Shop/Scroll View/Viewport/Content";
    /// <summary>
    /// Shared by all tests in the class and emptied only by Logs.Clear.
    /// </summary>
    static readonly List<string> Logs = new List<string>();

    static PhoneTests()
    {
        // A static constructor runs once per type, so one handler feeds Logs for the whole class.
        Debug.Logged += (type, message) => Logs.Add(message);
    }

    /// <summary>The ids sent to the SDK bridge since Logs was cleared.</summary>
    static List<int> Calls()
    {
        // Takes the third space-separated word as the id, so "SDKBridge CallSDK 39" gives 39. A
        // non-numeric word there would make int.Parse throw.
        return Logs.Where(l => l.StartsWith("SDKBridge CallSDK ")).Select(l => int.Parse(l.Split(' ')[2])).ToList();
    }

    static string Text(string path)
    {
        return GameFixture.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Fetched from the facade on each use.
    /// </summary>
    static TapperEventManager Tapper { get { return AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager"); } }

    static string Mark(string token, DateTime day)
    {
        // Builds today's mark: the token and a short date string inside the prefix the tracker
        // uses.
        return string.Format("[/!TAPPEREVENTMANGER~/][{0}][{1}]", token, day.ToShortDateString());
    }

    /// <summary>Clears the once-only and today's marks of the tokens, and the tracker's list.</summary>
    static void Unmark(params string[] tokens)
    {
        foreach (string t in tokens)
        {
            // The mark without a date is the once-only one.
            PlayerPrefs.DeleteKey("[/!TAPPEREVENTMANGER~/][" + t + "]");
            PlayerPrefs.DeleteKey(Mark(t, DateTime.Now));
        }
        // Emptying Tracked means a test sees only the tokens its own actions send.
        AdjustTapper.Tracked.Clear();
    }

    [Fact]
    public void FreeCoinVideoPaysThenCoolsDownOnSimulatedTime()
    {
        // Today's watch count is stored under the constant plus today's short date.
        string today = InitScript.FREE_COINS_VIDEO_TIMES_TODAY + DateTime.Now.ToShortDateString();
        PlayerPrefs.SetInt(today, 0);
        // A next allowed time one minute in the past makes the video watchable now.
        InitScript.SetNextCanWatchFreeCoinsTimes(DateTime.Now.AddMinutes(-1));
        Unmark("wii8gx");
        GameFixture.Home();
        int coins = InitScript.GetCoinsCount(), total = InitScript.GetTotalFreeCoinsVideoTimes();
        GameFixture.Click(Video + "Button-watch");
        // One watch pays 20 coins, and the top bar shows the new total at once.
        Assert.Equal((coins + 20).ToString(), Text(Main + "TopBarPage/Frame/Button-coins/Text"));
        Assert.Equal("1/3", Text(Video + "remainTimes"));
        Assert.Equal(total + 1, InitScript.GetTotalFreeCoinsVideoTimes());
        Assert.Equal(new[] { "wii8gx", "yueh4j" }, AdjustTapper.Tracked);
        // The cooldown starts and reads 14:59 right after the watch.
        Assert.Equal("14:59", Text(Video + "Button-remain/Text"));

        // The cooldown is in wall-clock ticks: a short one, moved behind before the countdown ends.
        InitScript.SetNextCanWatchFreeCoinsTimes(DateTime.Now.AddSeconds(2.9));
        GameFixture.Home();
        // A deadline 2.9 seconds ahead reads 00:02, since only whole seconds are shown.
        Assert.Equal("00:02", Text(Video + "Button-remain/Text"));
        // Moving the deadline to now ends the countdown within the 3 simulated seconds, whatever
        // the wall clock does.
        InitScript.SetNextCanWatchFreeCoinsTimes(DateTime.Now);
        Player.Run(3f);
        Assert.Equal("00:00", Text(Video + "Button-remain/Text"));
        Player.Run(1f);
        // One more second re-enables the watch button.
        Assert.True(GameFixture.Find(Video + "Button-watch").GetComponent<Button>().interactable);

        // Three watches today is the cap: the button is disabled, the count reads 3/3 and a click
        // pays nothing.
        PlayerPrefs.SetInt(today, 3);
        GameFixture.Home();
        coins = InitScript.GetCoinsCount();
        GameFixture.Click(Video + "Button-watch");
        Assert.False(GameFixture.Find(Video + "Button-watch").GetComponent<Button>().interactable);
        Assert.Equal("3/3", Text(Video + "remainTimes"));
        Assert.Equal(coins, InitScript.GetCoinsCount());
    }

    [Fact]
    public void X2VideosPayTheDoubledLoginAndWinRewards()
    {
        // The error count is saved so the test can check that no new errors are logged.
        int errors = GameFixture.Errors.Count;
        GameFixture.Home();
        // Resetting the streak and today's claim brings up the login reward page again.
        InitScript.ResetContinueLoginRewardDays();
        InitScript.SetContinueLoginRewardGot(DateTime.Now, false);
        TTUIPage.ShowPage<GameMainPage>();
        int coins = InitScript.GetCoinsCount();
        GameFixture.Click("NormalRoot/LoginRewardPage(Clone)/Frame/Buttons/Button-x2");
        // The doubled login reward pays 40 coins and closes the page.
        Assert.Equal(coins + 40, InitScript.GetCoinsCount());
        Assert.Null(GameObject.Find("NormalRoot/LoginRewardPage(Clone)"));

        LevelData data = GameFixture.Level(3);
        GameFixture.Play(data, 3);
        // Deleting level 3's win-reward flag lets this win pay again.
        PlayerPrefs.DeleteKey("[" + InitScript.HAS_GET_GAMEWIN_REWARD + "][3]");
        // Sets the score to the level's star1 value before the win page opens.
        LevelManager.Instance.gameData.totalScore = data.star1;
        Logs.Clear();
        TTUIPage.ShowPage<GameWinPage>();
        Player.Run(2f);
        const string Win = "NormalRoot/GameWinPage(Clone)/";
        // No advert frame appears on the win page.
        Assert.Null(GameObject.Find(Win + "Frame-adv"));
        coins = InitScript.GetCoinsCount();
        GameFixture.Click(Win + "Frame/buttons/Button-x2");
        // The x2 button pays 10 coins, and the label reads x10.
        Assert.Equal(coins + 10, InitScript.GetCoinsCount());
        Assert.Equal("x10", Text(Win + "Frame/coinReward/coins/Text"));
        GameFixture.Click(Win + "Frame/Button-close");
        Player.Run(0.5f);
        // Closing does not pay again, and the square ad is hidden but never shown.
        Assert.Equal(coins + 10, InitScript.GetCoinsCount());
        Assert.DoesNotContain(SDKActionName.ShowSquareAd, Calls());
        Assert.Contains(SDKActionName.HideSquareAd, Calls());
        Assert.Equal(errors, GameFixture.Errors.Count);
        GameFixture.Home();
    }

    [Fact]
    public void LeaderboardConnectsFillsRowsAsksAgainAndFallsBackOnSignInFailure()
    {
        // The bridge's message handler is called directly with JSON, the form in which the phone
        // side delivers it.
        SDKManager sdk = AppFacade.Instance.GetManager<SDKManager>("SDKManager");
        int level = InitScript.GetCurrentLevel();
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, 7);
        // Deleting the local head index lets the board choose one, which must stay the same on
        // later visits.
        PlayerPrefs.DeleteKey(InitScript.PLAYER_HEAD_IMAGE_INDEX + "local");
        GameFixture.Home();
        // Sending this message first leaves the board unconnected, since the same message at the
        // end brings the connect button back.
        sdk.OnSDKMessage("{\"ID\":9}");
        Logs.Clear();
        GameFixture.Click(Rank + "UnConnection/Button-connect");
        // Connecting sends ids 6, 7 and 8 in this order.
        Assert.Equal(new[] { 6, 7, 8 }, Calls());
        Assert.Equal("You", Text(Rank + "PlayerRankItem/name"));
        // With current level 7, the player's own row shows 6.
        Assert.Equal("6", Text(Rank + "PlayerRankItem/score"));
        int head = InitScript.GetPlayerHeadImageIndex("local");
        Assert.Equal("head" + head, GameFixture.Find(Rank + "PlayerRankItem/head").GetComponent<Image>().sprite.name);
        Assert.Equal("Player", Text(Rank + "Scroll View/Viewport/Content/RankItem(Clone)/name"));
        Assert.Null(GameObject.Find(Rank + "UnConnection"));

        GameFixture.Click(Main + "BottomBar/Button-home");
        Logs.Clear();
        GameFixture.Click(Main + "BottomBar/Button-rank");
        // Returning to the rank page asks again with the same three ids and keeps the head.
        Assert.Equal(new[] { 6, 7, 8 }, Calls());
        Assert.Equal(head, InitScript.GetPlayerHeadImageIndex("local"));

        sdk.OnSDKMessage("{\"ID\":9}");
        // The message swaps the list back to the connect button.
        Assert.True(GameFixture.Find(Rank + "UnConnection/Button-connect").activeSelf);
        Assert.Null(GameObject.Find(Rank + "Scroll View"));
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, level);
    }

    [Fact]
    public void ShopEntriesBuyThroughTheBridgeAndGrantOnlyWhenPaid()
    {
        int errors = GameFixture.Errors.Count;
        GameFixture.Home();
        // The shop builds one entry per purchase record.
        Assert.Equal(IAPManager.PurchaseDatas.Count, GameFixture.Find(Shop).GetComponentsInChildren<PurchaseItem>().Length);
        Assert.Equal("$0.99 300", Text(Shop + "/gift0099/price") + " " + Text(Shop + "/gift0099/coins"));
        int coins = InitScript.GetCoinsCount(), pays = InitScript.GetTotalPayTimes();
        Logs.Clear();
        // Without billing success, buying sends id 39 and grants nothing.
        GameFixture.Click(Shop + "/coins100/Button");
        Assert.Equal(new[] { 39 }, Calls());
        Assert.Equal(coins, InitScript.GetCoinsCount());

        InitScript.SetRemoveAds(false);
        Unmark("26jpoc", "p5jvdh");
        int hammers = PlayerPrefs.GetInt(PropType.HAMMER + "count");
        // The flag is set inside try so that the finally block switches it off even if an
        // assertion fails.
        SDKBridge.BillingSucceeds = true;
        try
        {
            Logs.Clear();
            GameFixture.Click(Shop + "/gift0099/Button");
            // gift0099 pays 300 coins and a hammer, counts a payment and removes ads. Removing ads
            // hides the banner and sends the home interstitial setting.
            Assert.Equal(coins + 300, InitScript.GetCoinsCount());
            Assert.Equal(hammers + 1, PlayerPrefs.GetInt(PropType.HAMMER + "count"));
            Assert.Equal(pays + 1, InitScript.GetTotalPayTimes());
            Assert.True(InitScript.GetRemoveAds());
            Assert.Equal(new[] { 39, 43, SDKType.HIDE_BANNER, SDK.SDK_ID.SET_HOME_SHOW_INTERSTITIAL }, Calls());
            // The gift leaves the shop once bought, and the popup lists four rewards.
            Assert.Null(GameObject.Find(Shop + "/gift0099"));
            Assert.Equal(4, GameFixture.Find("PopUpRoot/GetPropPage(Clone)/RewardRoot/items").transform.childCount);

            GameFixture.Home();
            Logs.Clear();
            GameFixture.Click(Shop + "/coins100/Button");
            // coins100 now adds 100 more, 400 in all since the start.
            Assert.Equal(coins + 400, InitScript.GetCoinsCount());
            // Each of the two purchase tokens goes out once across both buys.
            Assert.Equal(new[] { "26jpoc", "p5jvdh" }, AdjustTapper.Tracked.Where(t => t == "26jpoc" || t == "p5jvdh"));
            // Ads are already removed, so the banner is not hidden a second time.
            Assert.DoesNotContain(SDKType.HIDE_BANNER, Calls());
        }
        finally
        {
            SDKBridge.BillingSucceeds = false;
        }

        // An unknown sku logs an error and changes no coins. The error is then taken off the list
        // so the count matches the start.
        AppFacade.Instance.GetManager<IAPManager>("IAPManager").HandleCoinsRequest("nope");
        Assert.Equal("skuid nope not found!", GameFixture.Errors.Last());
        GameFixture.Errors.RemoveAt(GameFixture.Errors.Count - 1);
        Assert.Equal(coins + 400, InitScript.GetCoinsCount());
        Assert.Equal(errors, GameFixture.Errors.Count);
        InitScript.SetRemoveAds(false);
        GameFixture.Home();
    }

    [Fact]
    public void AdsFollowThePagesUnlessRemoved()
    {
        // The same chapter visit is run with ads and then with ads removed.
        foreach (bool removed in new[] { false, true })
        {
            InitScript.SetRemoveAds(removed);
            GameFixture.Home();
            Logs.Clear();
            GameFixture.Click(Pages + "Home/Scroll View/Viewport/Content/Level/Button");
            GameFixture.Click("NormalRoot/SmallLevelPage(Clone)/TopBarPage/Frame/Button-back");
            int[] all = { SDK.SDK_ID.HIDE_VIDEOAD, SDKType.SHOW_TOP_BANNER, SDK.SDK_ID.SHOW_VIDEOAD, SDKType.HIDE_BANNER };
            // The four calls come in this order over the visit, and removing ads drops the first
            // two.
            Assert.Equal(all.Skip(removed ? 2 : 0), Calls());
        }
        InitScript.SetRemoveAds(false);

        GameFixture.Play(GameFixture.Level(2), 2);
        Logs.Clear();
        // Escape for one frame opens the pause page without any SDK call.
        Input.SetKeyDown(KeyCode.Escape);
        Player.Frame();
        Assert.True(GameFixture.Find("NormalRoot/GamePausePage(Clone)/Frame").activeSelf);
        Assert.Empty(Calls());
        GameFixture.Click("NormalRoot/GamePausePage(Clone)/Frame/Buttons/Button-Menu");
        Player.Run(1f);
        // Leaving to the menu sends Native_Close first.
        Assert.Equal(MsgType.Native_Close, Calls().First());
        GameFixture.Home();
    }

    [Fact]
    public void TrackerSendsByMarkTypeAndMilestones()
    {
        // Only yesterday's mark exists for wii8gx, and it does not block today's send.
        Unmark("ub3dvx", "wii8gx", "v4u4ka");
        PlayerPrefs.SetInt(Mark("wii8gx", DateTime.Now.AddDays(-1)), 1);
        foreach (string name in new[] { "user_main", "video_user", "video_times", "time_3min", "no such event" })
        {
            // Each event is sent twice. The first two tokens and v4u4ka go out once, yueh4j goes
            // out both times, and the unknown name only logs.
            Tapper.SendEvent(name);
            Tapper.SendEvent(name);
        }
        Assert.Equal(new[] { "ub3dvx", "wii8gx", "yueh4j", "yueh4j", "v4u4ka" }, AdjustTapper.Tracked);
        Assert.Equal("event id no such event not found.", Logs.Last());

        // The milestone calls below must send these 19 tokens in exactly this order.
        string[] reached = { "7kayfx", "x9vrgj", "61b9fo", "9r4xmc", "3vtr3i", "5ovkag", "pr7ruz", "cy7o99", "26jpoc", "p5jvdh",
            "q25rio", "3urymf", "jzuwb6", "b1bz4r", "3bhpo4", "v4u4ka", "hlyjjf", "6iiiav", "6ar3c2" };
        Unmark(reached);
        int level = InitScript.GetCurrentLevel();
        // These counters feed the milestone calls below.
        InitScript.AddCoinsCount(300);
        PlayerPrefs.SetInt("[" + InitScript.TOTAL_PAGE_OPEN_TIMES + "][shop]", 5);
        PlayerPrefs.SetInt(InitScript.TOTAL_PAY_TIMES, 2);
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, 40);
        PlayerPrefs.SetInt(InitScript.CONTINUOUS_LOGIN_DAYS, 4);
        PlayerPrefs.SetInt(InitScript.BUY_PROP_TIMES, 3);
        Tapper.TapperFinishLevel(50);
        Tapper.TapperEnterPage("shop");
        Tapper.PurchaseTimesTapper();
        Tapper.PayUserFinishLevel();
        Tapper.ContinuousLoginTapper();
        Tapper.BuyPropTimes();
        Tapper.GamePlayTimes(5);
        Tapper.OpenShopPageTimes(10);
        Assert.Equal(reached, AdjustTapper.Tracked);
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, level);
    }

    [Fact]
    public void FacebookLoginShowsInviteAndCallsReachTheSdk()
    {
        FBAgent fb = FBAgent.main;
        // The test starts logged out: the rank page has no invite button, and sharing only logs
        // one message.
        fb.Logout();
        GameFixture.Home();
        Assert.Null(GameObject.Find(Rank + "Button-FBInvite"));
        Logs.Clear();
        fb.ShareLink();
        Assert.Equal(new[] { "[FBLog]分享link失败，请先登录" }, Logs);

        fb.Login();
        // Login grants public_profile and shows the invite button on the rank page.
        Assert.Contains("public_profile", Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
        Logs.Clear();
        GameFixture.Click(Rank + "Button-FBInvite");
        fb.ShareLink();
        fb.AppRequestWithAppUsers();
        fb.GetUserFriends();
        fb.ShareScreenshot();
        // Asking for publishing adds publish_actions.
        fb.GetPublishAction();
        Assert.Contains("publish_actions", Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
        // Each call leaves an [FBLog] line containing its answer.
        foreach (string answer in new[] { "app_non_users", "example-game-page", "app_users", "/me/friends", "/me/photos", "Login Succeed." })
            Assert.Contains(Logs, l => l.StartsWith("[FBLog]") && l.Contains(answer));

        fb.Logout();
        // Logging out removes the invite button again.
        Assert.Null(GameObject.Find(Rank + "Button-FBInvite"));
    }
}
