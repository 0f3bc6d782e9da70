// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in and the two graph queries the main
// menu makes (/me with id, name, friends; /me/picture). It logs in as the user named by the
// FACEBOOK_STANDIN_USER setting ("id:Name"; unset or empty cancels the login), with the friends of
// FACEBOOK_STANDIN_FRIENDS ("id:Name,id:Name"). Callbacks run at once; nothing contacts any address.
// Plain; not the real package; written from the main menu's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET is defined here, while the SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    /// <summary>
    /// Only Error and ResultDictionary are carried, so a cancelled login comes back with no error
    /// and IsLoggedIn stays false. The SDK's results also have members such as Cancelled and
    /// RawResult.
    /// </summary>
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    internal class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }

        public static Result Failed(string error)
        {
            return new Result { Error = error, ResultDictionary = new Dictionary<string, object> { { "error", error } } };
        }
    }

    public static class FB
    {
        private static string userId;
        private static string userName;
        private static List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return userId != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result;
            string user = Environment.GetEnvironmentVariable("FACEBOOK_STANDIN_USER");
            if (!IsInitialized)
            {
                result = Result.Failed("FB.Init has not been called");
            }
            else if (string.IsNullOrWhiteSpace(user))
            {
                userId = null;
                result = new Result();
                Debug.Log("[Facebook stand-in] login cancelled (FACEBOOK_STANDIN_USER is not set).");
            }
            else
            {
                KeyValuePair<string, string> me = ParsePerson(user);
                friends = new List<KeyValuePair<string, string>>();
                foreach (string friend in (Environment.GetEnvironmentVariable("FACEBOOK_STANDIN_FRIENDS") ?? "").Split(','))
                {
                    if (friend.Trim().Length > 0) friends.Add(ParsePerson(friend));
                }
                userId = me.Key;
                userName = me.Value;
                result = new Result();
                Debug.Log("[Facebook stand-in] logged in as " + userName + " (" + userId + ") with " + friends.Count + " friend(s).");
            }
            if (callback != null) callback(result);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            query = query ?? "";
            Result result;
            if (!IsLoggedIn)
            {
                result = Result.Failed("not logged in");
            }
            else if (method == HttpMethod.GET && (query == "/me" || query.StartsWith("/me?")))
            {
                List<object> data = new List<object>();
                foreach (KeyValuePair<string, string> friend in friends)
                {
                    data.Add(new Dictionary<string, object> { { "id", friend.Key }, { "name", friend.Value } });
                }
                result = new Result { ResultDictionary = new Dictionary<string, object> {
                    { "id", userId },
                    { "name", userName },
                    { "friends", new Dictionary<string, object> { { "data", data } } } } };
            }
            else if (method == HttpMethod.GET && query.StartsWith("/me/picture"))
            {
                result = new Result();
                // The texture is blank and sized from the query's width and height, or 148 by 148
                // when they are missing. The SDK instead returns the downloaded profile picture.
                result.Texture = new Texture2D(QueryInt(query, "width", 148), QueryInt(query, "height", 148));
            }
            else
            {
                // Every other query or method fails here, whereas the SDK sends any query on to
                // the Graph API.
                result = Result.Failed("the stand-in does not answer " + method + " " + query);
            }
            if (callback != null) callback(result);
        }

        private static KeyValuePair<string, string> ParsePerson(string text)
        {
            string[] parts = text.Trim().Split(new[] { ':' }, 2);
            string id = parts[0].Trim();
            return new KeyValuePair<string, string>(id, parts.Length > 1 ? parts[1].Trim() : id);
        }

        private static int QueryInt(string query, string key, int fallback)
        {
            int question = query.IndexOf('?');
            if (question < 0) return fallback;
            foreach (string pair in query.Substring(question + 1).Split('&'))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                int value;
                if (kv.Length == 2 && kv[0] == key && int.TryParse(kv[1], out value) && value > 0) return value;
            }
            return fallback;
        }
    }
}
