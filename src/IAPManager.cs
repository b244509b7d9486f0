/*
 * Maps store product IDs to purchase definitions and grants the coins, props and ad removal for a
 * purchase. PurchaseDatas is one static table shared by every instance, and Start resolves the
 * SDKManager that Purchase and buyCoinsStatistics call through. In the editor Purchase grants at
 * once through HandleCoinsRequest; on a device it only hands the ID to the SDK. HandleCoinsRequest
 * looks up the entry, records the purchase, grants each reward and then shows the list of what was
 * granted.
 */
using UnityEngine;
using System.Collections.Generic;
using PribeZa.UI;
using FruitGarden;

/// <summary>
/// One store product: skuid is its key in PurchaseDatas, skukey is what the buy-once flag is stored
/// under, and props is null for coin-only packs.
/// </summary>
public class PurchaseData
{
    public string skuid;         //! 支付选中id 
    public string skukey;   //! 选中的id 对应到官方市场的id
    public float price;  //! 价格
    public int coins;            //! 支付成功后获得的金额数量
    public bool removeAD;//! 移除广告标识
    public bool buyOnlyOnce; //! 只能购买一次
    public List<RewardItem> props;   //! 奖励道具,为NULL则不奖励道具

    /// <summary>
    /// Coins come before price here, so the table entry 100, 0.99f means 100 coins for a price of
    /// 0.99.
    /// </summary>
    public PurchaseData(string skuid,string skukey , int coins,float price, bool removeAD, bool buyOnlyOnce, List<RewardItem> props = null)
    {
        this.skuid = skuid;
        this.skukey = skukey;
        this.price = price;
        this.coins = coins;
        this.removeAD = removeAD;
        this.props = props;
        this.buyOnlyOnce = buyOnlyOnce;
    }
}

public class IAPManager : Manager
{
    SDKManager m_SDKMgr;
    /// <summary>
    /// Keyed by the same string passed as the first constructor argument. Every pack sets removeAD
    /// true; only the 0.99 and 9.99 gift packs set buyOnlyOnce. Gift packs add Hammer, Cross and
    /// Colorful in equal counts of 1, 3 or 10.
    /// </summary>
    public static readonly Dictionary<string, PurchaseData> PurchaseDatas = new Dictionary<string, PurchaseData>
    {
        #region 金币购买
        {"g7_cpar1801039.coins.0099",
            new PurchaseData("g7_cpar1801039.coins.0099","coins.100",100, 0.99f, true, false) },
        {"g7_cpar1801039.coins.0499",
            new PurchaseData("g7_cpar1801039.coins.0499","coins.525",525, 4.99f, true, false) },
        {"g7_cpar1801039.coins.0999",
            new PurchaseData("g7_cpar1801039.coins.0999","coins.1100",1100, 9.99f, true, false) },
        {"g7_cpar1801039.coins.1999",
            new PurchaseData("g7_cpar1801039.coins.1999","coins.2400",2400, 19.99f, true, false) },
        {"g7_cpar1801039.coins.3999",
            new PurchaseData("g7_cpar1801039.coins.3999","coins.5200",5200, 39.99f, true, false) },
        {"g7_cpar1801039.coins.6999",
            new PurchaseData("g7_cpar1801039.coins.6999","coins.9800",9800, 69.99f, true, false) },
        #endregion

        #region 礼包购买
        {"g7_cpar1801039.gift.0099",
            new PurchaseData("g7_cpar1801039.gift.0099","gift.0099",300, 0.99f, true, true, new List<RewardItem>{
                new RewardItem(RewardType.Hammer, 1),
                new RewardItem(RewardType.Cross, 1),
                new RewardItem(RewardType.Colorful, 1)}) },
        {"g7_cpar1801039.gift.0999",
            new PurchaseData("g7_cpar1801039.gift.0999","gift.0999",2000, 9.99f, true, true, new List<RewardItem>{
                new RewardItem(RewardType.Hammer, 3),
                new RewardItem(RewardType.Cross, 3),
                new RewardItem(RewardType.Colorful, 3)}) },
        {"g7_cpar1801039.gift.4999",
            new PurchaseData("g7_cpar1801039.gift.4999","gift.4999",11000, 49.99f, true, false, new List<RewardItem>{
                new RewardItem(RewardType.Hammer, 10),
                new RewardItem(RewardType.Cross, 10),
                new RewardItem(RewardType.Colorful, 10)}) },
        #endregion
    };

    private void Start()
    {
        Initialized();
    }

    //! 初始化
    public void Initialized()
    {
        // Purchase on a device and buyCoinsStatistics both call through m_SDKMgr, so this must run
        // before either of them.
        m_SDKMgr = AppFacade.Instance.GetManager<SDKManager>("SDKManager");
    }

    //! 通过选中的id 对应到IAP工程中配置
    public void Purchase(string skuid)
    {
        // No store is reached in the editor; the reward is granted immediately.
        if (Application.isEditor)
        {
            //! TEST CODE
            HandleCoinsRequest(skuid);
        }
        else
        {
            // The skuid goes to the native side as the string payload of an SDK call with ID 39;
            // nothing is granted here.
            SDKData data = new SDKData();
            data.ID = 39;
            data.stringValue = skuid;   //! 丢到原生层进行购买
            MsgInfo msg = new MsgInfo(data.ID, data);
            m_SDKMgr.CallSDK(msg);
        }
    }
    public void HandleCoinsRequest(string skuid)
    {
        string key = skuid;
        Debug.Log("Handle Coins Reques:" + skuid);
        PurchaseData data = null;
        // Unknown IDs fall through to the error log and grant nothing.
        if (PurchaseDatas.TryGetValue(skuid, out data))
        {
            List<RewardItem> rewards = new List<RewardItem>();

            //! 成功购买次数增加
            InitScript.AddTotalPayTimes(1);
            AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager").PurchaseTimesTapper();
            AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager").PayUserFinishLevel();
            AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager").PurchaseGoldTapper(skuid);
            buyCoinsStatistics((int)PayStatisticsSource.STORE, data.price, data.coins, string.Empty);
            //! 发放奖励
            AddCoins(data.coins);
            if (data.removeAD)
            {
                Debug.Log("Do Remove AD:" + data.skuid);
                DoRemoveAD();
            }
            // The coin entry goes first in the list shown to the player, followed by each granted
            // prop.
            rewards.Add(new RewardItem(RewardType.Coin, data.coins));

            if (data.props != null)
            {
                for (int i = 0; i < data.props.Count; ++i)
                {
                    RewardItem item = data.props[i];
                    // Null or non-positive entries are skipped, so they are also left out of the
                    // displayed list.
                    if (item == null || item.count <= 0) continue;
                    switch (item.type)
                    {
                        // A Coin entry in props is added through InitScript directly, without the
                        // COINS_CHANGE broadcast that AddCoins sends.
                        case RewardType.Coin:
                            InitScript.AddCoinsCount(item.count);
                            break;
                        case RewardType.Hammer:
                            InitScript.AddProp(PropType.HAMMER, item.count);
                            break;
                        case RewardType.Cross:
                            InitScript.AddProp(PropType.CROSS, item.count);
                            break;
                        case RewardType.Colorful:
                            InitScript.AddProp(PropType.COLORFUL, item.count);
                            break;
                        // Unlisted types grant nothing but still appear in the displayed rewards.
                        default:
                            break;
                    }
                    rewards.Add(item);
                }
            }

            // The flag is keyed by skukey, for example gift.0099, not by skuid.
            if (data.buyOnlyOnce)
            {
                PurchaseItem.SetBuyOnlyOnceFlag(data.skukey);
            }

            // Sent after all grants, so listeners see the updated totals.
            AppFacade.Instance.SendMessageCommand("ON_PURCHASE_FINISH");
            //! 這裡丟到獲得道具的介面
            GetPropPage.ShowPageWithData(rewards);
        }
        else
        {
            Debug.LogErrorFormat("skuid {0} not found!", skuid);
        }
    }
    //! 增加金币
    public void AddCoins(int count)
    {
        InitScript.AddCoinsCount(count);
        AppFacade.Instance.SendMessageCommand("COINS_CHANGE");
    }

    //! 删除广告
    public void DoRemoveAD()
    {
        // Returns early if ads are already removed, so later packs with removeAD don't run the
        // command again.
        if (InitScript.GetRemoveAds()) return;
        // The command is registered only around this single send and removed right after it.
        AppFacade.Instance.RegisterCommand("REMOVE_ADS", typeof(RemoveADCommand));
        AppFacade.Instance.SendMessageCommand("REMOVE_ADS");
        AppFacade.Instance.RemoveCommand("REMOVE_ADS");
        SDKMgr.setHomeShowInterstitial(false);
    }

    /// <summary>
    /// Wraps purchase figures in a PayData with ID 43 and sends it to the SDK; HandleCoinsRequest
    /// passes the pack price and coin count.
    /// </summary>
    public void buyCoinsStatistics(int source, float payMoney, int coinCount, string productId = "")
    {
        PayData bcsData = new PayData();
        bcsData.ID = 43;
        bcsData.source = source; //玩家跳转到充值页面的来源，具体值请参考接入文档3.6.4中的支付来源
        bcsData.payMoney = payMoney; //支付金额，如果是代币支付，不用传，传-1，例如用户使用1000代币购买了100金币，这个参数传-1
        bcsData.coinCount = coinCount; //玩家支付后，实际获得的金币数量
        bcsData.productID = productId;
        m_SDKMgr.CallSDK(new MsgInfo(bcsData.ID, bcsData));
    }
}
