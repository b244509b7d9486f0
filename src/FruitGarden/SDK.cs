/*
 * Holds the integer message ids and payload classes for the native SDK bridge. To show a video,
 * ADState fills an SDKData with SHOW_VIDEO and the placement, wraps it in a MsgInfo under the same
 * id and passes that to CallSDK; RemoveADCommand passes HIDE_BANNER to CallSDK directly.
 */
namespace FruitGarden
{
    /// <summary>
    /// Message ids shared with the native SDK bridge. Every id in this file is distinct, and none is
    /// 23, 39 or 43, the numbers InitScript and IAPManager send as they are.
    /// </summary>
    public class SDK
    {
        public static class SDK_ID
        {
            /// <summary>
            /// Before adding an id, check it against every constant in this file and the raw
            /// numbers.
            /// </summary>
            public const int SHOW_VIDEOAD = 1;
            public const int HIDE_VIDEOAD = 2;
            public const int NATIVE_HOME = 3;
            public const int SHOW_VIDEO = 4;
            public const int Event_VIDEO_FINISHED = 5;
            public const int START_LOADING_GPGS_LEADERBOARD = 6;
            public const int READ_LEADERBOARD_PLAYER_CENTERED = 7;
            public const int READ_LEADERBOARD_TOP_SCORES = 8;
            public const int LOGIN_FAILED = 9;
            public const int SET_HOME_SHOW_INTERSTITIAL = 10;
            public const int PURCHASE_SUCCEEDED = 40;
            public const int PURCHASE_FAILED = 41;
        }
    }

    public class SDKData
    {
        /// <summary>
        /// ADState sets this to the id it also gives MsgInfo.
        /// </summary>
        public int ID;
        public int intValue;
        /// <summary>
        /// For SHOW_VIDEO this is the placement that ADState also keeps in videoPlace.
        /// </summary>
        public string stringValue;
    }
}

public static class SDKType
{
    /// <summary>
    /// Numbering continues from SDK_ID's 10, and later classes carry on to 17.
    /// </summary>
    public const int ONEXITGAME = 11;
    public const int SHOW_TOP_BANNER = 12;
    public const int HIDE_BANNER = 13;
}

public static class SDKActionName
{
    public const int ShowSquareAd = 14;
    public const int HideSquareAd = 15;
}

public static class MsgType
{
    public const int Request_Native = 16;
    public const int Native_Close = 17;
}

public class PayData
{
    public int ID;
    public int source;
    public float payMoney;
    public int coinCount;
    public string productID;
}

public enum PayStatisticsSource
{
    STORE,
}
