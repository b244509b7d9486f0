namespace LuaFramework
{
    /// <summary>
    /// Game settings: debug switches and what a new player starts with.
    /// </summary>
    public class AppConst
    {
        public static readonly bool LevelDebugMode = false;
        public static readonly bool ADSMode = true;
        public static readonly int CoinCount = 200;
        public static readonly int Prop1Count = 3;
        public static readonly int Prop2Count = 3;
        public static readonly int Prop3Count = 3;
    }
}
