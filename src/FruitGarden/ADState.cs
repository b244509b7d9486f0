namespace FruitGarden
{
    /// <summary>
    /// Asks the native SDK bridge which ads are ready and shows videos, remembering the placement
    /// of the last one so its reward can be paid when the bridge says it finished.
    /// </summary>
    public static class ADState
    {
        public static string videoPlace;

        public static bool hasVideo(string place)
        {
            return InitScript.SDKMgr.AndroidCall.CallStatic<bool>("hasVideo", place);
        }

        public static bool hasNative(string place)
        {
            return InitScript.SDKMgr.AndroidCall.CallStatic<bool>("hasNative", place);
        }

        public static bool hasOffer(int type, bool flag)
        {
            return InitScript.SDKMgr.AndroidCall.CallStatic<bool>("hasOffer", type, flag);
        }

        public static void ShowVideo(string place)
        {
            videoPlace = place;
            SDKData data = new SDKData();
            data.ID = SDK.SDK_ID.SHOW_VIDEO;
            data.stringValue = place;
            InitScript.SDKMgr.CallSDK(new MsgInfo(data.ID, data));
        }
    }
}
