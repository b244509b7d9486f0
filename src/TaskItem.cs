/*
 * Drives one row of a scrolling task list. The list calls OnUpdate with a TaskData, which fills in
 * the label, icon and reward for that task type and then runs the matching Check method. Each
 * Check method reads current progress from InitScript, caps it at the target, picks one of three
 * button states and sets the progress text and slider. Clicking claim marks the task as claimed,
 * adds its reward as coins, shows the reward page and refreshes the row.
 */
using UnityEngine;
using UnityEngine.UI;
using PribeZa.UI;
using FruitGarden;

public class TaskItem : MonoBehaviour, LoopScrollView.UILoopItem
{
    public Transform Lv;
    public Text LvText;
    public Transform Icon;
    public Image IconImage;
    public Transform complete;
    public Button claim;

    public Text description;

    public Text rewardText;

    public Text processText;
    public Slider slider;

    public Sprite CoinIcon;

    public int index
    {
        get;
        private set;
    }
    private TaskData data;
    void Start()
    {
        claim.onClick.AddListener(OnClaimClick);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    private void OnClaimClick()
    {
        // data stays null when the list passes something other than a TaskData, so the click does
        // nothing.
        if (data == null) return;

        // The claimed flag is stored per task id, which stops a second click from paying the
        // reward again.
        if (InitScript.IsTaskRewardClaim(data.taskID))
        {
            return;
        }

        // The task is marked claimed before paying, so the UpdateSelf refresh below finds the flag
        // and switches to the claimed state.
        InitScript.SetTaskRewardClaim(data.taskID, true);
        AppFacade.Instance.GetManager<IAPManager>("IAPManager").AddCoins(data.reward);
        GetPropPage.ShowGetCoinsPage(data.reward);
        UpdateSelf(data.type);
    }



    public void OnIndex()
    {
    }
    /// <summary>
    /// 更新自身
    /// </summary>
    /// <param name="type"></param>
    public void UpdateSelf(TaskType type)
    {
        switch (type)
        {
            case TaskType.PassLevel:
                CheckPassLevel(data);
                break;

            case TaskType.DestroyItem:
                CheckDestroyItem(data, (BaseItemData)data.userdata);
                break;

            case TaskType.PurchaseTime:
                CheckPurchaseTime(data);
                break;
        }

    }

    public void OnUpdate(int index, GameObject item, object userdata)
    {
        this.index = index;
        // The task is kept for later claim clicks and UpdateSelf refreshes.
        data = userdata as TaskData;

        if (data == null)
        {
            return;
        }

        switch (data.type)
        {
            case TaskType.PassLevel:
                Lv.gameObject.SetActive(true);
                LvText.text = data.condition.ToString();
                Icon.gameObject.SetActive(false);
                description.text = string.Format("Pass {0} Levels", data.condition);
                CheckPassLevel(data);

                break;
            case TaskType.DestroyItem:
                Lv.gameObject.SetActive(false);
                Icon.gameObject.SetActive(true);

                BaseItemData itemData = data.userdata as BaseItemData;
                // Without item data the icon keeps its old sprite and no description or progress
                // is set, but the reward text below is still written.
                if (itemData == null) break;


                IconImage.overrideSprite = ItemFactory.Instance.GetItemSprite(itemData.id, itemData.color);

                IconImage.rectTransform.sizeDelta = new Vector2(48,48);

                // Item id 8 gets its own wording. Other ids are named by their colour from
                // Item.COLOR.
                if (itemData.id == 8)
                {
                    description.text = string.Format("Collect {0} Colorful candy", data.condition);
                }
                else
                {
                    description.text = string.Format("Collect {0} {1} candies", data.condition,Item.COLOR[itemData.color]);
                }

                CheckDestroyItem(data, itemData);
               
                break;
            case TaskType.PurchaseTime:
                Lv.gameObject.SetActive(false);
                Icon.gameObject.SetActive(true);
                IconImage.overrideSprite = CoinIcon;
                // The coin sprite keeps its own size, while item icons are forced to 48 by 48.
                IconImage.SetNativeSize();
                description.text = string.Format("Buy gold coin {0} times", data.condition);
                CheckPurchaseTime(data);
                break;

        }
        rewardText.text = data.reward.ToString();
    }


    void CheckPassLevel(TaskData data)
    {
        if (data == null) return;

        // Current level minus one is taken as the number of levels passed. At level 12 with a
        // target of 10 this gives 11, which is capped to 10, so the row reads 10/10.
        int cur = InitScript.GetCurrentLevel() - 1;

        if (cur > data.condition)
        {
            cur = data.condition;
        }

        // The claimed flag takes priority. Otherwise a capped count equal to the target enables
        // claim, and anything lower shows a disabled button.
        if (InitScript.IsTaskRewardClaim(data.taskID))
        {
            SetCompleteAndClaimed();
        }
        else if (cur == data.condition)
        {
            SetCompleteNotClaim();
        }
        else if (cur < data.condition)
        {
            SetNotComplete();
        }


        processText.text = string.Format("{0}/{1}", cur, data.condition);
        // Float division keeps the fraction, so 3 of 10 gives 0.3 rather than the integer result
        // 0.
        slider.value = ((float)cur) / data.condition;
    }

    void CheckDestroyItem(TaskData data,BaseItemData itemData)
    {
        if (data == null || itemData == null) return;
        // Progress is the saved destroy count under this item's id-and-colour key.
        int cur = InitScript.GetItemDestroyCount(ItemDestroyData.GetKey(itemData.id,itemData.color));

        if (cur > data.condition)
        {
            cur = data.condition;
        }

        if (InitScript.IsTaskRewardClaim(data.taskID))
        {
            SetCompleteAndClaimed();
        }
        else if (cur == data.condition)
        {
            SetCompleteNotClaim();
        }
        else if (cur < data.condition)
        {
            SetNotComplete();
        }

        processText.text = string.Format("{0}/{1}", cur, data.condition);
        slider.value = ((float)cur) / data.condition;
    }

    void CheckPurchaseTime(TaskData data)
    {
        if (data == null) return;
        int cur = InitScript.GetTotalPayTimes();
        if (cur > data.condition) {
            cur = data.condition;
        }

        if (InitScript.IsTaskRewardClaim(data.taskID))
        {
            SetCompleteAndClaimed();
        }
        else if (cur == data.condition)
        {
            SetCompleteNotClaim();
        }
        else if (cur < data.condition)
        {
            SetNotComplete();
        }

        processText.text = string.Format("{0}/{1}", cur, data.condition);
        slider.value = ((float)cur) / data.condition;

    }

    void SetCompleteAndClaimed()
    {
        claim.gameObject.SetActive(false);
        complete.gameObject.SetActive(true);

    }
    void SetCompleteNotClaim()
    {
        claim.gameObject.SetActive(true);
        claim.interactable = true;
        complete.gameObject.SetActive(false);
    }

    void SetNotComplete()
    {
        claim.gameObject.SetActive(true);
        claim.interactable = false;
        complete.gameObject.SetActive(false);
    }

}
