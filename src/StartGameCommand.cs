/*
 * Starts a level from a boxed int index. When InitScript.CheckFirstPlay returns false, it shows
 * GiftPage and passes the index on through READY_START_GAME; otherwise it calls SetFirstPlay, then
 * loads and starts the level. LevelInfo pairs a LevelData with small and big level numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

using PribeZa.UI;
using FruitGarden;
using Newtonsoft.Json;

public class LevelInfo
{
    public LevelData data;
    public int small_level;
    public int big_level;
    public LevelInfo(LevelData data,int sl,int bl)
    {
        this.data = data;
        this.small_level = sl;
        big_level = bl;
    }
}

public class StartGameCommand : ControllerCommand
{
    List<int> ignoreGiftLevels = new List<int>() { 9, 14, 11 };
    public StartGameCommand()
    {
    }

    public override void Execute(IMessage message)
    {
        int index = (int)message.Body;

        if (!InitScript.CheckFirstPlay())
        {
            TTUIPage.ShowPage<GiftPage>();
            AppFacade.Instance.SendMessageCommand(NotiConst.READY_START_GAME,index);
        }
        else
        {
            InitScript.SetFirstPlay();
            FruitGarden.LevelData data;
            // Index 12 loads the Resources text asset at Levels/12; a missing asset leaves asset
            // null, and reading text then throws.
            TextAsset asset = Resources.Load<TextAsset>("Levels/" + index);
            data = JsonConvert.DeserializeObject<LevelData>(asset.text);
            LevelManager.Instance.StartGame(data);
        }
    }
}
