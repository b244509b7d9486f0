/*
 * Execute registers five managers with the facade, adds three components to the GameManager object
 * already in the scene and instantiates the Game prefab. It then registers two commands and makes
 * the TTUIBind and InitScript start-up calls, passing the current date. The home page event, menu
 * music and GameMainPage are left to ShowHome, which runs as a coroutine on the SDKManager
 * component one frame later.
 */
using System;
using System.Collections;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PribeZa.UI;
using LuaFramework;
using Object = UnityEngine.Object;

/// <summary>
/// Runs once at start: adds the managers, makes what the scene held, then shows the main page.
/// </summary>
public class StartUpCommand : ControllerCommand
{
    public override void Execute(IMessage message)
    {
        AppFacade facade = AppFacade.Instance;
        facade.AddManager<SDKManager>("SDKManager");
        facade.AddManager<SoundManager>("SoundManager");
        facade.AddManager<IAPManager>("IAPManager");
        facade.AddManager<TapperEventManager>("TapperEventManager");
        facade.AddManager<DataManager>("DataManager");

        // GameManager must already exist in the scene; if Find returns null the next line throws a
        // NullReferenceException.
        GameObject gameManager = GameObject.Find("GameManager");
        gameManager.AddComponent<EventManager>();
        gameManager.AddComponent<FBAgent>();
        gameManager.AddComponent<UIGuideManager>();
        Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game"));

        facade.RegisterCommand(NotiConst.START_GAME, typeof(StartGameCommand));
        facade.RegisterCommand(NotiConst.DISPATCH_MESSAGE, typeof(SocketCommand));
        TTUIBind.Bind();
        InitScript.Init();
        InitScript.AddLaunchTime();
        InitScript.SetLaunchGameSomeday(DateTime.Now);

        // The managers get their Start before the first page uses them.
        facade.GetManager<SDKManager>("SDKManager").StartCoroutine(ShowHome());
    }

    IEnumerator ShowHome()
    {
        yield return null;
        AppFacade.Instance.GetManager<TapperEventManager>("TapperEventManager").TapperEnterPage("home");
        AppFacade.Instance.GetManager<SoundManager>("SoundManager").PlayBacksound("Sounds/music_menu", true, true);
        TTUIPage.ShowPage<GameMainPage>();
    }
}
