/*
 * Awake looks up this entry's PurchaseData by the serialized skuid, fills the price and coins
 * labels and hooks the button to IAPManager.Purchase. Each OnEnable rechecks a PlayerPrefs flag,
 * so an entry marked by SetBuyOnlyOnceFlag disappears the next time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop entry: price and coins from IAPManager.PurchaseDatas; its button buys it. A buy-once
/// entry hides once bought.
/// </summary>
public class PurchaseItem : MonoBehaviour
{
    const string BUY_ONLY_ONCE = "/BUY_ONLY_ONCE/";

    [SerializeField]
    string skuid;

    PurchaseData data;

    void Awake()
    {
        data = IAPManager.PurchaseDatas[skuid];
        transform.Find("price").GetComponent<Text>().text = "$" + data.price;
        transform.Find("coins").GetComponent<Text>().text = data.coins.ToString();
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(OnBuyClick);
    }

    void OnEnable()
    {
        // The flag is keyed by skukey, not skuid, so SetBuyOnlyOnceFlag must receive the skukey.
        if (data.buyOnlyOnce && PlayerPrefs.GetInt(BUY_ONLY_ONCE + data.skukey, 0) != 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnBuyClick()
    {
        GlobalDelegate.OnButtonClick();
        AppFacade.Instance.GetManager<IAPManager>("IAPManager").Purchase(skuid);
    }

    public static void SetBuyOnlyOnceFlag(string key)
    {
        PlayerPrefs.SetInt(BUY_ONLY_ONCE + key, 1);
    }
}
