/*
 * Loads the ItemConfig JSON text asset from Resources when the component starts and deserializes
 * it into ItemConfigs, keyed by each top-level property name.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Newtonsoft.Json;
using LitJson;
using FruitGarden;

/// <summary>
/// 数据管理器(示例管理器)
/// </summary>
public class DataManager : Manager
{
    //! 物品配置数据
    public Dictionary<string, ItemConfig> ItemConfigs;

    private  void Start()
    {
        Initialize();
    }

    void Update()
    {
    }



    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize()
    {

        TextAsset file = Resources.Load<TextAsset>("Config/ItemConfig");

        // If the asset is absent, Load returns null and reading text throws.
        ItemConfigs = JsonConvert.DeserializeObject<Dictionary<string, ItemConfig>>(file.text);
        foreach (var Item in ItemConfigs)
        {
        }
    }


}
