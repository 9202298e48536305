// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): login, Graph API, requests and app events answered from the graph file named by FB_GRAPH.
// FB_GRAPH: {"app_id": "1", "me": {"id", "name", "first_name", "last_name", "picture": URL}, "friends": [{"id", "name", "installed": true, "picture": URL}], "permissions": ["public_profile", "user_friends"], "apprequests": [{"id": "REQUEST_MEID", "message", "action_type", "data", "from": {"id", "first_name", "last_name"}}], "applink": {"url": ...}}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        // Test hooks: app events (purchases included) logged and app requests sent since the last Engine.Reset.
        public static readonly List<AppEvent> LoggedEvents = new List<AppEvent>();
        public static readonly List<Dictionary<string, object>> SentRequests = new List<Dictionary<string, object>>();

        private static Dictionary<string, object> s_graph;
        private static long s_lastRequest = 1000000000000000L;

        static FB()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
                s_graph = null;
                LoggedEvents.Clear();
                SentRequests.Clear();
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static string AppId => Graph != null && Graph.TryGetValue("app_id", out object id) ? id.ToString() : string.Empty;

        private static Dictionary<string, object> Graph
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("FB_GRAPH");
                if (s_graph == null && !string.IsNullOrEmpty(path))
                {
                    s_graph = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(path));
                }
                return s_graph;
            }
        }

        private static Dictionary<string, object> Me => (Dictionary<string, object>)Graph["me"];

        private static List<object> Items(string key)
        {
            return Graph.TryGetValue(key, out object list) ? (List<object>)list : new List<object>();
        }

        private static IEnumerable<Dictionary<string, object>> Friends => Items("friends").Cast<Dictionary<string, object>>();

        private static bool Installed(Dictionary<string, object> user) => user.TryGetValue("installed", out object value) && true.Equals(value);

        /// <summary>
        /// The completion callback runs at once, and onHideUnity is never called here, whereas the
        /// Facebook SDK calls it when its dialogs hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            LogAppEvent("fb_mobile_activate_app");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (Graph == null)
            {
                callback?.Invoke(Result.Cancel());
                return;
            }
            // The user grants what was asked (public_profile always) and the graph allows; earlier grants stay.
            List<string> asked = (permissions ?? new string[0]).Append("public_profile").Concat(IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : new string[0]).ToList();
            AccessToken.CurrentAccessToken = new AccessToken(Me["id"].ToString(), Items("permissions").Cast<string>().Where(asked.Contains));
            callback?.Invoke(TokenResult());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            Result result = Query(query, method);
            callback?.Invoke(result);
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Request(message, to, actionType.ToString(), objectId, data, title, callback);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (to == null && IsLoggedIn)
            {
                // The request dialog picks every friend that the filters allow.
                bool? installed = filters == null ? null : filters.Contains("app_users") ? true : filters.Contains("app_non_users") ? false : null;
                to = Friends.Where(f => installed == null || Installed(f) == installed).Select(f => f["id"].ToString())
                    .Except(excludeIds ?? new string[0]).Take(maxRecipients ?? int.MaxValue).ToList();
            }
            Request(message, to, null, null, data, title, callback);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback?.Invoke(AppLink());
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[FB] app event " + logEvent + " " + valueToSum);
            LoggedEvents.Add(new AppEvent(logEvent, valueToSum, parameters ?? new Dictionary<string, object>()));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            var withCurrency = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>()) { ["fb_currency"] = currency ?? "USD" };
            LogAppEvent("fb_mobile_purchase", logPurchase, withCurrency);
        }

        private static Result TokenResult()
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            return new Result(new Dictionary<string, object> { { "access_token", token.TokenString }, { "user_id", token.UserId }, { "permissions", token.Permissions } });
        }

        private static Result AppLink()
        {
            return new Result(Graph != null && Graph.TryGetValue("applink", out object link) ? link : new Dictionary<string, object> { { "url", string.Empty } });
        }

        private static Result Query(string query, HttpMethod method)
        {
            if (!IsLoggedIn)
            {
                return Result.Fail("Sign in first: the graph answers only a signed-in user.");
            }
            string[] parts = query.Split('?');
            string[] path = parts[0].Trim('/').Split('/');
            string fields = parts.Length > 1 ? parts[1].Split('&').Where(p => p.StartsWith("fields=")).Select(p => p.Substring(7)).FirstOrDefault() : null;
            Dictionary<string, object> user = path[0] == "me" ? Me : Friends.Append(Me).FirstOrDefault(u => u["id"].ToString() == path[0]);
            if (method == HttpMethod.DELETE)
            {
                bool deleted = (path.Length == 1 || path.Length == 2 && user == Me) && DeleteRequest(path[path.Length - 1]);
                return deleted ? new Result(new Dictionary<string, object> { { "success", true } }) : Result.Fail("Nothing to delete at " + query + " in the graph.");
            }
            switch (user == null ? null : path.Length == 1 ? string.Empty : path.Length == 2 ? path[1] : null)
            {
                case "":
                    return new Result(Fields(user, fields));
                case "picture":
                    return new Result(Picture(user));
                case "friends" when user == Me:
                    bool allowed = AccessToken.CurrentAccessToken.Permissions.Contains("user_friends");
                    return Data(Friends.Where(f => allowed && Installed(f)).Select(f => Fields(f, fields)));
                case "permissions" when user == Me:
                    return Data(AccessToken.CurrentAccessToken.Permissions.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }));
                case "apprequests" when user == Me:
                    return Data(Items("apprequests"));
                default:
                    return Result.Fail("The graph has nothing at " + query + ".");
            }
        }

        private static Result Data(IEnumerable<object> items)
        {
            return new Result(new Dictionary<string, object> { { "data", items.ToList() } });
        }

        private static Dictionary<string, object> Fields(Dictionary<string, object> user, string fields)
        {
            var answer = new Dictionary<string, object>();
            foreach (string field in ("id," + (fields ?? "name")).Split(',').Select(f => f.Trim()))
            {
                if (field == "picture")
                {
                    answer[field] = Picture(user);
                }
                else if (user.TryGetValue(field, out object value))
                {
                    answer[field] = value;
                }
            }
            return answer;
        }

        private static Dictionary<string, object> Picture(Dictionary<string, object> user)
        {
            user.TryGetValue("picture", out object url);
            return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", url ?? string.Empty }, { "is_silhouette", url == null } } } };
        }

        // A received request's Graph id is "REQUEST_RECIPIENT"; either form names it.
        private static bool DeleteRequest(string id)
        {
            string suffix = "_" + Me["id"];
            Func<string, string> bare = s => s.EndsWith(suffix) ? s.Substring(0, s.Length - suffix.Length) : s;
            return Items("apprequests").RemoveAll(r => bare(((Dictionary<string, object>)r)["id"].ToString()) == bare(id)) > 0;
        }

        private static void Request(string message, IEnumerable<string> to, string actionType, string objectId, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            List<string> recipients = to?.ToList() ?? new List<string>();
            if (!IsLoggedIn || recipients.Count == 0)
            {
                callback?.Invoke(IsLoggedIn ? Result.Cancel() : Result.Fail("Not logged in."));
                return;
            }
            string id = (++s_lastRequest).ToString();
            SentRequests.Add(new Dictionary<string, object>
            {
                { "id", id }, { "from", Me["id"] }, { "to", recipients }, { "message", message }, { "action_type", actionType },
                { "object_id", objectId }, { "data", data }, { "title", title }
            });
            callback?.Invoke(new Result(new Dictionary<string, object> { { "request", id }, { "to", recipients } }) { To = recipients });
        }

        public static class Canvas
        {
            // Billing answers unpaid: the order ends cancelled (off Canvas, on a phone, the call is an error).
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                var order = new Dictionary<string, object> { { "product", product }, { "action", action }, { "quantity", quantity }, { "status", "canceled" } };
                callback?.Invoke(Constants.IsMobile ? Result.Fail("Pay for " + product + " is only available on Facebook Canvas.") : new Result(order, null, true));
            }
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                AccessToken old = AccessToken.CurrentAccessToken;
                if (old != null)
                {
                    AccessToken.CurrentAccessToken = new AccessToken(old.UserId, old.Permissions);
                }
                callback?.Invoke(old == null ? Result.Fail("No current access token to refresh.") : TokenResult());
            }

            /// <summary>
            /// Gives the same link as GetAppLink here, whereas in the Facebook SDK the deferred
            /// link is the one the app was installed through.
            /// </summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                callback?.Invoke(AppLink());
            }
        }
    }
}
