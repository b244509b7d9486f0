/*
 * Drives chapter 0's level grid through the booted game: each test writes progress into
 * PlayerPrefs, opens pages by clicking hierarchy paths, then reads texts, button states and which
 * objects are found. OpenGrid is the shared setup. It must write its prefs before the chapter
 * click, because the grid is built from them when it opens. Recorder registers with the Controller
 * for a message name and keeps each body, so a test can check what a click sent. Most tests end
 * with GameFixture.Home so the next one starts from the main page, and both guide tests put
 * LAUNCH_TIME back to 1.
 */
using System.Collections.Generic;
using System.Linq;
using FruitGarden;
using PribeZa.UI;
using PureMVC.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level map: chapter 0's level grid, starting a level from it, back and coins, the star
/// gifts and the first-run guide.
/// </summary>
[Collection("Game")]
public class MapTests
{
    /// <summary>
    /// Button on the main page's Home page whose click opens chapter 0's grid.
    /// </summary>
    const string Chapter = "NormalRoot/GameMainPage(Clone)/MiddlePanel/Pages/Home/Scroll View/Viewport/Content/Level/Button";
    const string Grid = "NormalRoot/SmallLevelPage(Clone)/";
    const string Gifts = "NormalRoot/StarsRewardsPage(Clone)/Frame/";

    /// <summary>
    /// Keeps message.Body of every message delivered to it, in arrival order, and only hears the
    /// names it was registered for.
    /// </summary>
    class Recorder : IView
    {
        public readonly List<object> Bodies = new List<object>();
        public void OnMessage(IMessage message) { Bodies.Add(message.Body); }
    }

    /// <summary>
    /// Sets the current level, chapter 0's stars (from level 1 on) and its claimed gifts, with the
    /// guide done, then opens the grid from the main page.
    /// </summary>
    static void OpenGrid(int current, int[] stars, int claimed = 0)
    {
        InitScript.SetUIGuideMask("BigLevelToSmallLevel", true);
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, current);
        // Levels past the given array get -1, which the grid shows as unplayed. For stars {3, 2,
        // 1, 3}, levels 1 to 4 get 3, 2, 1 and 3, and levels 5 to 40 get -1.
        for (int l = 1; l <= 40; l++) PlayerPrefs.SetInt(InitScript.STAR_COUNT + l, l <= stars.Length ? stars[l - 1] : -1);
        // Marks the first claimed gifts of chapter 0 as taken and clears the rest, so claimed 1
        // leaves gifts 1 and 2 open.
        for (int g = 0; g < 3; g++) InitScript.SetStarRewardHasGet(0, g, g < claimed);
        // Going home first means the chapter click always opens a freshly built grid.
        GameFixture.Home();
        GameFixture.Click(Chapter);
    }

    static int[] Threes(int levels) { return Enumerable.Repeat(3, levels).ToArray(); }
    static string Lv(int n) { return Grid + "Scroll View/Viewport/Content/level" + n + "/level"; }
    /// <summary>
    /// Returns false instead of failing when the path is not found, so it can check that something
    /// is hidden.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path) != null; }
    static string Text(string path) { return GameFixture.Find(path).GetComponent<Text>().text; }
    static bool Interactable(string path) { return GameFixture.Find(path).GetComponent<Button>().interactable; }
    /// <summary>
    /// Counts the visible "show" child of each of the three star slots, giving 0 to 3.
    /// </summary>
    static int StarsShown(int n) { return Enumerable.Range(1, 3).Count(i => Shown(Lv(n) + "/Stars/star" + i + "/show")); }
    /// <summary>
    /// Adds up the hammer, cross and colorful counters, each stored under its type name plus
    /// "count" with 0 as default. A one-prop gift raises the total by exactly 1.
    /// </summary>
    static int Props() { return new[] { PropType.HAMMER, PropType.CROSS, PropType.COLORFUL }.Sum(p => PlayerPrefs.GetInt(p + "count", 0)); }
    /// <summary>
    /// The 0.1 seconds of play lets the game handle the Escape press before the test looks at the
    /// result.
    /// </summary>
    static void Back() { Input.SetKeyDown(KeyCode.Escape); Player.Run(0.1f); }

    static void AssertOnMain()
    {
        Assert.False(Shown("NormalRoot/SmallLevelPage(Clone)"));
        GameFixture.Find("NormalRoot/GameMainPage(Clone)");
    }

    [Fact]
    public void GridShowsNumbersLocksBossesStarsAndRefreshes()
    {
        // Current level is 5, and levels 1 to 4 hold 3, 2, 1 and 3 stars.
        OpenGrid(5, new[] { 3, 2, 1, 3 });
        Assert.Equal(new[] { 3, 2, 1, 3, 0 }, Enumerable.Range(1, 5).Select(StarsShown));
        Assert.True(Interactable(Lv(5)) && !Shown(Lv(5) + "/lock"));
        // A level past the current one is locked, cannot be clicked and shows no star row.
        Assert.True(!Interactable(Lv(6)) && Shown(Lv(6) + "/lock") && !Shown(Lv(6) + "/Stars"));
        // A boss level shows its boss mark and no lock, even though it lies past level 5.
        Assert.True(Shown(Lv(10) + "/boss") && !Shown(Lv(10) + "/lock"));
        Assert.Equal("40", Text(Lv(40) + "/number"));
        // The box counts 3 + 2 + 1 + 3 = 9 stars against the first gift's 30, so the slider sits
        // at 9 / 30 = 0.3.
        Assert.Equal("9/30", Text(Grid + "Button-box/Text"));
        Assert.Equal(0.3f, GameFixture.Find(Grid + "Button-box/slider").GetComponent<Slider>().value, 3);

        InitScript.AddCoinsCount(5);
        // Changing coins alone does not redraw the top bar; the COINS_CHANGE message does.
        AppFacade.Instance.SendMessageCommand("COINS_CHANGE", null);
        Assert.Equal(InitScript.GetCoinsCount().ToString(), Text(Grid + "TopBarPage/Frame/Button-coins/Text"));
        // Three stars on level 5 lift the total to 12. The box shows 12/30, the top bar shows
        // 12/120 (40 levels times 3 stars), and level 6 opens.
        InitScript.LevelComplete(new LevelCompleteData { level = 5, starCount = 3, score = 100 });
        Assert.Equal("12/30", Text(Grid + "Button-box/Text"));
        Assert.Equal("12/120", Text(Grid + "TopBarPage/Frame/Button-stars/Text"));
        Assert.True(StarsShown(5) == 3 && Interactable(Lv(6)));
        GameFixture.Home();
    }

    [Fact]
    public void UnlockedLevelSendsStartGameLockedOneDoesNot()
    {
        OpenGrid(5, new int[0]);
        PlayerPrefs.SetInt(InitScript.FIRST_PLAY, 1);
        Recorder startGame = new Recorder();
        // The recorder is registered only around the two clicks and removed right after, so later
        // StartGame messages are not recorded.
        Controller.Instance.RegisterViewCommand(startGame, new[] { "StartGame" });
        GameFixture.Click(Lv(6));
        GameFixture.Click(Lv(5));
        Controller.Instance.RemoveViewCommand(startGame, new[] { "StartGame" });
        // The locked level 6 sends nothing, and level 5 sends one StartGame whose body is the
        // level number.
        Assert.Equal(new object[] { 5 }, startGame.Bodies);
        // Starting the level also leaves GiftPage active.
        Assert.True(TTUIPage.allPages["GiftPage"].isActive());
        GameFixture.Home();
    }

    [Fact]
    public void BackButtonBackKeyAndCoinsLeaveForTheMainPage()
    {
        OpenGrid(5, new int[0]);
        // Three ways off the grid are checked in turn: the back button, the Escape key and the
        // coins button.
        GameFixture.Click(Grid + "TopBarPage/Frame/Button-back");
        AssertOnMain();
        GameFixture.Click(Chapter);
        Back();
        AssertOnMain();
        GameFixture.Click(Chapter);
        GameFixture.Click(Grid + "TopBarPage/Frame/Button-coins");
        AssertOnMain();
        // One second lets the page scroll settle before the scrollbar is compared with page 1's
        // target value.
        Player.Run(1f);
        SliderControl pages = GameFixture.Find("NormalRoot/GameMainPage(Clone)/MiddlePanel").GetComponent<SliderControl>();
        Assert.Equal(pages.GetTargetValue(1), pages.m_Scrollbar.value, 2);
    }

    [Fact]
    public void BoxOpensStarGiftAndClaimGrantsMarksAndShowsIt()
    {
        // Ten three-star levels make 30 stars, exactly the first gift's target, so that gift can
        // be claimed.
        OpenGrid(11, Threes(10));
        // Seeding fixes which prop the gift draws, so the run repeats.
        Random.InitState(3);
        int props = Props();
        GameFixture.Click(Grid + "Button-box");
        // While a gift can be claimed, the gift page offers no close button.
        Assert.False(Shown(Gifts + "Button-close"));
        GameFixture.Click(Gifts + "content/active/Button-claim");
        Assert.Equal(props + 1, Props());
        Assert.True(InitScript.GetStarRewardHasGet(0, 0));
        // Tapping the popup's trigger closes it before the box is read again.
        GameFixture.Click("PopUpRoot/GetPropPage(Clone)/trigger");
        // Once gift 0 is taken, the box aims at the next target: 30 of 60.
        Assert.Equal("30/60", Text(Grid + "Button-box/Text"));
        GameFixture.Home();
    }

    [Fact]
    public void GuideLeadsToTheChapterThenTheCurrentLevelOnlyOnce()
    {
        PlayerPrefs.SetInt(InitScript.LAUNCH_TIME, 2);
        // Second launch, guide not yet done and current level 3 rather than 40 are the settings
        // under which the guide starts.
        InitScript.SetUIGuideMask("BigLevelToSmallLevel", false);
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, 3);
        PlayerPrefs.SetInt(InitScript.FIRST_PLAY, 1);
        try
        {
            GameFixture.Home();
            Assert.False(UIGuideManager.main.IsFinish);
            // Opening the main page already sets the chapter mask, while the grid step's mask,
            // SmallLevelToGame, stays unset.
            Assert.True(InitScript.GetUIGuideMask("BigLevelToSmallLevel"));
            Assert.False(InitScript.GetUIGuideMask("SmallLevelToGame"));
            GameFixture.Find(Chapter + "/Finger(Clone)");
            GameFixture.Click(Chapter);
            Assert.False(Shown(Chapter + "/Finger(Clone)"));
            // Escape and a click on level 2 leave the guide running. Only the current level, which
            // carries the finger, ends it.
            Back();
            GameFixture.Click(Lv(2));
            Assert.False(UIGuideManager.main.IsFinish);
            GameFixture.Find(Lv(3) + "/Finger(Clone)");
            GameFixture.Click(Lv(3));
            Assert.True(UIGuideManager.main.IsFinish);
            Assert.False(Shown(Lv(3) + "/Finger(Clone)"));
            GameFixture.Home();
            // Reopening home after the guide has finished does not restart it.
            Assert.True(UIGuideManager.main.IsFinish);
        }
        finally
        {
            // Putting back the first launch keeps the guide from starting in later tests.
            PlayerPrefs.SetInt(InitScript.LAUNCH_TIME, 1);
            GameFixture.Home();
        }
    }

    [Fact]
    public void GuideWaitsForSecondLaunchAndALevelBelow40()
    {
        InitScript.SetUIGuideMask("BigLevelToSmallLevel", false);
        PlayerPrefs.SetInt(InitScript.LAUNCH_TIME, 1);
        GameFixture.Home();
        // On the first launch the guide does not start.
        Assert.True(UIGuideManager.main.IsFinish);
        PlayerPrefs.SetInt(InitScript.LAUNCH_TIME, 2);
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, 40);
        GameFixture.Home();
        Assert.True(UIGuideManager.main.IsFinish);
        // At level 40 it does not start either, and the mask stays unset.
        Assert.False(InitScript.GetUIGuideMask("BigLevelToSmallLevel"));
        PlayerPrefs.SetInt(InitScript.LAUNCH_TIME, 1);
        InitScript.SetUIGuideMask("BigLevelToSmallLevel", true);
    }

    [Fact]
    public void GiftPageStatesFollowStarsAndAGiftIsGrantedOnce()
    {
        // Four three-star levels make 12 stars, below 30. The page therefore shows the locked view
        // with 12/30 and a close button.
        OpenGrid(5, Threes(4));
        GameFixture.Click(Grid + "Button-box");
        Assert.Equal("12/30", Text(Gifts + "content/unactive/star/Text"));
        Assert.True(Shown(Gifts + "Button-close") && !Shown(Gifts + "content/active"));
        Back();
        GameFixture.Find(Grid + "Button-box");
        GameFixture.Click(Gifts + "content/unactive/button-ok");
        Player.Run(0.5f);

        // With gift 0 claimed, 15 levels give 45 stars toward 60, and 45 / 60 puts the slider at
        // 0.75.
        OpenGrid(16, Threes(15), 1);
        Assert.Equal("45/60", Text(Grid + "Button-box/Text"));
        Assert.Equal(0.75f, GameFixture.Find(Grid + "Button-box/slider").GetComponent<Slider>().value, 3);

        // Sixty stars with only gift 0 taken make gift 1 claimable, worth 30 coins.
        OpenGrid(21, Threes(20), 1);
        int coins = InitScript.GetCoinsCount();
        GameFixture.Click(Grid + "Button-box");
        Assert.Equal("30", Text(Gifts + "content/active/coins/Text"));
        GameObject claim = GameFixture.Find(Gifts + "content/active/Button-claim");
        UnityEngine.EventSystems.EventSystem.Click(claim);
        // A second click on the same claim button must not pay again.
        UnityEngine.EventSystems.EventSystem.Click(claim);
        Assert.Equal(coins + 30, InitScript.GetCoinsCount());

        // All 40 levels at three stars with all three gifts taken leave 120/120 and a disabled
        // box.
        OpenGrid(40, Threes(40), 3);
        Assert.Equal("120/120", Text(Grid + "Button-box/Text"));
        Assert.False(Interactable(Grid + "Button-box"));
        GameFixture.Home();
    }

    [Fact]
    public void GiftContentsByIndex()
    {
        // Seeding makes the 30 draws repeat. The set must end with all three prop kinds and
        // nothing else.
        Random.InitState(7);
        HashSet<RewardType> drawn = new HashSet<RewardType>();
        for (int i = 0; i < 30; i++)
        {
            // The (0, 0) list holds exactly one randomly drawn prop, always a single unit.
            RewardItem prop = StarsRewardsPage.GetRewardListByIndex(0, 0).Single();
            Assert.Equal(1, prop.count);
            drawn.Add(prop.type);
        }
        Assert.Equal(new[] { RewardType.Hammer, RewardType.Cross, RewardType.Colorful }, drawn.OrderBy(t => t));
        // The (2, 1) list is one stack of 50 coins.
        RewardItem coins = StarsRewardsPage.GetRewardListByIndex(2, 1).Single();
        Assert.True(coins.type == RewardType.Coin && coins.count == 50);
        // The (0, 2) list holds one of each prop, in this order.
        Assert.Equal(new[] { RewardType.Hammer, RewardType.Cross, RewardType.Colorful },
            StarsRewardsPage.GetRewardListByIndex(0, 2).Select(r => r.type));
        Assert.Empty(StarsRewardsPage.GetRewardListByIndex(0, 3));
    }
}
