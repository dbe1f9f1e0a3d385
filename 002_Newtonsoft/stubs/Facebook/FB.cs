// Plain stand-in for the Facebook SDK's sign-in (FB, AccessToken): logs in as the user FB_USER_ID names, else cancelled.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    internal interface IFacebookCallbackHandler
    {
    }

    public class AccessToken
    {
        /// <summary>
        /// The token string is the user id with a fixed prefix, so id "42" gives "standin-42";
        /// LogInWithReadPermissions reports this string as access_token.
        /// </summary>
        internal AccessToken(string userId)
        {
            UserId = userId;
            TokenString = "standin-" + userId;
        }

        /// <summary>
        /// IsLoggedIn tests only whether this is non-null. A successful login sets it, LogOut
        /// clears it, and a cancelled login leaves it as it was.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }
        internal string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    /// <summary>
    /// One class serves as both the login result and the graph result. Only the fields that fit the
    /// call are filled in.
    /// </summary>
    internal sealed class Result : ILoginResult, IGraphResult
    {
        public Result(Dictionary<string, object> answer)
        {
            ResultDictionary = answer;
            // RawResult is the Json.NET text of the dictionary. For a null answer, as in an API
            // error, it is the text "null".
            RawResult = JsonConvert.SerializeObject(answer);
        }

        public AccessToken AccessToken { get; set; }
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; set; }
        public IList<object> ResultList { get { return null; } }
        public Texture2D Texture { get { return null; } }
    }

    public sealed class FB
    {
        /// <summary>
        /// Only Init sets this, and nothing resets it, so after one Init every later call passes
        /// CheckInit.
        /// </summary>
        static bool IsInitialized { get; set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Initialisation finishes at once, and the callback runs before Init returns.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            CheckInit();
            // FB_USER_ID alone decides the outcome. If it is unset or empty, the result is
            // cancelled and has no token; otherwise the id becomes the logged-in user.
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            Result r;
            if (string.IsNullOrEmpty(id))
            {
                r = new Result(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true };
            }
            else
            {
                // With id "42", RawResult is {"user_id":"42","access_token":"standin-42"}, and the
                // same token is both current and attached to the result.
                AccessToken token = AccessToken.CurrentAccessToken = new AccessToken(id);
                r = new Result(new Dictionary<string, object> { { "user_id", id }, { "access_token", token.TokenString } }) { AccessToken = token };
            }
            Debug.Log("FB login: " + r.RawResult);
            // The callback runs before this method returns, not on a later frame.
            callback?.Invoke(r);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            CheckInit();
            // Leading slashes are dropped before matching. "/me" and "/me?fields=name" are
            // answered; "me/friends" or any other path gets an error result.
            string q = query.TrimStart('/');
            Result r;
            if (IsLoggedIn && (q == "me" || q.StartsWith("me?")))
            {
                string id = AccessToken.CurrentAccessToken.UserId;
                // The name is derived from the id, so user "42" is "Player 42".
                r = new Result(new Dictionary<string, object> { { "id", id }, { "name", "Player " + id } });
            }
            else
            {
                // Being logged out is reported first. A logged-in caller with any other query gets
                // the second message.
                r = new Result(null) { Error = IsLoggedIn ? "The stand-in answers only the graph request \"me\"" : "Not logged in" };
            }
            // The log shows the error when there is one, and otherwise the JSON of the answer.
            Debug.Log("FB API " + query + ": " + (r.Error ?? r.RawResult));
            callback?.Invoke(r);
        }

        static void CheckInit()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
            }
        }
    }
}
