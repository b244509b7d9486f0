/*
 * Shows the star reward popup for one chapter and grants that chapter's three gifts. The
 * ON_SHOW_STAR_REWARDS_PAGE message supplies a StarRewardData. CheckState then picks the first
 * gift that is either out of reach or reached but unclaimed, stores its index in that data and
 * shows either the claim panel or the progress panel. OnClaimClick grants the items from
 * GetRewardListByIndex, records the claim, and broadcasts COINS_CHANGE and REWARDS_STARS_CHAGED so
 * that pages such as SmallLevelPage refresh. The star thresholds are public constants that
 * SmallLevelPage also reads to draw its box progress.
 */
using LuaFramework;
using System;
using System.Collections.Generic;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;
using FruitGarden;

namespace PribeZa.UI
{
    public class StarsRewardsPage : GamePage
    {
        //一共奖励15个金币
        public const int giftRewards1 = 15;
        /// <summary>
        /// giftRewards1 to giftRewards3 are only written into coins_text by CheckState; the items
        /// actually granted come from GetRewardListByIndex.
        /// </summary>
        public const int giftRewards2 = 30;
        public const int giftRewards3 = 60;

        //领取第一次奖励需要30个星
        public const int giftStarsCount1 = 30;
        //领取第二次奖励需要60个星
        public const int giftStarsCount2 = 60;
        //领取第三次奖励需要120个星
        public const int giftStarsCount3 = 120;

        /// <summary>
        /// Set by OnMessage and changed by CheckState; OnClaimClick reads both of its fields, so
        /// the message must arrive before a claim.
        /// </summary>
        StarRewardData starRewardData;
        Button btn_close;
        Button btn_claim;
        Button btn_ok;

        GameObject activeObj;
        GameObject unactiveObj;


        Text star_text;
        Text remainStar_text;

        Text coins_text;


        string[] m_MessageList = new string[] {
            "ON_SHOW_STAR_REWARDS_PAGE"
                                             };

        public StarsRewardsPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
        {
        }

        public override void Awake(GameObject go)
        {
            Controller.Instance.RegisterViewCommand(this, m_MessageList);
            btn_close = transform.Find("Frame/Button-close").GetComponent<Button>();
            btn_close.onClick.AddListener(OnCloseClick);
            activeObj = transform.Find("Frame/content/active").gameObject;
            unactiveObj = transform.Find("Frame/content/unactive").gameObject;
            star_text = unactiveObj.transform.Find("star/Text").GetComponent<Text>();
            coins_text = activeObj.transform.Find("coins/Text").GetComponent<Text>();

            btn_claim = activeObj.transform.Find("Button-claim").GetComponent<Button>();
            btn_ok = unactiveObj.transform.Find("button-ok").GetComponent<Button>();
            btn_ok.onClick.AddListener(Hide);
            btn_claim.onClick.AddListener(OnClaimClick);
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "ON_SHOW_STAR_REWARDS_PAGE":
                    starRewardData = (StarRewardData)message.Body;
                    CheckState();
                    break;
            }
        }

        public override void Active()
        {
            base.Active();
            // Paired with GlobalDelegate.OnPageHide in Hide.
            GlobalDelegate.OnPageShow(this);
        }
        public override void Refresh()
        {
            // Restores the close button that CheckState hides whenever a gift is claimable.
            btn_close.gameObject.SetActive(true);
        }
        void OnClaimClick()
        {
            //先判断这个奖品是否已经领取了
            bool rewardHasGet = InitScript.GetStarRewardHasGet(starRewardData.chapter, starRewardData.giftIndex);
            //没有领取的话，就把奖品算到玩家账号上去
            if (!rewardHasGet)
            {
                List<RewardItem> rewardItems = GetRewardListByIndex(starRewardData.chapter, starRewardData.giftIndex);
                if (rewardItems.Count > 0)
                {
                    //获得多个奖励直接让用户获得
                    for (int i = 0; i < rewardItems.Count; i++)
                    {
                        RewardItem rewardItem = rewardItems[i];
                        // Each item adds its count to coins or to the matching prop; a RewardType
                        // with no case here is skipped without error.
                        switch (rewardItem.type)
                        {
                            case RewardType.Coin:
                                InitScript.AddCoinsCount(rewardItem.count);
                                break;
                            case RewardType.Hammer:
                                InitScript.AddProp(PropType.HAMMER, rewardItem.count);
                                break;
                            case RewardType.Cross:
                                InitScript.AddProp(PropType.CROSS, rewardItem.count);
                                break;
                            case RewardType.Colorful:
                                InitScript.AddProp(PropType.COLORFUL, rewardItem.count);
                                break;
                        }
                    }

                    // The flag is set only after every item has been granted; a second claim of
                    // the same gift then finds it set and grants nothing.
                    InitScript.SetStarRewardHasGet(starRewardData.chapter, starRewardData.giftIndex, true);
                    AppFacade.Instance.SendMessageCommand("COINS_CHANGE", null);
                    AppFacade.Instance.SendMessageCommand("REWARDS_STARS_CHAGED", null);
                    // GetPropPage is shown before GET_REWARD_ITEM is sent, and the list sent is
                    // the same one that was just granted.
                    TTUIPage.ShowPage<GetPropPage>();
                    AppFacade.Instance.SendMessageCommand("GET_REWARD_ITEM", rewardItems);
                }
            }
            Hide();
        }

        void OnCloseClick()
        {
            Hide();
        }
        public override void Hide()
        {
            // base.Hide runs from the callback passed to onHide rather than directly, while
            // GlobalDelegate.OnPageHide is called at once without waiting for that callback.
            this.onHide(transform as RectTransform, ()=> {
                base.Hide();
            });
            GlobalDelegate.OnPageHide(this);
        }
        /// <summary>
        /// 领取金币或者道具
        /// </summary>
        /// <param name="index">0,金币或者道具 1,金币 2,工具</param>
        /// <returns></returns>
        public static List<RewardItem> GetRewardListByIndex(int chapter,int index)
        {
            switch (index)
            {
                case 0:
                    // The integer overload of Random.Range excludes its upper bound, so type is 1,
                    // 2 or 3 and the gift is one unit of whichever RewardType has that value.
                    int type = UnityEngine.Random.Range(1, 4);
                    return new List<RewardItem> { new RewardItem((RewardType)type, 1) };
                case 1:
                    // Coins grow with the zero-based chapter: chapter 0 gives (0 + 1) * 10 + 20 =
                    // 30 coins, and chapter 2 gives 50.
                    return new List<RewardItem> { new RewardItem(RewardType.Coin, (chapter + 1) * 10 + 20) };
                case 2:
                    return new List<RewardItem> { new RewardItem(RewardType.Hammer, 1),
                        new RewardItem(RewardType.Cross, 1),
                        new RewardItem(RewardType.Colorful, 1)
                     };
            }
            // An index outside 0 to 2 gives an empty list, so OnClaimClick grants nothing but
            // still hides the page.
            return new List<RewardItem> { };
        }
        void CheckState()
        {
            //计算该章节的星数
            int starCount =   InitScript.GetStarCountByChapter(starRewardData.chapter,40);
            //没有达到30颗星，那么不能领取
            if (starCount < giftStarsCount1)
            {
                activeObj.SetActive(false);
                unactiveObj.SetActive(true);
                starRewardData.giftIndex = 0;
                star_text.text = starCount.ToString() + "/" + giftStarsCount1.ToString();
            }
            //是否达到30颗星，但是没领取第一个奖励
            else if (!InitScript.GetStarRewardHasGet(starRewardData.chapter, 0))
            {
                activeObj.SetActive(true);
                btn_close.gameObject.SetActive(false);
                unactiveObj.SetActive(false);
                starRewardData.giftIndex = 0;
                coins_text.text = giftRewards1.ToString();
            }
            //达到了30颗星，但是小于60个星
            else if (starCount < giftStarsCount2)
            {
                activeObj.SetActive(false);
                unactiveObj.SetActive(true);
                starRewardData.giftIndex = 1;
                star_text.text = starCount.ToString() + "/" + giftStarsCount2.ToString();
            }
            //达到了60颗星，但是还未领取
            else if (!InitScript.GetStarRewardHasGet(starRewardData.chapter, 1))
            {
                starRewardData.giftIndex = 1;
                activeObj.SetActive(true);
                unactiveObj.SetActive(false);
                btn_close.gameObject.SetActive(false);
                coins_text.text = giftRewards2.ToString();
            }
            //达到事60颗星，但是还没有达到120颗星
            else if (starCount < giftStarsCount3)
            {
                starRewardData.giftIndex = 2;
                activeObj.SetActive(false);
                unactiveObj.SetActive(true);
                star_text.text = starCount.ToString() + "/" + giftStarsCount3.ToString();
            }
            //达到了120颗星，但是还未领取
            else if (!InitScript.GetStarRewardHasGet(starRewardData.chapter, 2))
            {
                starRewardData.giftIndex = 2;
                activeObj.SetActive(true);
                unactiveObj.SetActive(false);
                btn_close.gameObject.SetActive(false);
                coins_text.text = giftRewards3.ToString();
            }
            //120之后的奖励就都领完了
            else
            {
                // With all three gifts claimed, both panels are hidden and giftIndex keeps the
                // value it arrived with.
                activeObj.SetActive(false);
                unactiveObj.SetActive(false);
            }
        }
    }
}
