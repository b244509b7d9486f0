/*
 * Runs a match-three level from board setup to its end. StartGame lays out squares row-major from
 * LevelData, fills them through ItemFactory and shows the goals popup; ReadyStartGame then opens
 * input by setting PLAYING. Two clicks on neighbours start the DoMove coroutine, which swaps the
 * pieces and finds lines and colourful-candy matches. With no match it swaps back; otherwise it
 * repeats crush, fall and rematch, then wins, fails or returns to PLAYING. Destroyed items call
 * back into AddItemDestroyData, which updates score and targets. GameState and paused gate all
 * input, and EndGame gives every item back to the factory's pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LuaFramework;
using PribeZa.UI;
using PureMVC.Interfaces;
using UnityEngine;

namespace FruitGarden
{
    /// <summary>
    /// Plays a level: builds the board from the level data, takes swaps, resolves matches and
    /// cascades, counts moves, score and targets, and ends the level won or failed.
    /// </summary>
    public class LevelManager : MonoBehaviour, IView
    {
        /// <summary>
        /// Multiplies every square position, so it is the spacing between neighbouring squares.
        /// </summary>
        const float SIZE = 1f;          // square size in world units
        const float MOVE_TIME = 0.2f;   // swap and fall time

        public static LevelManager Instance { get; private set; }

        public LevelData data;
        public GameData gameData;
        public GameState GameState { get; set; }

        [SerializeField]
        private GameObject squarePrefab;

        [SerializeField]
        private Transform board;

        /// <summary>
        /// Index is row * maxCols + col. The array is empty between levels, so EndGame has nothing
        /// to free then.
        /// </summary>
        private Square[] squares = new Square[0];   // row-major
        private Square selected;
        /// <summary>
        /// Set by PauseGame and cleared by RestartGame and StartGame; while set, clicks and the
        /// back key are ignored.
        /// </summary>
        private bool paused;

        private void Awake()
        {
            Instance = this;
            // Back-key messages arrive through OnMessage.
            Controller.Instance.RegisterViewCommand(this, new string[] { NotiConst.ON_BACK_PRESS });
        }

        /// <summary>
        /// The back key opens the pause page while a level waits for a swap.
        /// </summary>
        public void OnMessage(IMessage message)
        {
            // Back during a resolving move, or while already paused, does nothing.
            if (GameState == GameState.PLAYING && !paused)
            {
                TTUIPage.ShowPage<GamePausePage>();
            }
        }

        public void StartGame(LevelData data)
        {
            // Clears any previous board first, which is what lets Retry call StartGame on a live
            // level.
            EndGame();
            this.data = data;
            gameData = new GameData(data);
            GameState = GameState.READY;
            paused = false;
            // The board takes the level grid's place.
            TTUIPage.ClosePage<SmallLevelPage>();

            // Shared by every square that has no generator entry of its own in genSquareList.
            ItemRandomCreator defaultCreator = new ItemRandomCreator(data.defaultGenList, data.colorLimit);
            squares = new Square[data.maxRows * data.maxCols];
            for (int i = 0; i < squares.Length; i++)
            {
                Square sq = Instantiate(squarePrefab, board).GetComponent<Square>();
                sq.row = i / data.maxCols;
                sq.col = i % data.maxCols;
                sq.name = "r" + sq.row + "c" + sq.col;
                // Centres the grid on the board. With 9 columns, col 0 sits at x = -4 and col 8 at
                // x = 4; row 0 is the top, at y = (maxRows - 1) / 2, and y falls as row rises.
                sq.transform.localPosition = new Vector3(sq.col - (data.maxCols - 1) / 2f, (data.maxRows - 1) / 2f - sq.row, 0) * SIZE;
                sq.Interactable = true;
                sq.creator = CreatorFor(sq);
                if (sq.creator == null)
                {
                    sq.creator = defaultCreator;
                }
                squares[i] = sq;

                // A square gets no bottom item when the level's bottom array is absent or shorter
                // than the board.
                BaseItemData bottom = At(data.bottomItems, i);
                if (bottom != null)
                {
                    Item item = ItemFactory.Instance.Create(new BaseItemData(bottom));
                    item.square = sq;
                    item.transform.SetParent(sq.transform, false);
                    item.transform.localPosition = Vector3.zero;
                    sq.BottomItem = item as BottomItem;
                }
                BaseItemData middle = At(data.middleItems, i);
                if (middle == null)
                {
                    // Without a fixed piece, Draw picks one that makes no line at the start.
                    middle = Draw(sq);
                }
                // The piece starts at its own square, so the move tween covers no distance.
                Put(sq, ItemFactory.Instance.Create(new BaseItemData(middle)), sq.transform.position);
            }
            // Runs only after every square has its piece, since masks follow MiddleItem.
            UpdateSpriteMask();
            AppFacade.Instance.GetManager<SoundManager>("SoundManager").PlayBacksound("Sounds/music_gaming", true, true);
            TTUIPage.ShowPage<TargetPage>();
        }

        /// <summary>
        /// Called when the goals popup closes: play starts, with the level's first guide step.
        /// </summary>
        public void ReadyStartGame()
        {
            GameState = GameState.PLAYING;
            AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager").TapperStartLevel(data.level);
            LevelGuideManager.Instance.Init(data.guideDataList);
            CheckGuide();
        }

        /// <summary>
        /// A first click selects a square; a click on a neighbour swaps the two; any other click
        /// moves the selection.
        /// </summary>
        public void OnSquareClick(Square sq)
        {
            if (GameState != GameState.PLAYING || paused || !sq.Interactable)
            {
                return;
            }
            // Manhattan distance 1 means orthogonal neighbours. With (3,4) selected, a click on
            // (3,5) swaps, while a click on (4,5) (distance 2) moves the selection there. Clicking
            // the selected square again clears it.
            if (selected != null && Mathf.Abs(selected.row - sq.row) + Mathf.Abs(selected.col - sq.col) == 1)
            {
                StartCoroutine(DoMove(selected, sq));
                selected = null;
            }
            else
            {
                selected = selected == sq ? null : sq;
            }
        }

        private IEnumerator DoMove(Square a, Square b)
        {
            // Clicks are blocked from here until the move fully resolves.
            GameState = GameState.DESTROYING;
            Swap(a, b);
            // Matches are looked for only after the swap tween has had time to finish.
            yield return new WaitForSeconds(MOVE_TIME);
            HashSet<Square> matched = FindMatches();
            // Runs both ways because either square may now hold the candy; it takes the colour of
            // the other square's piece.
            AddColorful(matched, a, b);
            AddColorful(matched, b, a);
            if (matched.Count == 0)
            {
                // No line: the pieces go back and the move costs nothing.
                Swap(a, b);
                yield return new WaitForSeconds(MOVE_TIME);
                GameState = GameState.PLAYING;
                yield break;
            }

            bool guided = LevelGuideManager.Instance.guiding;
            if (guided)
            {
                LevelGuideManager.Instance.ResetGuide();
            }
            // One move is spent per accepted swap, however many cascades follow.
            gameData.remainStep--;
            gameData.totalMoves++;
            AppFacade.Instance.SendMessageCommand(NotiConst.UPDATE_MOVES, gameData.remainStep);

            int count = 0;
            gameData.currentCombo = 0;
            // Each pass is one combo level: an opening match plus one cascade gives currentCombo
            // 2.
            while (matched.Count > 0)
            {
                gameData.currentCombo++;
                gameData.matchCombo++;
                count += matched.Count;
                foreach (Square sq in matched)
                {
                    // Item.Destroy calls AddItemDestroyData straight away, so score and targets
                    // are already updated when the score message goes out.
                    Crush(sq);
                }
                AppFacade.Instance.SendMessageCommand(NotiConst.UPDATE_SCORE, gameData.totalScore);
                // Fall waits until the crushed pieces have scaled out.
                yield return new WaitForSeconds(Item.DESTROY_TIME);
                Fall();
                yield return new WaitForSeconds(MOVE_TIME);
                // Refilled pieces can form new lines; the loop ends only when none remain.
                matched = FindMatches();
            }
            gameData.maxCombo = Mathf.Max(gameData.maxCombo, gameData.currentCombo);
            UpdateSpriteMask();
            EventManager.main.Fire(this, new OnPraiseWordShowEvent(count));

            // Targets are checked before moves, so a last move that clears them wins even with no
            // moves left.
            if (gameData.targetCount.TrueForAll(n => n == 0))
            {
                Win();
            }
            else if (gameData.remainStep <= 0)
            {
                Fail();
            }
            else
            {
                GameState = GameState.PLAYING;
                if (guided) CheckGuide();
            }
        }

        /// <summary>
        /// The piece goes; the bottom item under it loses 1 hp and goes at 0.
        /// </summary>
        private void Crush(Square sq)
        {
            Item item = sq.MiddleItem;
            // The square is cleared before Destroy. Item.Release clears the square only if it
            // still points at that item, so a piece dropped in by Fall stays.
            sq.MiddleItem = null;
            item.Destroy();
            BottomItem bottom = sq.BottomItem;
            // A bottom item already at hp 0 is skipped. One at hp 2 drops to 1 on the first crush
            // above it and goes on the second.
            if (bottom == null || bottom.baseData.hp == 0)
            {
                return;
            }
            bottom.baseData.hp--;
            if (bottom.baseData.hp == 0)
            {
                bottom.Destroy();
            }
        }

        /// <summary>
        /// Pieces drop to the lowest free squares of their column; new ones come in from above.
        /// </summary>
        private void Fall()
        {
            for (int c = 0; c < data.maxCols; c++)
            {
                // free is the lowest row not yet refilled in this column; pieces are compacted
                // bottom-up.
                int free = data.maxRows - 1;
                for (int r = data.maxRows - 1; r >= 0; r--)
                {
                    Item item = GetSquare(r, c).MiddleItem;
                    if (item == null) continue;
                    GetSquare(r, c).MiddleItem = null;
                    // With 6 rows and rows 4 and 2 empty, row 5 stays, row 3 moves to 4, row 1 to
                    // 3 and row 0 to 2, leaving free = 1.
                    Put(GetSquare(free--, c), item, item.transform.position);
                }
                for (int r = free; r >= 0; r--)
                {
                    Square sq = GetSquare(r, c);
                    // Refills come from the square's creator rather than Draw, so they may line
                    // up; DoMove's loop then resolves those lines.
                    Item item = ItemFactory.Instance.Create(new BaseItemData(sq.creator.GetRandomItemData()));
                    // Spawned pieces start free + 1 squares higher. With free = 1, row 1 starts
                    // one square above the board and row 0 two above, so they drop in stacked
                    // order.
                    Put(sq, item, sq.transform.position + Vector3.up * (free + 1) * SIZE);
                }
            }
        }

        private void Swap(Square a, Square b)
        {
            // Both pieces are read before either square is written.
            Item ia = a.MiddleItem;
            Item ib = b.MiddleItem;
            Put(a, ib, ib.transform.position);
            Put(b, ia, ia.transform.position);
        }

        /// <summary>
        /// Makes the piece the square's and moves it there from a world position.
        /// </summary>
        private void Put(Square sq, Item item, Vector3 from)
        {
            sq.MiddleItem = item;
            item.square = sq;
            // The parent is set first, then the world position, so the tween starts where the
            // piece was seen.
            item.transform.SetParent(sq.transform, false);
            item.transform.position = from;
            item.transform.DOMove(sq.transform.position, MOVE_TIME);
        }

        /// <summary>
        /// Every square in a row or column line of 3+ same-coloured pieces.
        /// </summary>
        private HashSet<Square> FindMatches()
        {
            // Every square scans right and down, so overlapping runs are added more than once. In
            // a row of colours 2,2,2,2, col 0 adds 4 squares and col 1 adds 3; the set keeps each
            // square once and unites L and T shapes.
            HashSet<Square> set = new HashSet<Square>();
            foreach (Square sq in squares)
            {
                AddLine(set, sq, 0, 1);
                AddLine(set, sq, 1, 0);
            }
            return set;
        }

        private void AddLine(HashSet<Square> set, Square sq, int dr, int dc)
        {
            int color = ColorAt(sq.row, sq.col);
            int n = 1;
            while (color >= 0 && ColorAt(sq.row + dr * n, sq.col + dc * n) == color) n++;
            for (int i = 0; n >= 3 && i < n; i++)
            {
                set.Add(GetSquare(sq.row + dr * i, sq.col + dc * i));
            }
        }

        /// <summary>
        /// A colourful candy swapped with a fruit takes itself and every fruit of that colour.
        /// </summary>
        private void AddColorful(HashSet<Square> set, Square candy, Square other)
        {
            int color = ColorAt(other.row, other.col);
            if (candy.MiddleItem.baseData.id != ItemType.Colorful || color < 0)
            {
                return;
            }
            // The candy goes along with every Base piece of that colour, the other swapped piece
            // included.
            set.Add(candy);
            foreach (Square sq in squares)
            {
                if (ColorAt(sq.row, sq.col) == color)
                {
                    set.Add(sq);
                }
            }
        }

        /// <summary>
        /// The colour of the coloured piece there, -1 for none.
        /// </summary>
        private int ColorAt(int row, int col)
        {
            Square sq = GetSquare(row, col);
            // Only Base pieces have a colour; candies and any other id never match in a line.
            if (sq == null || sq.MiddleItem == null || sq.MiddleItem.baseData.id != ItemType.Base) return -1;
            return sq.MiddleItem.baseData.color;
        }

        /// <summary>
        /// A piece for a new board that makes no line with the two before it in its row or column.
        /// </summary>
        private BaseItemData Draw(Square sq)
        {
            int r = sq.row;
            int c = sq.col;
            BaseItemData d = sq.creator.GetRandomItemData();
            // Only the two pieces to the left and the two above are checked, because squares fill
            // row-major and later ones have no piece yet. After 100 draws, the last draw is kept
            // as it is.
            for (int i = 0; i < 100 && ((ColorAt(r, c - 1) == d.color && ColorAt(r, c - 2) == d.color)
                || (ColorAt(r - 1, c) == d.color && ColorAt(r - 2, c) == d.color)); i++)
            {
                d = sq.creator.GetRandomItemData();
            }
            return d;
        }

        private ItemRandomCreator CreatorFor(Square sq)
        {
            if (data.genSquareList == null) return null;
            // An entry marked useDefault gets no creator here, so that square falls back to the
            // default one.
            GenSquareData g = data.genSquareList.Find(s => s.row == sq.row && s.col == sq.col && !s.useDefault);
            return g == null ? null : new ItemRandomCreator(g.genList, data.colorLimit);
        }

        private static BaseItemData At(BaseItemData[] items, int i)
        {
            return items != null && i < items.Length ? items[i] : null;
        }

        private void CheckGuide()
        {
            if (LevelGuideManager.Instance.CheckDoGuide())
            {
                TTUIPage.ShowPage<GuidePage>();
            }
        }

        /// <summary>
        /// Counts a destroyed item: the destroy-item tasks, the score and the level's targets.
        /// </summary>
        public void AddItemDestroyData(BaseItemData item)
        {
            // The counter key joins id and colour: id 0 with colour 2 gives "0_2".
            InitScript.AddItemDestroyCount(ItemDestroyData.GetKey(item.id, item.color), 1);
            gameData.totalScore += Data.ItemInfos[item.id].score;
            for (int i = 0; i < data.targetList.Count; i++)
            {
                BaseItemData t = data.targetList[i].itemData;
                // A Base target counts only its own colour; a target with any other id counts
                // every colour.
                if (t.id == item.id && (t.id != ItemType.Base || t.color == item.color))
                {
                    // Clamped at 0 so surplus destroys leave a met target at exactly 0, which the
                    // win check needs.
                    gameData.targetCount[i] = Mathf.Max(0, gameData.targetCount[i] - 1);
                }
            }
        }

        private void Win()
        {
            GameState = GameState.WIN;
            LevelCompleteData complete = new LevelCompleteData();
            complete.level = data.level;
            complete.starCount = GetCurrentStarCount();
            complete.score = gameData.totalScore;
            InitScript.LevelComplete(complete);
            InitScript.AddPerLevelWinTime(data.level);
            AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager").TapperFinishLevel(data.level);
            EventManager.main.Fire(this, new OnGameWinEvent());
            TTUIPage.ShowPage<GameWinPage>();
        }

        /// <summary>
        /// Out of moves: the role reacts, then as the pause page's Menu.
        /// </summary>
        private void Fail()
        {
            // The fail events fire and FAILED blocks input at once; the board is freed and the
            // level grid shown half a second later, while the menu music starts right away.
            EventManager.main.Fire(this, new OnGameNoMoreLimitEvent());
            OnGameFailed();
            ExitGame(() =>
            {
                EndGame();
                TTUIPage.ShowPage<SmallLevelPage>();
            });
            AppFacade.Instance.GetManager<SoundManager>("SoundManager").PlayBacksound("Sounds/music_menu", true, true);
        }

        public int GetCurrentStarCount()
        {
            // Checked from the top threshold down. With star1 1000, star2 2000 and star3 3000, a
            // score of 2500 gives 2 stars.
            int score = gameData.totalScore;
            if (score >= data.star3)
            {
                return 3;
            }
            if (score >= data.star2)
            {
                return 2;
            }
            return score >= data.star1 ? 1 : 0;
        }

        public bool IsPause()
        {
            return paused;
        }

        public void PauseGame()
        {
            paused = true;
        }

        public void RestartGame()
        {
            paused = false;
        }

        public void Retry()
        {
            StartGame(data);
        }

        public void OnGameFailed()
        {
            InitScript.AddPerLevelFailedTime(data.level);
            EventManager.main.Fire(this, new OnGameFailedEvent());
        }

        /// <summary>
        /// Leaves the level at once; the callback runs once the role had time to react.
        /// </summary>
        public void ExitGame(Action callback)
        {
            GameState = GameState.FAILED;
            // The callback runs 0.5 seconds after this call.
            StartCoroutine(AfterExit(callback));
        }

        private IEnumerator AfterExit(Action callback)
        {
            yield return new WaitForSeconds(0.5f);
            callback();
        }

        /// <summary>
        /// Gives the board back to the factory; data and gameData stay for the win page.
        /// </summary>
        public void EndGame()
        {
            if (LevelGuideManager.Instance.guiding)
            {
                LevelGuideManager.Instance.ResetGuide();
            }
            foreach (Square sq in squares)
            {
                // ItemFactory.Release reparents each item under the factory before the square is
                // destroyed, so pooled items survive it.
                if (sq.MiddleItem != null) sq.MiddleItem.Release();
                if (sq.BottomItem != null) sq.BottomItem.Release();
                Destroy(sq.gameObject);
            }
            // Emptied so a second EndGame call does nothing.
            squares = new Square[0];
            selected = null;
        }

        public List<Square> GetAllSquares()
        {
            // A copy, so callers cannot change the board array.
            return new List<Square>(squares);
        }

        public Square GetSquare(int row, int col)
        {
            // Off-board coordinates give null, which ColorAt, Draw and AddLine rely on at the
            // edges.
            if (row < 0 || col < 0 || row >= data.maxRows || col >= data.maxCols) return null;
            return squares[row * data.maxCols + col];
        }

        public void UpdateSpriteMask()
        {
            foreach (Square sq in squares)
            {
                sq.UpdateMask();
            }
        }
    }
}
