// Stand-in for the Facebook SDK for Unity's result, token and name types (Facebook.Unity).
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// The Facebook SDK's HttpMethod also has POST, which this stub leaves out.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        DELETE
    }

    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }

    /// <summary>
    /// Only the achievement event name is defined here; the Facebook SDK defines many more event
    /// names.
    /// </summary>
    public static class AppEventName
    {
        public const string AchievementUnlocked = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    public static class Constants
    {
        public static bool IsMobile => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public sealed record AppEvent(string Name, float? ValueToSum, Dictionary<string, object> Parameters);

    public class AccessToken
    {
        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            // A fresh random string on each construction, not a token issued by Facebook.
            TokenString = "EAA" + Guid.NewGuid().ToString("N");
            UserId = userId;
            Permissions = permissions.ToList();
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }

        public string UserId { get; }

        public IEnumerable<string> Permissions { get; }
    }

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface IAppLinkResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    internal sealed class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppLinkResult, IPayResult, IAccessTokenRefreshResult
    {
        public Result(object body, string error = null, bool cancelled = false)
        {
            RawResult = JsonConvert.SerializeObject(body);
            ResultDictionary = Json.Deserialize(RawResult) as IDictionary<string, object>;
            Error = error;
            Cancelled = cancelled;
        }

        public string Error { get; }

        public IDictionary<string, object> ResultDictionary { get; }

        public string RawResult { get; }

        public bool Cancelled { get; }

        public IEnumerable<string> To { get; set; }

        // The Graph API's error body: {"error": {"message", "type"}}.
        public static Result Fail(string message)
        {
            var error = new Dictionary<string, object> { { "message", message }, { "type", "GraphMethodException" } };
            return new Result(new Dictionary<string, object> { { "error", error } }, message);
        }

        public static Result Cancel() => new Result(new Dictionary<string, object> { { "cancelled", true } }, null, true);
    }
}
