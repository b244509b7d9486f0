/*
 * A fixed table of seven rewards is indexed through DayIndex, which the today marker, both getters
 * and IssueRewards share, so a streak count picks the same entry everywhere. IssueRewards credits
 * each reward of that day through InitScript, doubled on request. It then marks the login reward
 * as collected with the current time. Last, it either opens GetPropPage with the granted list or
 * only sends COINS_CHANGE.
 */
using System;
using System.Collections.Generic;
using FruitGarden;
using PribeZa.UI;
using UnityEngine;

/// <summary>
/// What one day of the login reward grants.
/// </summary>
public class LoginRewardInfo
{
    public List<RewardItem> rewards;

    public LoginRewardInfo(params RewardItem[] rewards)
    {
        this.rewards = new List<RewardItem>(rewards);
    }
}

/// <summary>
/// The seven days of the login reward; a streak past seven days starts over at day one.
/// </summary>
public class LoginRewardManager : MonoBehaviour
{
    static readonly LoginRewardInfo[] infos = {
        new LoginRewardInfo(new RewardItem(RewardType.Coin, 20)),
        new LoginRewardInfo(new RewardItem(RewardType.Coin, 30)),
        new LoginRewardInfo(new RewardItem(RewardType.Hammer, 1)),
        new LoginRewardInfo(new RewardItem(RewardType.Coin, 50)),
        new LoginRewardInfo(new RewardItem(RewardType.Cross, 1)),
        new LoginRewardInfo(new RewardItem(RewardType.Coin, 80)),
        new LoginRewardInfo(new RewardItem(RewardType.Coin, 100), new RewardItem(RewardType.Colorful, 1)),
    };

    /// <summary>
    /// Needs at least seven entries in day order, as DayIndex returns 0 to 6.
    /// </summary>
    public LoginRewardItem[] items;

    int DayIndex(int days)
    {
        // Counts from one: days 1 gives 0, 7 gives 6, and 8 wraps to 0; zero or negative days
        // count as day 1.
        return (Mathf.Max(days, 1) - 1) % infos.Length;
    }

    public void SetIndex(int index)
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].today.SetActive(i == DayIndex(index));
        }
    }

    public LoginRewardItem getLoginRewardItem(int days)
    {
        return items[DayIndex(days)];
    }

    public LoginRewardInfo getLoginRewardInfo(int days)
    {
        return infos[DayIndex(days)];
    }

    public void IssueRewards(int days, bool doubleReward, bool showView)
    {
        List<RewardItem> granted = new List<RewardItem>();
        foreach (RewardItem reward in getLoginRewardInfo(days).rewards)
        {
            // Doubled, day seven grants 200 coins and 2 Colorful.
            int count = doubleReward ? reward.count * 2 : reward.count;
            switch (reward.type)
            {
                case RewardType.Coin:
                    InitScript.AddCoinsCount(count);
                    break;
                case RewardType.Hammer:
                    InitScript.AddProp(PropType.HAMMER, count);
                    break;
                case RewardType.Cross:
                    InitScript.AddProp(PropType.CROSS, count);
                    break;
                case RewardType.Colorful:
                    InitScript.AddProp(PropType.COLORFUL, count);
                    break;
            }
            // Holds the counts actually credited, so the page shows the doubled numbers when
            // doubling applied.
            granted.Add(new RewardItem(reward.type, count));
        }
        InitScript.SetContinueLoginRewardGot(DateTime.Now, true);
        if (showView)
        {
            GetPropPage.ShowPageWithData(granted);
        }
        else
        {
            // Sent only when no page opens; the page branch sends nothing here.
            AppFacade.Instance.SendMessageCommand(NotiConst.COINS_CHANGE);
        }
    }
}
