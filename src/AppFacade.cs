/*
 * Lazily creates one facade whose framework setup maps the START_UP notice to StartUpCommand;
 * StartUp sends that notice with no body, then calls RemoveMultiCommand for it.
 */
using UnityEngine;
using LuaInterface;
using LuaFramework;

public class AppFacade : Facade
{
    private static AppFacade _instance;
    public AppFacade()
    {
    }
    public static AppFacade Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AppFacade();
            }
            return _instance;
        }
    }

    protected override void InitFramework()
    {
        base.InitFramework();
        RegisterCommand(NotiConst.START_UP, typeof(StartUpCommand));
    }

    //发送启动命令
    public void StartUp()
    {
        SendMessageCommand(NotiConst.START_UP, null);
        RemoveMultiCommand(NotiConst.START_UP);
    }
}
