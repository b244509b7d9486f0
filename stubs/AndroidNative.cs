// Stand-in for the phone's native (Java) layer reached through UnityEngine.AndroidJavaClass: a plain
// stand-in written for this project. A registry maps Java class names to stand-ins: the game's SDK bridge
// (ads, billing, leaderboard) and the AdjustTapper analytics tracker. Any other class only logs the call.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private static readonly Dictionary<string, Func<string, object[], object>> s_Classes =
            new Dictionary<string, Func<string, object[], object>>
            {
                { "com.fruitgarden.sdk.SDKBridge", SDKBridge.Call },
                { "com.unity3d.android.AdjustTapper", AdjustTapper.Call },
            };

        private readonly string m_ClassName;

        /// <summary>
        /// Protected and taking only a class name here, whereas Unity's AndroidJavaObject has a
        /// public constructor that also passes arguments to the Java constructor.
        /// </summary>
        protected AndroidJavaObject(string className) => m_ClassName = className;

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Call(methodName, args) is T result ? result : default(T);

        private object Call(string methodName, object[] args)
        {
            args = args ?? new object[0];
            // Nothing reaches Java: a registered name goes to its C# handler, and any other name
            // only logs and gives null, where on Android Unity's AndroidJavaClass throws an
            // AndroidJavaException for a class Java cannot find.
            if (s_Classes.TryGetValue(m_ClassName, out Func<string, object[], object> handler))
            {
                return handler(methodName, args);
            }
            Debug.Log("AndroidJavaClass " + m_ClassName + "." + methodName + "(" + string.Join(", ", args.Select(Show)) + ")");
            return null;
        }

        internal static string Show(object arg) => arg == null ? "null" : arg.ToString();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // The game's SDK bridge (Java class com.fruitgarden.sdk.SDKBridge). Answers reach the game on the next
    // frame as GameManager.SendMessage("OnSDKMessage", {"ID":n,"intValue":n,"stringValue":s}).
    public static class SDKBridge
    {
        // The bridge's own message ids (a mirror of the game's SDK.SDK_ID table, as the Java side keeps one).
        private const int SHOW_VIDEO = 4, Event_VIDEO_FINISHED = 5;
        private const int START_LOADING_GPGS_LEADERBOARD = 6, READ_LEADERBOARD_PLAYER_CENTERED = 7, READ_LEADERBOARD_TOP_SCORES = 8;
        private const int PURCHASE = 39, PURCHASE_SUCCEEDED = 40, PURCHASE_FAILED = 41;
        private const int VideoReward = 20;

        private static readonly List<KeyValuePair<int, string>> s_Answers = new List<KeyValuePair<int, string>>();
        private static bool s_Hooked;
        private static int? s_BestScore;

        // Billing answers every purchase "failed" (unpaid) unless a test switches this on.
        public static bool BillingSucceeds;

        internal static object Call(string method, object[] args)
        {
            Debug.Log("SDKBridge " + method + " " + string.Join(" ", args.Select(AndroidJavaObject.Show)));
            switch (method)
            {
                case "CallSDK":
                    CallSDK(Convert.ToInt32(args[0]), args.Length > 1 ? args[1] as string : null);
                    return null;
                case "hasVideo":
                    return true;
                case "hasNative":
                case "hasOffer":
                    return false;
                default:
                    return null;
            }
        }

        private static void CallSDK(int id, string json)
        {
            JObject data = string.IsNullOrEmpty(json) ? new JObject() : JObject.Parse(json);
            int intValue = data.GetValue("intValue", StringComparison.OrdinalIgnoreCase)?.Value<int?>() ?? 0;
            string stringValue = data.GetValue("stringValue", StringComparison.OrdinalIgnoreCase)?.Value<string>();
            switch (id)
            {
                case SHOW_VIDEO:
                    Answer(Event_VIDEO_FINISHED, VideoReward, stringValue);
                    break;
                case PURCHASE:
                    Answer(BillingSucceeds ? PURCHASE_SUCCEEDED : PURCHASE_FAILED, 0, stringValue);
                    break;
                case START_LOADING_GPGS_LEADERBOARD:
                    s_BestScore = Math.Max(s_BestScore ?? intValue, intValue);
                    break;
                case READ_LEADERBOARD_PLAYER_CENTERED:
                    if (s_BestScore.HasValue)
                    {
                        Answer(READ_LEADERBOARD_PLAYER_CENTERED, 0, PlayerRow().ToString(Formatting.None));
                    }
                    break;
                case READ_LEADERBOARD_TOP_SCORES:
                    JArray rows = s_BestScore.HasValue ? new JArray(PlayerRow()) : new JArray();
                    Answer(READ_LEADERBOARD_TOP_SCORES, 0, rows.ToString(Formatting.None));
                    break;
            }
        }

        private static JObject PlayerRow()
        {
            return new JObject
            {
                ["rank"] = 1, ["score"] = s_BestScore.Value.ToString(), ["imageUrl"] = "",
                ["userName"] = "Player", ["playerId"] = "local"
            };
        }

        private static void Answer(int id, int intValue, string stringValue)
        {
            string json = new JObject { ["ID"] = id, ["intValue"] = intValue, ["stringValue"] = stringValue }.ToString(Formatting.None);
            s_Answers.Add(new KeyValuePair<int, string>(Time.frameCount, json));
            if (!s_Hooked)
            {
                s_Hooked = true;
                Player.AddUpdater(Deliver);
            }
        }

        private static void Deliver()
        {
            while (s_Answers.Count > 0 && s_Answers[0].Key < Time.frameCount)
            {
                string json = s_Answers[0].Value;
                s_Answers.RemoveAt(0);
                GameObject manager = GameObject.Find("GameManager");
                if (manager == null)
                {
                    Debug.LogWarning("SDKBridge: no GameManager for the answer " + json);
                    continue;
                }
                try
                {
                    manager.SendMessage("OnSDKMessage", json);
                }
                catch (Exception e)
                {
                    Debug.LogError("SDKBridge OnSDKMessage: " + e);
                }
            }
        }
    }

    // The analytics tracker (Java class com.unity3d.android.AdjustTapper).
    public static class AdjustTapper
    {
        public static List<string> Tracked = new List<string>();

        internal static object Call(string method, object[] args)
        {
            Debug.Log("AdjustTapper " + method + " " + string.Join(" ", args.Select(AndroidJavaObject.Show)));
            if (method == "trackEvent" && args.Length > 0)
            {
                Tracked.Add(AndroidJavaObject.Show(args[0]));
            }
            return null;
        }
    }
}
