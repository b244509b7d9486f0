/*
 * Starts the application facade when this component starts.
 */
using UnityEngine;

namespace LuaFramework
{
    public class Main : MonoBehaviour
    {
        void Start()
        {
            AppFacade.Instance.StartUp();   //启动游戏
        }
    }
}
