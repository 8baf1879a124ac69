// Stand-in for the Facebook SDK for Unity (Facebook.Unity; a sign-in and social service): a plain
// replacement written from the calls in src/, not the SDK. It answers at once from the in-memory
// FacebookGraph: login succeeds only for the account put there (FacebookGraph.User) and only when the
// player accepts (FacebookGraph.AcceptsLogin) or a token is still held (FacebookGraph.TokenHeld);
// FB.API answers the graph paths the scripts ask for (an unknown path gives an error result);
// AppRequest, FeedShare and Mobile.AppInvite record the request in FacebookGraph.Sent and answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Only GET is defined here; the SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod
    {
        GET
    }

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    class Result : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAppInviteResult
    {
        public string Error { get; }
        public bool Cancelled { get; }
        public string RawResult { get; }
        public IDictionary<string, object> ResultDictionary { get; }

        internal Result(Dictionary<string, object> data, string error = null, bool cancelled = false)
        {
            Error = error;
            Cancelled = cancelled;
            ResultDictionary = data ?? new Dictionary<string, object>();
            if (error != null)
            {
                ResultDictionary["error"] = new Dictionary<string, object> { { "message", error } };
            }
            if (cancelled)
            {
                ResultDictionary["cancelled"] = true;
            }
            RawResult = JsonSerializer.Serialize(ResultDictionary);
        }
    }

    public class AccessToken
    {
        public string UserId { get; }
        public string TokenString { get; }

        AccessToken(string userId)
        {
            UserId = userId;
            TokenString = "token-" + userId;
        }

        public static AccessToken CurrentAccessToken
        {
            // Each read builds a new token whose string is made from the user id, where the SDK
            // holds the token Facebook issued at login.
            get { return FB.IsLoggedIn ? new AccessToken(FacebookGraph.User.Id) : null; }
        }
    }

    public static class FB
    {
        static int lastRequest;

        static FB()
        {
            Host.Resetting += () => IsInitialized = false;
        }

        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn
        {
            get { return IsInitialized && FacebookGraph.TokenHeld && FacebookGraph.User != null; }
        }

        public static string AppId
        {
            get { return FacebookGraph.AppId; }
        }

        /// <summary>
        /// onHideUnity is ignored and onInitComplete runs before Init returns; the SDK initialises
        /// asynchronously and calls back later.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        // Without a held token the player is asked: FacebookGraph.AcceptsLogin decides.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Result result;
            if (!IsInitialized)
            {
                result = new Result(null, "FB.Init() has not been called");
            }
            else if (FacebookGraph.User == null)
            {
                result = new Result(null, "No Facebook account on this device");
            }
            else if (!FacebookGraph.TokenHeld && !FacebookGraph.AcceptsLogin)
            {
                result = new Result(null, null, true);
            }
            else
            {
                FacebookGraph.TokenHeld = true;
                result = new Result(new Dictionary<string, object>
                {
                    { "user_id", FacebookGraph.User.Id },
                    { "access_token", AccessToken.CurrentAccessToken.TokenString },
                    { "granted_permissions", (permissions ?? new string[0]).Cast<object>().ToList() }
                });
            }
            Debug.Log("FB: login " + (result.Cancelled ? "cancelled" : result.Error ?? "succeeded"));
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            FacebookGraph.TokenHeld = false;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // The callback runs before API returns; the SDK calls back only after the network
            // request completes.
            Dictionary<string, object> data = FacebookGraph.Answer(query, method, out string error);
            callback?.Invoke(new Result(data, error));
        }

        static Result Record(SentRequest request, Dictionary<string, object> answer)
        {
            if (!IsLoggedIn)
            {
                return new Result(null, "Not logged in");
            }
            FacebookGraph.Sent.Add(request);
            Debug.Log("FB: " + request.Kind + " sent" + (request.To.Count > 0 ? " to " + string.Join(",", request.To) : ""));
            return new Result(answer);
        }

        /// <summary>
        /// No request dialog is shown here, unlike the SDK: message, filters, excludeIds,
        /// maxRecipients and title are ignored.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            var request = new SentRequest { Kind = "AppRequest", Data = data };
            request.To.AddRange(to ?? new string[0]);
            var answer = new Dictionary<string, object> { { "request", (++lastRequest).ToString() }, { "to", request.To.Cast<object>().ToList() } };
            callback?.Invoke(Record(request, answer));
        }

        /// <summary>
        /// No share dialog is shown here, unlike the SDK: link, linkName, linkCaption,
        /// linkDescription and mediaSource are ignored.
        /// </summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            var request = new SentRequest { Kind = "FeedShare", Data = picture?.ToString() };
            if (!string.IsNullOrEmpty(toId))
            {
                request.To.Add(toId);
            }
            var answer = new Dictionary<string, object> { { "id", FacebookGraph.User?.Id + "_" + (++lastRequest) } };
            callback?.Invoke(Record(request, answer));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                var request = new SentRequest { Kind = "AppInvite", Data = previewImageUrl?.ToString() };
                callback?.Invoke(Record(request, new Dictionary<string, object> { { "didComplete", true } }));
            }
        }
    }
}
