/*
 * Shows one chapter of 40 levels, chosen by the static iBigLevel, with coin and star totals and a
 * gift box whose label and slider track progress toward the chapter's next star reward. Awake
 * caches the level cells and buttons. Refresh numbers each cell for the chapter and then updates
 * the texts. Refresh runs again on COINS_CHANGE and REWARDS_STARS_CHAGED, which StarsRewardsPage
 * sends after a claim. The box opens StarsRewardsPage for the current chapter, the back and coins
 * buttons return to GameMainPage, and Active shows the top banner unless ads are removed while
 * Hide hides it.
 */
using LuaFramework;
using System;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;
using FruitGarden;

public class StarRewardData
{
    public int chapter;
    public int giftIndex;
    public StarRewardData(int chapter)
    {
        this.chapter = chapter;
        this.giftIndex = 0;
    }
    public StarRewardData(int chapter,int giftIndex)
    {
        this.chapter = chapter;
        this.giftIndex = giftIndex;
    }
}
namespace PribeZa.UI
{
    public class SmallLevelPage : GamePage
    {
        /// <summary>
        /// Zero-based chapter index, static so it is shared across instances; Refresh,
        /// RefreshRewardsStars and OnBoxClick all read it, so it must hold the wanted chapter
        /// before they run.
        /// </summary>
        public static int iBigLevel = 0;
        SDKManager m_SDKMgr;
        Text coinText;
        Vector3 originalFrame;
        string[] m_MessageList = new string[] { "COINS_CHANGE",
                                                 "REWARDS_STARS_CHAGED",
                                                 "ON_BACK_PRESS"};

        Transform levelContent;
        Level[] levels;

        Button btn_back;
        Button btn_box;
        Button btn_coins;
        ScrollRect m_ScrollRect;

        Text coinsText;
        Text starsText;

        public SmallLevelPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
        {
        }
        public override void Awake(UnityEngine.GameObject go)
        {
            Controller.Instance.RegisterViewCommand(this, m_MessageList);
            levelContent = transform.Find("Scroll View/Viewport/Content");
            m_ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
            // One slot per child of the scroll content; every child is expected to carry a Level
            // component, which the loop below fetches by index.
            levels = new Level[levelContent.childCount];

            btn_back = transform.Find("TopBarPage/Frame/Button-back").GetComponent<Button>();
            btn_back.onClick.AddListener(OnBackClick);

            btn_box = transform.Find("Button-box").GetComponent<Button>();
            btn_box.onClick.AddListener(OnBoxClick);

            btn_coins = transform.Find("TopBarPage/Frame/Button-coins").GetComponent<Button>();
            btn_coins.onClick.AddListener(OnCoinsClick);
            coinsText = transform.Find("TopBarPage/Frame/Button-coins/Text").GetComponent<Text>();
            starsText = transform.Find("TopBarPage/Frame/Button-stars/Text").GetComponent<Text>();

            for (int i = 0; i < levelContent.childCount; i++)
            {
                levels[i] = levelContent.GetChild(i).GetComponent<Level>();
            }

        }

        public void OnCoinsClick()
        {
            GlobalDelegate.OnButtonClick();

            TTUIPage.ShowPage<GameMainPage>();
            TTUIPage.ClosePage<SmallLevelPage>();
            AppFacade.Instance.SendMessageCommand("SCROLL_TO_INDEX_PAGE", 1);
        }


        public void OnBoxClick()
        {
            
            TTUIPage.ShowPage<StarsRewardsPage>();
            // Only the chapter is passed, so giftIndex starts at 0; StarsRewardsPage.CheckState
            // then overwrites it with the gift that matches the chapter's stars and claim flags.
            AppFacade.Instance.SendMessageCommand("ON_SHOW_STAR_REWARDS_PAGE", new StarRewardData(iBigLevel));
            GlobalDelegate.OnButtonClick();
        }
        private void ShowOffer(int taskType, string page)
        {
            try
            {             
                // Any exception from the native call is caught and only its stack trace is logged,
                // so a failing call does not propagate to the caller.
                AppFacade.Instance.GetManager<SDKManager>("SDKManager").AndroidCall.CallStatic("showOffer", taskType,page);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.StackTrace);
            }
        }
        public void RefreshTexts() {
            RefreshRewardsStars();
            coinsText.text = InitScript.GetCoinsCount().ToString();
        }
        public void RefreshRewardsStars( )
        {
            //王国的总星数
            int totalStarCount = 0;
            // The total loop runs from 0 to maxLevel inclusive and treats negative stored counts
            // as 0, while the denominator allows three stars per level; for maxLevel 10 the text
            // reads sum/30.
            int maxLevel = InitScript.GetMaxLevel();
            //最大星数
            int maxStarCount = maxLevel * 3;
            for (int i = 0; i <= maxLevel; i++)
            {
                int starCount= InitScript.GetStarCount(i);
                if (starCount < 0)
                    starCount = 0;
                totalStarCount += starCount;
            }

            starsText.text = totalStarCount.ToString() + "/" + maxStarCount.ToString();

            //每个王国下面的星数
            int remainStarCount = 0;
            int giftStarsCount = 0;
            btn_box.interactable = true;
            // The branches below walk the three gifts in order: a gift still out of reach shows
            // current/threshold, a reached but unclaimed gift shows a full threshold/threshold
            // bar, and a claimed gift moves on to the next one. For example, 45 stars with gift 0
            // claimed gives 45/60 and a slider of 0.75, while 70 stars with gift 1 unclaimed gives
            // 60/60.
            int currChapterStarCount = InitScript.GetStarCountByChapter(iBigLevel,40);
            //还未领奖，并且还没达成胜利
            if (currChapterStarCount < StarsRewardsPage.giftStarsCount1)
            {
                remainStarCount = currChapterStarCount;
                giftStarsCount = StarsRewardsPage.giftStarsCount1;
            }
            //达到胜利目标了，但是还未领奖
            else if (!InitScript.GetStarRewardHasGet(iBigLevel,0))
            {
                remainStarCount = StarsRewardsPage.giftStarsCount1;
                giftStarsCount = StarsRewardsPage.giftStarsCount1;
            }
            else if (currChapterStarCount < StarsRewardsPage.giftStarsCount2)
            {
                remainStarCount = currChapterStarCount;
                giftStarsCount = StarsRewardsPage.giftStarsCount2;
            }
            else if (!InitScript.GetStarRewardHasGet(iBigLevel, 1))
            {
                remainStarCount = StarsRewardsPage.giftStarsCount2;
                giftStarsCount = StarsRewardsPage.giftStarsCount2;

            }
            else if (currChapterStarCount < StarsRewardsPage.giftStarsCount3)
            {
                remainStarCount = currChapterStarCount;
                giftStarsCount = StarsRewardsPage.giftStarsCount3;
            }
            else if (!InitScript.GetStarRewardHasGet(iBigLevel, 2))
            {
                remainStarCount = StarsRewardsPage.giftStarsCount3;
                giftStarsCount = StarsRewardsPage.giftStarsCount3;
            }
            else//都领奖了
            {
                remainStarCount = StarsRewardsPage.giftStarsCount3;
                giftStarsCount = StarsRewardsPage.giftStarsCount3;
                // With all three gifts claimed the bar stays full at 120/120 and the box is
                // disabled; the interactable = true set above re-enables it whenever a gift
                // remains.
                btn_box.interactable = false;
            }

            btn_box.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}/{1}", remainStarCount, giftStarsCount);


            // giftStarsCount is never zero here because every branch sets it to one of the three
            // positive thresholds.
            btn_box.transform.Find("slider").GetComponent<Slider>().value = (float)remainStarCount / (float)giftStarsCount;
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {

                case "COINS_CHANGE":
                    Refresh();
                    break;
                case "REWARDS_STARS_CHAGED":
                    Refresh();
                    break;
                case "ON_BACK_PRESS":
                    // Back presses are ignored until the guide has finished and while this page is
                    // hidden. Any other active page that is not UIType.Fixed, such as the Normal
                    // StarsRewardsPage, also blocks the return, so a back press does not close
                    // this page underneath it.
                    if (UIGuideManager.main.IsFinish && this.gameObject.activeSelf)
                    {
                        var pages = TTUIPage.allPages;
                        bool canClick = true;
                        foreach (var kv in pages)
                        {
                            if (kv.Value.isActive() && kv.Value.type != UIType.Fixed && kv.Value != this)
                            {
                                canClick = false;
                            }
                        }
                        if (canClick)
                        {
                            OnBackClick();
                        }
                    }
                    break;
            }
        }

        public override void Active()
        {
            base.Active();
            // Hide checks for this state later before it sends GAME_LEVEL_PAGE_ONFOCUS.
            LevelManager.Instance.GameState = GameState.GAME_LEVEL_PAGE;
            // A value of 1 puts the ScrollRect at the top, so each activation starts at the first
            // level cells.
            m_ScrollRect.verticalNormalizedPosition = 1;
            if (!InitScript.GetRemoveAds())
            {
                AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(SDKType.SHOW_TOP_BANNER);
            }
        }
        private void OnBackClick()
        {
            TTUIPage.ShowPage<GameMainPage>();
            TTUIPage.ClosePage<SmallLevelPage>();
        }

        public override void Refresh()
        {
            base.Refresh();
            for (int i = 0; i < levels.Length; i++)
            {
                // Cell numbers are 1-based and offset by 40 per chapter: with iBigLevel 1, the
                // first cell becomes level 41.
                levels[i].level = i + 1 + 40*iBigLevel;
                levels[i].Refresh();
            }
            RefreshTexts();
        }
        public override void Hide()
        {
            base.Hide();
            // The message is sent only if nothing has changed the game state since Active; the
            // banner is hidden in either case.
            if (LevelManager.Instance.GameState == GameState.GAME_LEVEL_PAGE)
            {
                AppFacade.Instance.SendMessageCommand("GAME_LEVEL_PAGE_ONFOCUS", null);
            }
            AppFacade.Instance.GetManager<SDKManager>("SDKManager").CallSDK(SDKType.HIDE_BANNER);
            
        }
    }
}
