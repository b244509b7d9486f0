/*
 * Loads the item table from the Config/ItemInfo text asset twice from the same JSON, once into
 * int-keyed ItemData and once into int-keyed ItemInfo dictionaries. ConsumeData is a small ID,
 * price and count record, and ItemKey holds string item keys.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using FruitGarden;

public class ConsumeData
{
    public ConsumeData(string ID,double price,int number)
    {
        this.ID = ID;
        this.price = price;
        this.number = number;
    }
    public string ID
    {
        get;
        set;
    }
    public double price
    {
        get;
        set;
    }
    public int number
    {
        get;
        set;
    }
}


public static class Data
{
    static Data()
    {
        // Runs before the first use of any Data member, so ItemDatas and ItemInfos are filled
        // before anyone reads them.
        Initialize();
    }
	public static void Initialize()
    {
        // The asset must sit under a Resources folder at this path; Resources.Load returns null
        // otherwise, and reading text then throws.
        TextAsset asset = Resources.Load<TextAsset>("Config/ItemInfo");
        ItemDatas = JsonConvert.DeserializeObject<Dictionary<int, ItemData>>(asset.text);
        ItemInfos = JsonConvert.DeserializeObject<Dictionary<int, ItemInfo>>(asset.text);

    }

    #region 基本物块唯一信息
    public static Dictionary<int, ItemInfo> ItemInfos;
    public static Dictionary<int, ItemData> ItemDatas;
    public static class ItemKey
    {
        public static string NONE = "NONE";
        public static string EMPTY = "EMPTY";

        public static string NORMAL_ITEM = string.Empty;
        public static string H_STRIPE_ITEM = string.Empty;
        public static string V_STRIPE_ITEM = string.Empty;
        public static string PACKAGE_ITEM = string.Empty;
        public static string BOMB_ITEM = string.Empty;
        public static string _5STEP_ITEM = string.Empty;
        public static string RANDOM_ITEM = string.Empty;
        public static string OIL_ITEM = string.Empty;
        public static string LOCK_ITEM = string.Empty;
    }
    #endregion
}
