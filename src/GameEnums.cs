/// <summary>
/// The game's enums. Names of PropType and TaskType are part of saved keys.
/// </summary>
public enum RewardType
{
    Coin = 0,
    Hammer = 1,
    Cross = 2,
    Colorful = 3,
}

public enum PropType
{
    HAMMER,
    CROSS,
    COLORFUL,
}

public enum TaskType
{
    PassLevel,
    DestroyItem,
    PurchaseTime,
}

public enum MarkType
{
    Single,
    SingleAndReset,
    Repeat,
    RepeatAndReset,
}

public enum TapperEventType
{
    VideoTimes,
}

public enum SocketClientCommands
{
}
