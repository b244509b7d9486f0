/*
 * Popup that shows one of three kinds of reward content, chosen by the message that arrives: a
 * prop icon, a coin amount, or a grid of reward items. The static helpers call ShowPage before
 * sending the content message, then broadcast COINS_CHANGE. Any click on the "trigger" object
 * hides the page, and the item grid is destroyed on activation and on hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FruitGarden;

namespace PribeZa.UI
{
    public class GetPropPage : TTUIPage
    {
        /// <summary>
        /// Messages that fill the popup; `new` hides a base member of the same name, so Awake
        /// registers this array explicitly.
        /// </summary>
        private new string[] m_MessageList = new string[] {
            "PROP_BUY", "ON_TASK_REWARD","GET_REWARD_ITEM"
        };

        GameObject propRoot;
        GameObject coinsRoot;
        GameObject rewardRoot;

        GameObject hammer;
        GameObject cross;
        GameObject colorful;

        /// <summary>
        /// Container built for each GET_REWARD_ITEM message; destroyed before each rebuild, on
        /// Active and on Hide, so old items do not linger beside new ones.
        /// </summary>
        GameObject itemsRoot;
        GameObject rewardItemPrefab;

        private Text coins_text;

        GameObject triggerObj;


        public GetPropPage() : base(UIType.PopUp, UIMode.HideOther, UICollider.None)
        {

        }

        /// <summary>
        /// The coin amount reaches OnMessage in SDKData.intValue.
        /// </summary>
        public static void ShowGetCoinsPage(int coins)
        {
            SDKData data = new SDKData();
            data.intValue = coins;
            TTUIPage.ShowPage<GetPropPage>();
            AppFacade.Instance.SendMessageCommand("ON_TASK_REWARD", data);
            AppFacade.Instance.SendMessageCommand("COINS_CHANGE", null);
        }

        public static void ShowPageWithData(List<RewardItem> itemlist)
        {
            TTUIPage.ShowPage<GetPropPage>();
            AppFacade.Instance.SendMessageCommand("GET_REWARD_ITEM", itemlist);
            AppFacade.Instance.SendMessageCommand("COINS_CHANGE", null);
        }

        /// <summary>
        /// propRoot and coinsRoot start inactive, while rewardRoot keeps its prefab state. The
        /// RewardItem prefab is loaded once here. An EventTrigger added at runtime turns a click on
        /// "trigger" into OnPointerClick.
        /// </summary>
        public override void Awake(GameObject go)
        {
            Controller.Instance.RegisterViewCommand(this, m_MessageList);

            propRoot = transform.Find("PropRoot").gameObject;
            coinsRoot = transform.Find("CoinsRoot").gameObject;
            rewardRoot = transform.Find("RewardRoot").gameObject;

            propRoot.SetActive(false);
            coinsRoot.SetActive(false);

            hammer = transform.Find("PropRoot/hammer").gameObject;
            cross = transform.Find("PropRoot/cross").gameObject;
            colorful = transform.Find("PropRoot/colorful").gameObject;
            coins_text = coinsRoot.transform.Find("coins/Text").GetComponent<Text>();

            rewardItemPrefab = Resources.Load<GameObject>("Prefabs/RewardItem");

            triggerObj = transform.Find("trigger").gameObject;

            EventTrigger trigger = triggerObj.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener(OnPointerClick);

            trigger.triggers.Add(entry);
        }

        public override void OnMessage(global::PureMVC.Interfaces.IMessage message)
        {
            switch (message.Name)
            {
                case "PROP_BUY":
                    // Shows only the matching prop icon; for any other PropType value the three
                    // icons keep their previous active state.
                    PropType propType = (PropType)message.Body;
                    propRoot.SetActive(true);
                    coinsRoot.SetActive(false);
                    rewardRoot.SetActive(false);
                    if (propType == PropType.HAMMER)
                    {
                        hammer.SetActive(true);
                        cross.SetActive(false);
                        colorful.SetActive(false);
                    }
                    else if (propType == PropType.CROSS)
                    {
                        hammer.SetActive(false);
                        cross.SetActive(true);
                        colorful.SetActive(false);
                    }
                    else if (propType == PropType.COLORFUL)
                    {
                        hammer.SetActive(false);
                        cross.SetActive(false);
                        colorful.SetActive(true);
                    }
                    break;
                case "ON_TASK_REWARD":
                    // Shows the coin root with the amount from SDKData.intValue.
                    SDKData data = (SDKData)message.Body;
                    rewardRoot.SetActive(false);
                    propRoot.SetActive(false);
                    coinsRoot.SetActive(true);
                    coins_text.text = data.intValue.ToString();
                    break;
                case "GET_REWARD_ITEM":
                    List<RewardItem> itemList = (List<RewardItem>)message.Body;

                    // A null list returns before any root changes, so the page keeps its previous
                    // content.
                    if (itemList == null)
                    {
                        return;
                    }
                    rewardRoot.SetActive(true);
                    propRoot.SetActive(false);
                    coinsRoot.SetActive(false);
                    if (itemsRoot != null)
                    {
                        GameObject.Destroy(itemsRoot);
                    }
                    itemsRoot = new GameObject("items");
                    itemsRoot.AddComponent<RectTransform>();
                    itemsRoot.transform.SetParent(rewardRoot.transform);
                    itemsRoot.transform.localScale = Vector3.one;
                    ((RectTransform)itemsRoot.transform).anchoredPosition = Vector2.zero;
                    // Fixed 3-column grid of 130x150 cells filled left to right from the top, e.g.
                    // 5 items lay out as rows of 3 and 2.
                    itemsRoot.AddComponent<GridLayoutGroup>();
                    GridLayoutGroup layoutGroup = itemsRoot.GetComponent<GridLayoutGroup>();
                    layoutGroup.cellSize = new Vector2(130f, 150f);
                    layoutGroup.startCorner = GridLayoutGroup.Corner.UpperLeft;
                    layoutGroup.startAxis = GridLayoutGroup.Axis.Horizontal;
                    layoutGroup.childAlignment = TextAnchor.MiddleCenter;
                    layoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    layoutGroup.constraintCount = 3;

                    for (int i = 0; i < itemList.Count; i++)
                    {
                        GameObject itemObj = GameObject.Instantiate(rewardItemPrefab, itemsRoot.transform);
                        itemObj.transform.localScale = Vector3.one;
                        // Each item's sprite path comes from Settings by reward type and is loaded
                        // from Resources.
                        string imagePath = Settings.GetImagePathByType(itemList[i].type);
                        Image icon = itemObj.transform.Find("Icon").GetComponent<Image>();
                        icon.overrideSprite = Resources.Load<Sprite>(imagePath);

                        // Coin icons keep the sprite's native size; every other type is forced to
                        // 100x100.
                        if (itemList[i].type == RewardType.Coin)
                        {
                            icon.SetNativeSize();
                        }
                        else
                        {
                            icon.rectTransform.sizeDelta = new Vector2(100, 100);
                        }
                        itemObj.transform.Find("num/Text").GetComponent<Text>().text = itemList[i].count.ToString();

                    }

                    break;
            }
        }

        /// <summary>
        /// Clears any grid left from the previous show before new content arrives.
        /// </summary>
        public override void Active()
        {
            base.Active();

            if (itemsRoot != null)
            {
                GameObject.Destroy(itemsRoot);
            }

        }

        /// <summary>
        /// Destroys the grid after the base hide so the next show starts empty.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            if (itemsRoot != null)
            {
                GameObject.Destroy(itemsRoot);
            }
        }

        /// <summary>
        /// Any click on the trigger object closes the popup.
        /// </summary>
        public void OnPointerClick(BaseEventData data)
        {
            Hide();
        }
    }
}
