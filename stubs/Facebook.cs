// Stand-in for the Facebook SDK for Unity (Facebook.Unity, Facebook.MiniJSON): a plain stand-in written for
// this project, not the original SDK. It acts as a sign-in service for one made-up user: init and login
// succeed with the permissions asked; share, app request and graph calls answer with a result that
// echoes the request. Every callback is synchronous.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    /// <summary>
    /// These result interfaces are empty in this stub, unlike the SDK, where every result exposes
    /// RawResult, Error, Cancelled and ResultDictionary and a login result also its AccessToken;
    /// callers here can read the answer only through ToString.
    /// </summary>
    public interface ILoginResult { }
    public interface IShareResult { }
    public interface IAppRequestResult { }
    public interface IGraphResult { }

    internal sealed class Result : ILoginResult, IShareResult, IAppRequestResult, IGraphResult
    {
        internal Result(IDictionary<string, object> answer)
        {
            RawResult = Json.Serialize(answer);
        }

        public string RawResult { get; private set; }

        public override string ToString() => RawResult;
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, List<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        public string ToJson()
        {
            return Json.Serialize(new Dictionary<string, object>
            {
                { "user_id", UserId }, { "access_token", TokenString }, { "permissions", Permissions }
            });
        }
    }

    /// <summary>
    /// No call here needs Init first, unlike the SDK, which throws when a method is used before
    /// FB.Init has loaded it.
    /// </summary>
    public static class FB
    {
        private const string UserId = "100000000000001";
        private static int s_Requests;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// onHideUnity is never called in this stub, unlike the SDK, which calls it when its own
        /// overlay is shown over the game or hidden again.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);
        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(new Result(new Dictionary<string, object>
            {
                { "contentURL", contentURL?.ToString() }, { "contentTitle", contentTitle },
                { "contentDescription", contentDescription }, { "photoURL", photoURL?.ToString() },
                { "postId", UserId + "_" + NextId() }
            }));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            callback?.Invoke(new Result(new Dictionary<string, object>
            {
                { "message", message }, { "to", to }, { "filters", filters }, { "excludeIds", excludeIds },
                { "maxRecipients", maxRecipients }, { "data", data }, { "title", title }, { "request", NextId() }
            }));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) =>
            Graph(query, method, callback, formData);
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) =>
            Graph(query, method, callback, formData);

        private static void Graph(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, object formData)
        {
            callback?.Invoke(new Result(new Dictionary<string, object>
            {
                { "query", query }, { "method", method.ToString() }, { "formData", formData }
            }));
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            List<string> asked = permissions == null ? new List<string>() : permissions.ToList();
            IEnumerable<string> held = IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : new string[0];
            AccessToken token = new AccessToken("token-" + NextId(), UserId, held.Union(asked).ToList());
            AccessToken.CurrentAccessToken = token;
            callback?.Invoke(new Result(new Dictionary<string, object>
            {
                { "permissions", asked }, { "granted_permissions", token.Permissions },
                { "user_id", UserId }, { "access_token", token.TokenString }
            }));
        }

        private static string NextId() => (++s_Requests).ToString(CultureInfo.InvariantCulture);
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Dictionaries, lists, strings, numbers, bools and null; any other object as its ToString().
        public static string Serialize(object obj)
        {
            switch (obj)
            {
                case null:
                    return "null";
                case bool b:
                    return b ? "true" : "false";
                case string s:
                    return JsonConvert.ToString(s);
                case float _:
                case double _:
                    return ((IFormattable)obj).ToString("R", CultureInfo.InvariantCulture);
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _: case decimal _:
                    return Convert.ToString(obj, CultureInfo.InvariantCulture);
                case IDictionary dictionary:
                    return "{" + string.Join(",", dictionary.Keys.Cast<object>()
                        .Select(k => JsonConvert.ToString(k.ToString()) + ":" + Serialize(dictionary[k]))) + "}";
                case IEnumerable list:
                    return "[" + string.Join(",", list.Cast<object>().Select(Serialize)) + "]";
                default:
                    return JsonConvert.ToString(obj.ToString());
            }
        }
    }
}
