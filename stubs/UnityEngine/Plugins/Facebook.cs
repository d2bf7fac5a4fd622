// Stand-in for the Facebook SDK (a sign-in service): init succeeds, log-in gives a token for one local test user, Graph calls answer empty data.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public static class FB
    {
        // The one local test user.
        const string TestToken = "local-test-token", TestUserId = "100000000000001";

        sealed class Result : ILoginResult
        {
            public string Error => null;
            public bool Cancelled => false;
            public string RawResult { get; set; } = "";
            public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Empty here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// The permissions are ignored and no dialog is shown, so log-in always succeeds at once,
        /// while in the SDK the user can cancel it or it can fail.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken(TestToken, TestUserId);
            callback?.Invoke(new Result { RawResult = "{\"access_token\":\"" + TestToken + "\",\"user_id\":\"" + TestUserId + "\"}" });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        // Every Graph query answers an empty data list.
        public static void API(string query, HttpMethod method, Action<IResult> callback) =>
            callback?.Invoke(new Result { RawResult = "{\"data\":[]}", ResultDictionary = new Dictionary<string, object> { ["data"] = new List<object>() } });

        // The request dialog is not shown; the request is logged.
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "") =>
            UnityEngine.Debug.Log("FB.AppRequest: " + message + (to == null ? "" : " to " + string.Join(",", to)));
    }
}
