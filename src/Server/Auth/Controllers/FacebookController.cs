/*
 * Wraps the Facebook Unity SDK for login, permission checks, friend lists, avatar downloads,
 * invites and app-request cleanup. Most calls send one Graph API request, park the caller's
 * callback in an instance field, and run it from a private response handler that clears the field
 * afterwards. Friend data and granted permissions live in static collections that are shared by
 * every call and updated in place: Permissions is rebuilt from "me/permissions", and Friends gains
 * entries from both friend lists and avatar downloads. When the friends permission is missing,
 * RequestFriendsData queues a retry and calls Login, and GetPermissionsCallback runs that retry
 * when it next handles a response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Server.Auth.Controllers
{
  internal class FacebookController : MonoBehaviour, SocialPlatformController
  {
    private const int NUM_TRY_CALLS_MAX = 5;
    private const string PLATFORM_ID_KEY = "platform_id";
    private const string TOKEN_KEY = "token";
    private const string USER_ID_KEY = "user_id";

    public static string TOKEN;
    private static int platform_id = 3;
    public static string USER_ID;

    private static bool IsAuthProcessed = false;

    public event Action<FBLoginResult> loginFinish;

    /// <summary>
    /// Each pending callback is kept in a single field, so a second request of the same kind
    /// replaces one that has not yet returned.
    /// </summary>
    private Action actionAfterLogin;
    private Action actionCreateOGObject;
    private string askedPremissions;
    private static FacebookController _instance;
    private Action<string> createActionCallback;
    private Action<string> createObjectCallback;
    private string currentOGObjectId;
    private int currentTryCall;
    private UnityAction<List<FBUserInfo>> getAllGameRequestsCallback;
    private Action<Dictionary<string, FBUserInfo>> getFriendsAvatarsCallback;
    private Action<Dictionary<string, FBUserInfo>> getFriendsCallback;
    private UnityAction getPermissCallback;
    private UnityAction<int> inviteFriendsCallback;
    /// <summary>
    /// Set by GetPermissionsCallback when none of the permissions asked for through Login were
    /// granted; RequestFriendsData reads it and then resets it, which stops it from asking to log
    /// in again.
    /// </summary>
    private bool isCancelPermissionClicked = false;
    private Action<FBLoginResult> loginCallback;
    private Action postToFeedCallback;
    /// <summary>
    /// Starts as the permissions requested at authentication and is later rebuilt by
    /// GetPermissionsCallback to hold only the permissions the user has granted.
    /// </summary>
    private static readonly List<string> Permissions = new List<string> { "public_profile", "user_friends" };
    private UnityAction<Dictionary<string, object>> requestPlayerInfoCallback;

    static FacebookController()
    {
      Friends = new Dictionary<string, FBUserInfo>();
      Init();
    }

    private FacebookController()
    {
    }

    public static bool IsInitialized
    {
      get { return FB.IsInitialized; }
    }

    public static FacebookController Instance
    {
      get { return _instance; }
    }

    public static bool IsLoggedIn { get; private set; }
    public static Dictionary<string, FBUserInfo> Friends { get; private set; }

    private void Awake()
    {
      // Instance stays null until a component of this type has run Awake.
      _instance = this;

      if (!FB.IsInitialized)
      {
        // Initialize the Facebook SDK
        FB.Init(InitCallback, OnHideUnity);
      }
      else
      {
        // Already initialized, signal an app activation App Event
        FB.ActivateApp();
      }
    }

    private void InitCallback()
    {
      if (FB.IsInitialized)
      {
        // Signal an app activation App Event
        FB.ActivateApp();
      }
    }

    private void OnHideUnity(bool isGameShown)
    {
      // A hidden game gets a time scale of 0, which pauses time-based updates until the game is
      // shown again.
      Time.timeScale = !isGameShown ? 0 : 1;
    }

    /// <summary>
    /// Because it is an iterator, its body runs only when something enumerates it, such as
    /// StartCoroutine. It polls once a second until the SDK is ready, starts Authenticate, and
    /// polls again until the login callback sets IsAuthProcessed.
    /// </summary>
    public static IEnumerator Init()
    {
      Debug.Log("FC INIT");
      FB.Init(FB.ActivateApp);
      while (!IsInitialized)
      {
        yield return new WaitForSeconds(1f);
      }

      Authenticate();

      while (!IsAuthProcessed)
      {
        yield return new WaitForSeconds(1f);
      }
    }

    public static void Authenticate(Action callback = null)
    {
      // TOKEN and USER_ID are stored only on success and the optional callback runs only then;
      // IsAuthProcessed is set either way, so Init's wait finishes even when login fails. The
      // IsLoggedIn property is left unchanged here.
      FB.LogInWithReadPermissions(Permissions, delegate(ILoginResult loginResult)
      {
        if (FB.IsLoggedIn)
        {
          AccessToken accessToken = AccessToken.CurrentAccessToken;
          String id = accessToken.UserId;

          TOKEN = accessToken.TokenString;
          USER_ID = accessToken.UserId;

          if (callback != null)
          {
            callback();
          }

          Debug.Log(USER_ID);
        }
        else
        {
          Debug.Log(loginResult.RawResult);
          Debug.Log(loginResult.Error);
        }

        IsAuthProcessed = true;
      });
    }

    private bool IsHavePermission(string permissionName)
    {
      // Linear search of the granted list, so the result reflects the last GetPermissionsCallback
      // that rebuilt it.
      foreach (string permission in Permissions)
      {
        if (permission == permissionName)
        {
          return true;
        }
      }

      return false;
    }

    public void Logout()
    {
      if (FB.IsLoggedIn)
      {
        IsLoggedIn = false;
        FB.LogOut();
      }
    }

    public static void GetFriends()
    {
      // Only the number of entries in "data" is used; a response without "data" records 0, and on
      // an error FriendsCount keeps its previous value.
      FB.API("/me/friends?fields=name,installed", HttpMethod.GET, delegate(IGraphResult result)
      {
        var friendsCount = 0;

        Debug.Log(result.Error);
        Debug.Log(result.RawResult);

        if (string.IsNullOrEmpty(result.Error))
        {
          Dictionary<string, object> responseObject =
            Json.Deserialize(result.RawResult) as Dictionary<string, object>;

          if (responseObject.ContainsKey("data"))
          {
            List<object> friendsArr = (List<object>) responseObject["data"];
            friendsCount = friendsArr.Count;
          }

          Game.Data.GameStatus.FriendsCount = friendsCount;
        }
      });
    }

    public void Login(string permissions = "user_friends", Action<FBLoginResult> callback = null)
    {
      loginCallback = callback;
      askedPremissions = permissions;
      // The single permission string is sent as a one-element array; askedPremissions is kept so
      // that GetPermissionsCallback can later check whether it was granted.
      FB.LogInWithReadPermissions(new string[] { permissions }, LoginCallback);
    }

    private void LoginCallback(ILoginResult result)
    {
      // An error counts as ERROR, no error without an SDK login counts as CANCEL, and anything
      // else is SUCCESS and sets IsLoggedIn. The event fires before the one-shot callback.
      FBLoginResult loginResult = FBLoginResult.SUCCESS;

      if (result.Error != null)
      {
        Debug.Log("[FBManager] Error Response:\n" + result.Error);
        loginResult = FBLoginResult.ERROR;
      }
      else if (!FB.IsLoggedIn)
      {
        loginResult = FBLoginResult.CANCEL;
      }
      else
      {
        Debug.Log("[FBManager] Login was successful!");
        IsLoggedIn = true;
      }

      if (loginFinish != null)
      {
        loginFinish(loginResult);
      }

      if (loginCallback != null)
      {
        loginCallback(loginResult);
        loginCallback = null;
      }
    }

    public void RequestFriendsData(Action<Dictionary<string, FBUserInfo>> callback)
    {
      if (FB.IsLoggedIn)
      {
        // Permissions are fetched first so the check below sees current grants. If the grant is
        // missing, the request is retried once after a Login prompt; if the user then declined,
        // the cached Friends are returned instead of prompting again.
        GetPermissions(delegate()
        {
          if (IsHavePermission("user_friends"))
          {
            getFriendsCallback = callback;
            FB.API("me/friends", HttpMethod.GET, RequestFriendsDataCallback);
          }
          else if (!isCancelPermissionClicked)
          {
            // The retry is not run by LoginCallback; it runs the next time GetPermissionsCallback
            // handles a response.
            actionAfterLogin = delegate() { RequestFriendsData(callback); };
            Login("user_friends", null);
          } else
          {
            isCancelPermissionClicked = false;
            if (callback != null)
            {
              callback(Friends);
            }
          }
        });
      }
      else
      {
        if (callback != null)
        {
          // Without an SDK login the caller gets null, not the cached Friends.
          callback(null);
        }
      }
    }

    private void RequestFriendsDataCallback(IResult response)
    {
      if (response.Error != null)
      {
        Debug.LogWarning("[FBManager] problem with getting friends: " + response.Error);
        if (getFriendsCallback != null)
        {
          getFriendsCallback(null);
          getFriendsCallback = null;
        }
      }
      else
      {
        Dictionary<string, object> json = Json.Deserialize(response.RawResult) as Dictionary<string, object>;

        // A Graph error inside a successful response gives the caller the cached Friends instead
        // of null.
        if (json.ContainsKey("error"))
        {
          if (getFriendsCallback != null)
          {
            getFriendsCallback(Friends);
            getFriendsCallback = null;
          }

          return;
        }

        foreach (object friendObject in (List<object>) json["data"])
        {
          Dictionary<string, object> friendInfo = friendObject as Dictionary<string, object>;

          // Each entry becomes a new user object that replaces any existing one, so an avatar
          // texture or score stored for that id is dropped.
          FBUserInfo user = new FBUserInfo(friendInfo["id"].ToString(), friendInfo["name"].ToString());

          if (!Friends.ContainsKey(user.Id))
          {
            Friends.Add(user.Id, user);
          }
          else
          {
            Friends[user.Id] = user;
          }
        }

        if (getFriendsCallback != null)
        {
          getFriendsCallback(Friends);
          getFriendsCallback = null;
        }
      }
    }

    public void RequestUserAvatarTextures(List<string> ids,
      Action<Dictionary<string, Texture2D>> callback)
    {
      if (ids == null || ids.Count == 0)
      {
        if (callback != null)
        {
          callback(null);
        }

        return;
      }

      Dictionary<string, Texture2D> texturesWithIds = new Dictionary<string, Texture2D>();
      // Countdown of outstanding downloads: with three ids the combined dictionary is delivered
      // only after the third response decrements the count to 0.
      int idsNeedTextures = ids.Count;

      // When the SDK is not logged in, nothing is requested and the callback is not called.
      if (FB.IsLoggedIn)
      {
        foreach (string id in ids)
        {
          RequestUserAvatarTexture(id, delegate(Dictionary<string, Texture2D> textureWithId)
          {
            foreach (KeyValuePair<string, Texture2D> pair in textureWithId)
            {
              texturesWithIds.Add(pair.Key, pair.Value);
            }

            idsNeedTextures--;

            if (idsNeedTextures == 0)
            {
              callback(texturesWithIds);
            }
          });
        }
      }
    }

    public void RequestUserAvatarTextures(List<string> ids, Action<Dictionary<string, FBUserInfo>> callback)
    {
      // Empty input or no SDK login returns the cached Friends at once. Otherwise the callback is
      // held until LoadTexture2DFromURL finds that every friend has a texture.
      if (ids == null || ids.Count == 0 || !FB.IsLoggedIn)
      {
        if (callback != null)
        {
          callback(Friends);
        }

        return;
      }

      getFriendsAvatarsCallback = callback;

      foreach (string id in ids)
      {
        RequestUserAvatarTexture(id);
      }
    }

    private void RequestUserAvatarTexture(string userId,
      UnityAction<Dictionary<string, Texture2D>> callback = null)
    {
      RequestUserAvatarURL(userId, callback);
    }

    private void RequestUserAvatarURL(string userId,
      UnityAction<Dictionary<string, Texture2D>> callback = null)
    {
      // redirect=false makes the Graph API return JSON with the picture URL under data.url instead
      // of the image, and that URL is then downloaded. A failed request ends here with no
      // callback.
      FB.API(userId + "/picture?redirect=false", HttpMethod.GET, delegate(IGraphResult response)
      {
        if (response.Error != null)
        {
          return;
        }

        Dictionary<string, object> json = Json.Deserialize(response.RawResult) as Dictionary<string, object>;
        Dictionary<string, object> data = (Dictionary<string, object>) (json["data"]);
        object avatarUrl = null;

        if (data.TryGetValue("url", out avatarUrl))
        {
          StartCoroutine(LoadTexture2DFromURL(userId, avatarUrl.ToString(), callback));
        }
      });
    }

    private IEnumerator LoadTexture2DFromURL(string userId, string url,
      UnityAction<Dictionary<string, Texture2D>> callback = null)
    {
      Debug.LogWarning("LoadTexture2DFromURL");
      WWW www = new WWW(url);
      // Yielding the WWW object suspends the coroutine until the download completes.
      yield return www;

      Texture2D texture = www.texture;

      if (www.texture != null)
      {
        if (Friends.ContainsKey(userId))
        {
          // The texture is stored on the existing friend; an unknown id gets a new entry holding
          // only its id and texture.
          Friends[userId].AvatarTexture = texture;
        }
        else
        {
          FBUserInfo friend = new FBUserInfo(userId, texture);
          Friends.Add(friend.Id, friend);
        }
      }

      if (callback != null)
      {
        // The per-id callback runs even when no texture was stored.
        callback(new Dictionary<string, Texture2D> { { userId, texture } });
      }

      // This check covers every cached friend, not only the ids requested, so the batch callback
      // waits until all entries have textures.
      if (IsAllFriendsHaveAvatars() && getFriendsAvatarsCallback != null)
      {
        getFriendsAvatarsCallback(Friends);
        getFriendsAvatarsCallback = null;
      }
    }

    private bool IsAllFriendsHaveAvatars()
    {
      // Returns true for an empty Friends dictionary.
      foreach (FBUserInfo user in Friends.Values)
      {
        if (user.AvatarTexture == null)
        {
          return false;
        }
      }

      return true;
    }

    public static void InviteFriends()
    {
      string message = LocalizationManager.Instance.GetText ("FB_INVITE_MESSAGE");

      List<object> filters = new List<object>();
      filters.Add("app_non_users");
      // Targets only people who do not use the app yet; the result is only logged and nothing is
      // reported back to the caller.
      FB.AppRequest(
        message:message, 
        to:null,
        filters:filters,
        excludeIds:null,
        maxRecipients:null,
        data:null,
        title:null,
        callback:delegate(IAppRequestResult result) {
          Debug.Log(result.RawResult);
        }
      );
    }

    public void DeprecatedInviteFriends(UnityAction<int> callback)
    {
      Debug.Log("INVITE START ");

      // Checks the IsLoggedIn property, which only LoginCallback sets, rather than the SDK's own
      // login state.
      if (IsLoggedIn)
      {
        Debug.Log("IS LOGGED");
        inviteFriendsCallback = callback;

        string message = LocalizationManager.Instance.GetText("FB_INVITE");
        List<object> filters = new List<object>();
        filters.Add("app_non_users");

        // Limits the dialog to 50 recipients, with a localized message and title.
        FB.AppRequest(
          message,
          null,
          filters,
          null,
          50,
          string.Empty,
          LocalizationManager.Instance.GetText("FB_INVITE_TITLE"),
          InviteFriendsCallback);
      }
      else
      {
        if (callback != null)
        {
          Debug.Log("IS NOT LOGGED");
          callback(0);
        }
      }
    }

    private void InviteFriendsCallback(IAppRequestResult response)
    {
      if (response.Error != null)
      {
        Debug.LogWarning("[FBManager] InviteFriendsCallback " + response.Error + response.RawResult);

        if (inviteFriendsCallback != null)
        {
          // Errors report 0 invites to the caller.
          inviteFriendsCallback(0);
        }
      }
      else
      {
        List<string> invitedPeopleIds = new List<string>();

        // Recipient ids come from the SDK's To list and also from a "to" entry in the raw JSON
        // when it is an Array.
        if (response.To != null)
        {
          invitedPeopleIds.AddRange(response.To);
        }

        Dictionary<string, object> json = Json.Deserialize(response.RawResult) as Dictionary<string, object>;
        object to;
        json.TryGetValue("to", out to);
        Array objectArr = to as Array;

        if (objectArr != null)
        {
          for (int i = 0; i < objectArr.Length; i++)
          {
            invitedPeopleIds.Add(objectArr.GetValue(i) as string);
          }
        }

        int numInvitesUnique = NumPeopleNotInvitedBefore(invitedPeopleIds);

        if (inviteFriendsCallback != null)
        {
          inviteFriendsCallback(numInvitesUnique);
        }
      }
    }

    private int NumPeopleNotInvitedBefore(List<string> invitedPeopleIds)
    {
      int result = 0;

      // Counts every entry in the list, duplicates included, with no filtering.
      foreach (string id in invitedPeopleIds)
      {
        ++result;
      }

      return result;
    }

    private int GetToCount(string response)
    {
      Dictionary<string, object> json = Json.Deserialize(response) as Dictionary<string, object>;
      object to;
      json.TryGetValue("to", out to);
      List<object> objectArr = to as List<object>;

      if (objectArr != null)
      {
        return objectArr.Count;
      }
      else
      {
        // -1 means the response had no "to" entry or it was not a list.
        return -1;
      }
    }

    public void RequestPlayerInfo(UnityAction<Dictionary<string, object>> callback)
    {
      requestPlayerInfoCallback = callback;
      FB.API("/me", HttpMethod.GET, RequestPlayerInfoCallback);
    }

    private void RequestPlayerInfoCallback(IResult response)
    {
      if (response.Error != null)
      {
        // On error the stored callback is neither called nor cleared.
        Debug.Log("[FBManager] RequestPlayerInfoCallback " + response.Error + response.RawResult);
      }
      else
      {
        if (requestPlayerInfoCallback != null)
        {
          Dictionary<string, object> info = Json.Deserialize(response.RawResult) as Dictionary<string, object>;
          requestPlayerInfoCallback(info);
          requestPlayerInfoCallback = null;
        }
      }
    }

    private void GetPermissionsCallback(IResult response)
    {
      // An empty or error response runs the pending actions and leaves Permissions as it was.
      if (string.IsNullOrEmpty(response.RawResult))
      {
        if (actionAfterLogin != null)
        {
          actionAfterLogin();
          actionAfterLogin = null;
        }

        if (getPermissCallback != null)
        {
          getPermissCallback();
          getPermissCallback = null;
        }

        return;
      }

      Dictionary<string, object> responseObject = Json.Deserialize(response.RawResult) as Dictionary<string, object>;

      if (responseObject.ContainsKey("error"))
      {
        if (actionAfterLogin != null)
        {
          actionAfterLogin();
          actionAfterLogin = null;
        }

        if (getPermissCallback != null)
        {
          getPermissCallback();
          getPermissCallback = null;
        }

        return;
      }

      List<object> permissNames = (List<object>) responseObject["data"];
      // The shared list is cleared and refilled with granted permissions only; declined or expired
      // ones are dropped.
      Permissions.Clear();

      foreach (object permissNameObj in permissNames)
      {
        Dictionary<string, object> permissionEntry = (Dictionary<string, object>) permissNameObj;
        string key = permissionEntry["permission"].ToString();
        string value = permissionEntry["status"].ToString();

        if (value == "granted")
        {
          Permissions.Add(key);
        }
      }

      if (askedPremissions != null)
      {
        bool isFoundMatch = false;
        // Comma-separated names are matched one by one: asking "user_friends" while only
        // "public_profile" is granted finds no match and sets isCancelPermissionClicked.
        string[] neededPermissions = askedPremissions.Split(',');

        for (int i = 0; i < Permissions.Count; i++)
        {
          for (int j = 0; j < neededPermissions.Length; j++)
          {
            if (Permissions[i] == neededPermissions[j])
            {
              isFoundMatch = true;
            }
          }
        }

        if (!isFoundMatch)
        {
          isCancelPermissionClicked = true;
        }

        askedPremissions = null;
      }

      // The queued retry runs before the permission callback, so a RequestFriendsData retry sees
      // the newly rebuilt Permissions.
      if (actionAfterLogin != null)
      {
        actionAfterLogin();
        actionAfterLogin = null;
      }

      if (getPermissCallback != null)
      {
        getPermissCallback();
        getPermissCallback = null;
      }
    }

    private List<FBUserInfo> DeleteExtraRequestsFromOneUser(List<FBUserInfo> usersWithRequests)
    {
      // Keeps the first user object for each id and deletes the server-side request of each later
      // one: [A(r1), B(r2), A(r3)] returns [A, B] and deletes r3.
      List<FBUserInfo> unicqueRequestsUsers = new List<FBUserInfo>();

      using (List<FBUserInfo>.Enumerator it = usersWithRequests.GetEnumerator())
      {
        while (it.MoveNext())
        {
          FBUserInfo userWithRequest = it.Current;

          if (unicqueRequestsUsers.Exists(x =>
          {
            if (x.Id == userWithRequest.Id)
            {
              return true;
            }

            return false;
          }))
          {
            DeleteRequest(userWithRequest.Request.Id);
          }
          else
          {
            unicqueRequestsUsers.Add(userWithRequest);
          }
        }
      }

      return unicqueRequestsUsers;
    }

    private void DeleteRequestCallback(IResult response)
    {
      if (response.Error != null)
      {
        Debug.LogWarning("[FBManager] DeleteRequestCallback ERROR " + response.Error + response.RawResult);
      }
      else
      {
        Debug.Log("[FBManager] DeleteRequestCallback request deleted " + response.RawResult);
      }
    }

    public void GetPermissions(UnityAction callback = null)
    {
      // Without an SDK login nothing is requested and the callback is never called.
      if (FB.IsLoggedIn)
      {
        getPermissCallback = callback;
        FB.API("me/permissions", HttpMethod.GET, GetPermissionsCallback);
      }
    }

    public void DeleteRequest(string requestId)
    {
      // The request is addressed by joining the request id and the current user's id with an
      // underscore. The outcome is only logged by DeleteRequestCallback.
      FB.API(requestId + "_" + AccessToken.CurrentAccessToken.UserId, HttpMethod.DELETE, DeleteRequestCallback);
    }
  }
}
