using System;
using System.Collections.Generic;
using System.Linq;
using FruitGarden;
using Newtonsoft.Json;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game once per test process, as the host does: the GameManager object with Main,
/// then frames. Errors logged from then on are kept in Errors.
/// </summary>
public class GameFixture
{
    public static readonly List<string> Errors = new List<string>();

    public GameFixture()
    {
        Debug.Logged += (type, message) =>
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
        };
        new GameObject("GameManager").AddComponent<LuaFramework.Main>();
        Player.Run(1f);
        BootCoinsText = Find("NormalRoot/GameMainPage(Clone)/TopBarPage/Frame/Button-coins/Text").GetComponent<Text>().text;
        BootErrors = Errors.ToList();
    }

    /// <summary>
    /// The main page's coins text and the errors logged, right after the start.
    /// </summary>
    public static string BootCoinsText;
    public static List<string> BootErrors;

    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "not found: " + path);
        return go;
    }

    /// <summary>
    /// Back to the main page alone, as after a start, with today's login reward taken so that it
    /// does not open.
    /// </summary>
    public static void Home()
    {
        InitScript.SetContinueLoginRewardGot(DateTime.Now, true);
        foreach (TTUIPage page in TTUIPage.allPages.Values.ToList())
        {
            if (!(page is GameMainPage) && page.isActive()) page.Hide();
        }
        Player.Run(0.5f);
        TTUIPage.ShowPage<GameMainPage>();
        Player.Run(0.1f);
    }

    /// <summary>
    /// Level n's data, as the game loads it.
    /// </summary>
    public static LevelData Level(int n)
    {
        return JsonConvert.DeserializeObject<LevelData>(Resources.Load<TextAsset>("Levels/" + n).text);
    }

    /// <summary>
    /// From the main page, starts a level on a seeded board and taps the goals popup away.
    /// </summary>
    public static void Play(LevelData data, int seed)
    {
        Home();
        UnityEngine.Random.InitState(seed);
        LevelManager.Instance.StartGame(data);
        Click("NormalRoot/TargetPage(Clone)/Trigger");
    }

    /// <summary>
    /// Clicks the object at the path and runs a few frames, so answers sent on the next frame land.
    /// </summary>
    public static void Click(string path)
    {
        EventSystem.Click(Find(path));
        Player.Run(0.1f);
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
