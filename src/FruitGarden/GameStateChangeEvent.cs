using UnityEngine.Events;

namespace FruitGarden
{
    /// <summary>
    /// 游戏状态改变事件，包含两个参数，state为上个状态的值，eventState为这次事件所携带的状态
    /// </summary>
    public class GameStateEvent : UnityEvent<GameState,GameState>
    {

    }

    /// <summary>
    /// 无参数的消息事件
    /// </summary>
    public class VoidEvent : UnityEvent
    {

    }
}
