/*
 * Plays levels of the booted game the way a player would: it seeds UnityEngine.Random or edits
 * level data, then clicks squares and steps frames through Player. Colors and HasLine turn the
 * board into a grid of codes, so FindSwap can find a neighbour swap that does or does not make a
 * line of three before any click is sent. Swap clicks the pair and Settle runs frames until the
 * GameState leaves DESTROYING. The tests share one game through the "Game" collection, so each one
 * begins with GameFixture.Home or GameFixture.Play.
 */
using System.Collections.Generic;
using FruitGarden;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing a level through the booted game: boards are seeded, moves are clicks on the squares.
/// </summary>
[Collection("Game")]
public class PlayTests
{
    /// <summary>
    /// Reads LevelManager.Instance on every access instead of caching it.
    /// </summary>
    static LevelManager LM { get { return LevelManager.Instance; } }

    /// <summary>
    /// The board's fruit colours; any other piece gets a number of its own, so it makes no line.
    /// </summary>
    static int[,] Colors()
    {
        // The grid is sized from the level data. Each square returned by GetAllSquares writes its
        // own cell.
        int[,] g = new int[LM.data.maxRows, LM.data.maxCols];
        foreach (Square sq in LM.GetAllSquares())
        {
            BaseItemData d = sq.MiddleItem.baseData;
            // A non-base piece gets -1 - row * maxCols - col, which is unique to its cell. For
            // example, with 8 columns, (2,3) gets -1 - 16 - 3 = -20, so it can never equal a
            // neighbour's code.
            g[sq.row, sq.col] = d.id == ItemType.Base ? d.color : -1 - sq.row * LM.data.maxCols - sq.col;
        }
        return g;
    }

    /// <summary>
    /// Tests whether any cell starts three equal codes running right or down, and returns at the
    /// first one found.
    /// </summary>
    static bool HasLine(int[,] g)
    {
        for (int r = 0; r < g.GetLength(0); r++)
            for (int c = 0; c < g.GetLength(1); c++)
            {
                // The c + 2 bound keeps the look-ahead on the grid. With 7 columns, a cell at
                // column 5 has no room to the right and is skipped.
                if (c + 2 < g.GetLength(1) && g[r, c] == g[r, c + 1] && g[r, c] == g[r, c + 2]) return true;
                if (r + 2 < g.GetLength(0) && g[r, c] == g[r + 1, c] && g[r, c] == g[r + 2, c]) return true;
            }
        return false;
    }

    /// <summary>
    /// The first clickable neighbour pair whose swap makes (or, with match false, makes no) line.
    /// </summary>
    static Square[] FindSwap(bool match = true)
    {
        int[,] g = Colors();
        // Only the right and lower neighbours are tried, so each adjacent pair is checked once. A
        // neighbour off the board is caught by the null check below.
        foreach (Square a in LM.GetAllSquares())
            foreach (Square b in new[] { LM.GetSquare(a.row, a.col + 1), LM.GetSquare(a.row + 1, a.col) })
            {
                if (b == null || !a.Interactable || !b.Interactable) continue;
                // Swaps the two codes in the grid copy only. The next two lines test for a line
                // and then put both cells back, so g matches the board again before the next pair.
                int t = g[a.row, a.col]; g[a.row, a.col] = g[b.row, b.col]; g[b.row, b.col] = t;
                bool line = HasLine(g);
                g[b.row, b.col] = g[a.row, a.col]; g[a.row, a.col] = t;
                // Returns the first pair whose result equals match, or null when none does.
                // MoveOnce indexes the result directly, so it needs a pair to exist.
                if (line == match) return new[] { a, b };
            }
        return null;
    }

    static void Swap(Square a, Square b)
    {
        // A move is two clicks, one on each square, followed by Settle.
        EventSystem.Click(a.gameObject);
        EventSystem.Click(b.gameObject);
        Settle();
    }

    /// <summary>
    /// Runs frames until the move (swap, matches, falls, cascades) has resolved.
    /// </summary>
    static void Settle()
    {
        // One frame always runs so the move can begin. After that, up to 600 more frames run while
        // the state is DESTROYING, and the method returns even if the state is still DESTROYING
        // after that limit.
        Player.Frame();
        for (int i = 0; i < 600 && LM.GameState == GameState.DESTROYING; i++) Player.Frame();
    }

    static void MoveOnce()
    {
        Square[] s = FindSwap();
        Swap(s[0], s[1]);
    }

    static Animator Role()
    {
        // Tests read the animation triggers set on this Animator, such as "win" and "fail".
        return GameFixture.Find("Game(Clone)/Role").GetComponent<Animator>();
    }

    [Fact]
    public void StartLevelFirstDirectlyThenThroughGiftPage()
    {
        GameFixture.Home();
        int errors = GameFixture.Errors.Count;
        PlayerPrefs.DeleteKey(InitScript.FIRST_PLAY);
        // Seeds UnityEngine.Random before the start so the run repeats.
        Random.InitState(3);
        AppFacade.Instance.SendMessageCommand("StartGame", 3);
        Player.Frame();
        // 49 children, matching the r{row}c{col} square names used below.
        Assert.Equal(49, GameFixture.Find("Game(Clone)/Board").transform.childCount);
        // Grass is expected under r3c3 and, as the next line checks, absent from r0c0.
        GameFixture.Find("Game(Clone)/Board/r3c3/grass");
        Assert.Null(GameObject.Find("Game(Clone)/Board/r0c0/grass"));
        Assert.True(GameFixture.Find("NormalRoot/TargetPage(Clone)").activeSelf);
        // The freshly filled board must not already contain a line of three.
        Assert.False(HasLine(Colors()));
        GameFixture.Click("NormalRoot/TargetPage(Clone)/Trigger");

        // Starting level 2 goes through the GiftPage, whose play button leads to the READY state
        // with a full board.
        AppFacade.Instance.SendMessageCommand("StartGame", 2);
        GameFixture.Click("PopUpRoot/GiftPage(Clone)/Button-play");
        Assert.Equal(2, LM.data.level);
        Assert.Equal(GameState.READY, LM.GameState);
        Assert.Equal(49, LM.GetAllSquares().Count);
        Assert.Null(GameObject.Find("PopUpRoot/GiftPage(Clone)"));
        GameFixture.Click("NormalRoot/TargetPage(Clone)/Trigger");
        Assert.Equal(errors, GameFixture.Errors.Count);
    }

    [Fact]
    public void GoalsPopupShowsTargetsThenStartsPlayByItself()
    {
        GameFixture.Home();
        Random.InitState(1);
        LM.StartGame(GameFixture.Level(7));
        Transform targets = GameFixture.Find("NormalRoot/TargetPage(Clone)/frame/targets").transform;
        // The target slots show sprites in the order of the level's target list. The fourth slot
        // stays hidden.
        Assert.Equal("fruit_0", targets.Find("target1").GetComponent<Image>().sprite.name);
        Assert.Equal("fruit_2", targets.Find("target2").GetComponent<Image>().sprite.name);
        Assert.Equal("grass", targets.Find("target3").GetComponent<Image>().sprite.name);
        Assert.Equal("6", targets.Find("target3/Text").GetComponent<Text>().text);
        Assert.False(targets.Find("target4").gameObject.activeSelf);
        Assert.Equal(GameState.READY, LM.GameState);
        // 2.7 seconds pass with no clicks, after which the target page has closed and play has
        // begun by itself.
        Player.Run(2.7f);
        Assert.False(targets.gameObject.activeInHierarchy);
        Assert.Equal(GameState.PLAYING, LM.GameState);
    }

    [Fact]
    public void MatchingSwapCostsAMoveAndCountsPieces()
    {
        GameFixture.Play(GameFixture.Level(2), 5);
        int[] before = new int[4];
        // Records the destroy counts for base colours 0 to 3 before the move, so the asserts below
        // compare differences.
        for (int c = 0; c < 4; c++) before[c] = InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(ItemType.Base, c));
        Square[] s = FindSwap();
        // A stray click three columns to the right, wrapping modulo 7 (column 5 gives column 1),
        // before the real swap. The swap must still count as exactly one move.
        EventSystem.Click(LM.GetSquare(s[0].row, (s[0].col + 3) % 7).gameObject);
        Swap(s[0], s[1]);
        int total = 0;
        for (int c = 0; c < 4; c++) total += InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(ItemType.Base, c)) - before[c];
        int reds = InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(ItemType.Base, 1)) - before[1];
        Assert.Equal(14, LM.gameData.remainStep);
        Assert.True(total >= 3);
        // Each destroyed fruit scores 10.
        Assert.Equal(10 * total, LM.gameData.totalScore);
        // The first target counts down from 10 by the colour 1 pieces destroyed and stops at 0.
        Assert.Equal(System.Math.Max(0, 10 - reds), LM.gameData.targetCount[0]);
        // After settling, every middle item is parented to its own square.
        Assert.All(LM.GetAllSquares(), sq => Assert.Equal(sq.transform, sq.MiddleItem.transform.parent));
        Assert.False(HasLine(Colors()));
        Assert.Equal(GameState.PLAYING, LM.GameState);
    }

    [Fact]
    public void LastTargetWinsTheLevel()
    {
        PlayerPrefs.SetInt(InitScript.FIRST_PLAY, 1);
        GameFixture.Play(GameFixture.Level(1), 2);
        // The win count, coins and whether the reward was already paid are recorded so the asserts
        // below check changes rather than absolute values.
        int wins = InitScript.GetPerLevelWinTime(1), coins = InitScript.GetCoinsCount();
        bool paid = InitScript.GetHasGetGameWinReward(1);
        while (LM.GameState == GameState.PLAYING) MoveOnce();
        Assert.Equal(GameState.WIN, LM.GameState);
        Assert.True(LM.GetCurrentStarCount() >= 1);
        Assert.Equal(wins + 1, InitScript.GetPerLevelWinTime(1));
        Assert.True(InitScript.GetCurrentLevel() >= 2);
        Assert.Equal(LM.GetCurrentStarCount(), InitScript.GetStarCount(1));
        // Two seconds let the role's win trigger and the win page's star animation run.
        Player.Run(2f);
        Assert.Contains("win", Role().Triggers);
        GameFixture.Find("NormalRoot/GameWinPage(Clone)/Frame/Button-retry");
        Assert.True(GameFixture.Find("NormalRoot/GameWinPage(Clone)/Frame/Stars/Star1").GetComponent<Animation>().PlayCount > 0);
        Assert.Equal(LM.gameData.totalScore.ToString(), GameFixture.Find("NormalRoot/GameWinPage(Clone)/Frame/diban/Score/ScoreText").GetComponent<Text>().text);
        GameFixture.Click("NormalRoot/GameWinPage(Clone)/Button-next");
        Player.Run(0.5f);
        // Pressing Next clears the board.
        Assert.Empty(LM.GetAllSquares());
        // The 5-coin reward is added only if it had not been paid before.
        Assert.Equal(coins + (paid ? 0 : 5), InitScript.GetCoinsCount());
        GameFixture.Click("PopUpRoot/GiftPage(Clone)/Button-play");
        Assert.Equal(2, LM.data.level);
        GameFixture.Click("NormalRoot/TargetPage(Clone)/Trigger");
    }

    [Fact]
    public void LevelEightStartsFromTheGridOnceSevenIsWon()
    {
        int level = InitScript.CurrentLevel;
        InitScript.CurrentLevel = 7;
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, 7);
        PlayerPrefs.SetInt(InitScript.FIRST_PLAY, 1);
        LevelData seven = GameFixture.Level(7);
        // Removes the second and third targets, and the next line lowers the first to 3, so level
        // 7 is won after only a few moves.
        seven.targetList.RemoveRange(1, 2);
        seven.targetList[0].count = 3;
        GameFixture.Play(seven, 3);
        while (LM.GameState == GameState.PLAYING) MoveOnce();
        Assert.Equal(GameState.WIN, LM.GameState);
        // Winning level 7 unlocks level 8.
        Assert.Equal(8, InitScript.GetCurrentLevel());

        GameFixture.Home();
        // Goes from the home page to the level grid, then to level 8, then through the GiftPage's
        // play button.
        GameFixture.Click("NormalRoot/GameMainPage(Clone)/MiddlePanel/Pages/Home/Scroll View/Viewport/Content/Level/Button");
        GameFixture.Click("NormalRoot/SmallLevelPage(Clone)/Scroll View/Viewport/Content/level8/level");
        GameFixture.Click("PopUpRoot/GiftPage(Clone)/Button-play");
        Assert.Equal(8, LM.data.level);
        Assert.Equal(LM.data.maxRows * LM.data.maxCols, LM.GetAllSquares().Count);
        GameFixture.Find("NormalRoot/TargetPage(Clone)/frame/targets/target1");
        GameFixture.Click("NormalRoot/TargetPage(Clone)/Trigger");
        MoveOnce();
        // A single move on level 8 costs one of its configured moves.
        Assert.Equal(LM.data.moves - 1, LM.gameData.remainStep);
        InitScript.CurrentLevel = level;
        PlayerPrefs.SetInt(InitScript.CURRENT_LEVEL, level);
    }

    [Fact]
    public void ColorfulCandySwappedWithAFruitTakesThatColour()
    {
        LevelData data = GameFixture.Level(4);
        data.middleItems = new BaseItemData[64];
        // The fruit at row i / 8 and column i % 8 gets colour (row + 3 * col) % 5. Along a row the
        // colours step by 3 and down a column by 1 (mod 5), so no three in a line are equal. (0,1)
        // gets colour 3.
        for (int i = 0; i < 64; i++) data.middleItems[i] = new BaseItemData(ItemType.Base, (i / 8 + 3 * (i % 8)) % 5);
        // The colourful candy sits at (0,0), next to the colour 3 fruit at (0,1).
        data.middleItems[0] = new BaseItemData(ItemType.Colorful);
        GameFixture.Play(data, 1);
        // Counts every colour 3 fruit on the board before the swap.
        int greens = LM.GetAllSquares().FindAll(sq => sq.MiddleItem.baseData.id == ItemType.Base && sq.MiddleItem.baseData.color == 3).Count;
        int candies = InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(ItemType.Colorful, 0));
        int destroyed = InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(ItemType.Base, 3));
        EventSystem.Click(LM.GetSquare(0, 0).gameObject);
        EventSystem.Click(LM.GetSquare(0, 1).gameObject);
        // A quarter of a second in, every colour 3 fruit is gone and (0,1) is empty.
        Player.Run(0.25f);
        Assert.All(LM.GetAllSquares(), sq => Assert.True(sq.MiddleItem == null || sq.MiddleItem.baseData.id == ItemType.Base && sq.MiddleItem.baseData.color != 3));
        Assert.Null(LM.GetSquare(0, 1).MiddleItem);
        Settle();
        Assert.Equal(24, LM.gameData.remainStep);
        Assert.Equal(candies + 1, InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(ItemType.Colorful, 0)));
        // Uses >= because cascades can destroy further colour 3 fruit.
        Assert.True(InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(ItemType.Base, 3)) >= destroyed + greens);
        Assert.Equal(0, LM.gameData.targetCount[0]);
    }

    [Fact]
    public void OutOfMovesFailsToTheLevelGrid()
    {
        LevelData data = GameFixture.Level(2);
        // A single move makes the level fail as soon as that move resolves.
        data.moves = 1;
        GameFixture.Play(data, 4);
        int failed = InitScript.GetPerLevelFailedTime(2);
        MoveOnce();
        Assert.Equal(GameState.FAILED, LM.GameState);
        Assert.Equal(failed + 1, InitScript.GetPerLevelFailedTime(2));
        // After one second, the role has shown "fail", the board is empty and the level grid is
        // open.
        Player.Run(1f);
        Assert.Contains("fail", Role().Triggers);
        Assert.Empty(LM.GetAllSquares());
        Assert.True(GameFixture.Find("NormalRoot/SmallLevelPage(Clone)").activeSelf);
    }

    [Fact]
    public void BackKeyPausesAndThePausePageResumesRetriesOrLeaves()
    {
        GameFixture.Play(GameFixture.Level(2), 6);
        // Escape opens the pause page.
        Input.SetKeyDown(KeyCode.Escape);
        Player.Frame();
        GameObject page = GameFixture.Find("NormalRoot/GamePausePage(Clone)");
        Assert.True(LM.IsPause());
        Square[] s = FindSwap();
        // A swap made while paused costs no move, so 15 remain.
        Swap(s[0], s[1]);
        Assert.Equal(15, LM.gameData.remainStep);
        // The music button turns background sound off, and the mute button turns it back on.
        GameFixture.Click("NormalRoot/GamePausePage(Clone)/Frame/Buttons/Button-Music");
        Assert.False(AppFacade.Instance.GetManager<LuaFramework.SoundManager>("SoundManager").CanPlayBackSound());
        GameFixture.Click("NormalRoot/GamePausePage(Clone)/Frame/Buttons/Button-Music-mute");
        Assert.True(AppFacade.Instance.GetManager<LuaFramework.SoundManager>("SoundManager").CanPlayBackSound());
        GameFixture.Click("NormalRoot/GamePausePage(Clone)/Frame/Button-Restart");
        Assert.False(LM.IsPause() || page.activeSelf);

        // Escape, then half a second, then Escape again leaves the game unpaused with the page
        // closed.
        Input.SetKeyDown(KeyCode.Escape);
        Player.Run(0.5f);
        Input.SetKeyDown(KeyCode.Escape);
        Player.Frame();
        Assert.False(LM.IsPause() || page.activeSelf);

        MoveOnce();
        Input.SetKeyDown(KeyCode.Escape);
        Player.Frame();
        // Retry restarts the level from its full 15 moves.
        GameFixture.Click("NormalRoot/GamePausePage(Clone)/Frame/Buttons/Button-Retry");
        Assert.Equal(15, LM.gameData.remainStep);
        Assert.False(LM.IsPause());
        GameFixture.Click("NormalRoot/TargetPage(Clone)/Trigger");

        int failed = InitScript.GetPerLevelFailedTime(2);
        Input.SetKeyDown(KeyCode.Escape);
        Player.Frame();
        // Leaving through Menu counts as one more failure of level 2.
        GameFixture.Click("NormalRoot/GamePausePage(Clone)/Frame/Buttons/Button-Menu");
        Assert.Equal(GameState.FAILED, LM.GameState);
        Player.Run(1f);
        Assert.Equal(failed + 1, InitScript.GetPerLevelFailedTime(2));
        Assert.Empty(LM.GetAllSquares());
        Assert.True(GameFixture.Find("NormalRoot/SmallLevelPage(Clone)").activeSelf);
    }

    [Fact]
    public void LevelGuideAllowsOnlyTheGuidedSwap()
    {
        // On level 1, the guide allows only the swap of (3,2) and (3,3). Those squares sit on the
        // "Guide" layer and are the only interactable ones.
        GameFixture.Play(GameFixture.Level(1), 1);
        Assert.True(GameFixture.Find("PopUpRoot/GuidePage(Clone)").activeSelf);
        Assert.True(GameFixture.Find("Game(Clone)/LevelGuideManager/Finger(Clone)").activeSelf);
        Square a = LM.GetSquare(3, 2), b = LM.GetSquare(3, 3);
        Assert.Equal(LayerMask.NameToLayer("Guide"), a.gameObject.layer);
        Assert.All(LM.GetAllSquares(), sq => Assert.Equal(sq == a || sq == b, sq.Interactable));
        // A swap outside the guided pair does nothing, so the level's 12 moves stay.
        Swap(LM.GetSquare(0, 0), LM.GetSquare(0, 1));
        Assert.Equal(12, LM.gameData.remainStep);
        // The guided swap costs a move, closes the GuidePage and returns every square to layer 0
        // and to being interactable.
        Swap(a, b);
        Assert.Equal(11, LM.gameData.remainStep);
        Assert.Null(GameObject.Find("PopUpRoot/GuidePage(Clone)"));
        Assert.All(LM.GetAllSquares(), sq => Assert.True(sq.Interactable && sq.gameObject.layer == 0));

        LevelData data = GameFixture.Level(1);
        // With an extra input point (6,0) added to the first guide step, the same swap still ends
        // guiding and frees every square.
        data.guideDataList[0].inputPoints.Add(new Point(6, 0));
        GameFixture.Play(data, 1);
        Swap(LM.GetSquare(3, 2), LM.GetSquare(3, 3));
        Assert.False(LevelGuideManager.Instance.guiding);
        Assert.All(LM.GetAllSquares(), sq => Assert.True(sq.Interactable));
    }

    [Fact]
    public void EventsQueueUntilUpdateAndRoleCheersOnlyAtEight()
    {
        int calls = 0;
        // The handler counts its calls and fires the same event again from inside its first call.
        System.EventHandler<BaseEventArgs> handler = (sender, e) => { calls++; if (calls == 1) EventManager.main.Fire(this, e); };
        EventManager.main.Subscribe(OnGameFailedEvent.EventId, handler);
        // Subscribing the same handler twice.
        EventManager.main.Subscribe(OnGameFailedEvent.EventId, handler);
        EventManager.main.Fire(this, new OnGameFailedEvent());
        // Fire queues the event, so no handler runs until the next frame.
        Assert.Equal(0, calls);
        Player.Frame();
        // After one frame the count is exactly two.
        Assert.Equal(2, calls);
        EventManager.main.UnSubscribe(OnGameFailedEvent.EventId, handler);
        // After one UnSubscribe, FireNow delivers immediately but reaches no handler.
        EventManager.main.FireNow(this, new OnGameFailedEvent());
        Assert.Equal(2, calls);

        Role().Triggers.Clear();
        // A praise value of 7 sets no role trigger, while 8 sets exactly "win".
        EventManager.main.FireNow(this, new OnPraiseWordShowEvent(7));
        Assert.Empty(Role().Triggers);
        EventManager.main.FireNow(this, new OnPraiseWordShowEvent(8));
        Assert.Equal(new List<string> { "win" }, Role().Triggers);
    }

    [Fact]
    public void SwapWithoutLineGoesBackAndCostsNothing()
    {
        GameFixture.Play(GameFixture.Level(4), 8);
        // Picks the first neighbour pair whose swap makes no line.
        Square[] s = FindSwap(false);
        int colorA = s[0].MiddleItem.baseData.color;
        Swap(s[0], s[1]);
        // The swap is undone: the fruit keeps its colour and its parent, no move is spent and
        // nothing is scored.
        Assert.Equal(colorA, s[0].MiddleItem.baseData.color);
        Assert.Equal(s[0].transform, s[0].MiddleItem.transform.parent);
        Assert.Equal(25, LM.gameData.remainStep);
        Assert.Equal(0, LM.gameData.totalScore);
    }

    [Fact]
    public void BottomItemLosesHpAndGoesAtZero()
    {
        // Row 4 holds grass with 2 hp, (4,2) with 1; a line over (4,1..3) leaves (4,1) at 1 hp
        // and destroys (4,2).
        LevelData data = GameFixture.Level(5);
        // With hp set to 1, a single hit destroys the grass at (4,2).
        data.bottomItems[4 * 8 + 2].hp = 1;
        data.middleItems = new BaseItemData[64];
        // Colour 3 or 4 by the parity of row + col, a checkerboard with no line of three.
        for (int i = 0; i < 64; i++) data.middleItems[i] = new BaseItemData(0, (i / 8 + i % 8) % 2 == 0 ? 3 : 4);
        // Puts colour 0 at (4,1), (4,2) and (5,3). Swapping (4,3) with (5,3) then lines up (4,1)
        // to (4,3).
        data.middleItems[4 * 8 + 1] = data.middleItems[4 * 8 + 2] = data.middleItems[5 * 8 + 3] = new BaseItemData(0, 0);
        GameFixture.Play(data, 9);
        BottomItem left = LM.GetSquare(4, 1).BottomItem, hit = LM.GetSquare(4, 2).BottomItem;
        EventSystem.Click(LM.GetSquare(4, 3).gameObject);
        EventSystem.Click(LM.GetSquare(5, 3).gameObject);
        Player.Run(0.25f);
        // A quarter of a second in, the hp change is already applied but (4,2) has not yet been
        // removed.
        Assert.Equal(1, left.baseData.hp);
        Assert.Equal(0, hit.baseData.hp);
        Assert.Equal(5, LM.gameData.targetCount[0]);
        Settle();
        Assert.Null(LM.GetSquare(4, 2).BottomItem);
        // The level data keeps hp 2 while the board's grass at (4,1) has dropped to 1.
        Assert.Equal(2, data.bottomItems[4 * 8 + 1].hp);
    }
}
