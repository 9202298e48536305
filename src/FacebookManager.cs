/*
 * Wraps the Facebook SDK. Awake initializes it, and Login asks for read permissions; on success
 * the /me profile is fetched, which stores Name and Id, starts the avatar download, requests the
 * friend list and only then raises OnLogin(true). Friends that carry the installed field fill the
 * ask-lives and send-lives windows, each downloading its avatar by coroutine. Lives are sent or
 * requested as app requests, and pending requests can be listed or deleted. A single Instance is
 * kept, and the game is paused while the SDK hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.EventSystems;
using LitJson;
using System;
using UnityEngine.Networking;

public class FacebookManager : MonoBehaviour
{
    public const string LIFE_ID = "";
    public const string SEND_LIFE_MESSAGE = "Here is life for you.";
    public const string REQUEST_LIFE_MESSAGE = "Can you send me some life please?";
    public static FacebookManager Instance;

    public string UserAccessToken;
    public event Action<bool> OnLogin;

    public List<Friend> Friends;

    [SerializeField]
    public List<Friend> TaggableFriends;

    public List<AppRequest> Apprequests;

    public string Name { get; private set; }
    public string Id { get; private set; }

    void Awake()
    {
        // The first instance becomes the singleton; any later one destroys its own game object.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        if (!FB.IsInitialized)
        {
            Debug.Log("fb not inited");
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            Debug.Log("fb inited");
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
        // Id stays empty until the profile arrives; FirebaseManager treats an empty Id as not
        // logged in and skips polling.
        Id = string.Empty;
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        // Setting timeScale to 0 freezes time-driven game code while the SDK overlay hides the
        // game.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void Login()
    {
        Debug.Log("fb login");
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    /// <summary>
    /// On failure or cancel, OnLogin(false) is raised at once; on success OnLogin(true) waits for
    /// the profile result in HandleMeResult.
    /// </summary>
    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            AccessToken aToken = AccessToken.CurrentAccessToken;
            Debug.Log(aToken.UserId);

            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }

            GetUserProfile();
        }
        else
        {
            if (OnLogin != null)
                OnLogin(false);
            Debug.Log("User cancelled login");
        }
    }

    // user data stuff

    void GetUserProfile()
    {
        FB.API("/me", HttpMethod.GET, HandleMeResult);
    }

    protected void HandleMeResult(IResult result)
    {
        // An empty raw result raises no OnLogin at all, so listeners then hear nothing from this
        // login.
        if (!string.IsNullOrEmpty(result.RawResult))
        {
            Name = result.ResultDictionary["name"].ToString();
            Id = result.ResultDictionary["id"].ToString();

            // The OnTextureLoad delegate is read when the coroutine starts, so handlers added
            // later are not called for this picture.
            StartCoroutine(GetUserPictureByID(Id, OnTextureLoad));

            GetFriends();

            if (OnLogin != null)
                OnLogin(true);
        }
    }

    public event Action<Texture2D> OnTextureLoad;

    IEnumerator GetUserPicture(string _url, Action<Texture2D> onTextureLoad)
    {
        WWW www = new WWW(_url);
        yield return www;
        if (onTextureLoad != null)
        {
            onTextureLoad(www.texture);
        }
    }

    public IEnumerator GetUserPictureByID(string id, Action<Texture2D> onTextureLoad)
    {
        // Builds the Graph picture URL for the given id at the large size.
        string url = "https://graph.facebook.com/" + id + "/picture?type=large";

        WWW www = new WWW(url);
        yield return www;
        if (onTextureLoad != null)
        {
            onTextureLoad(www.texture);
        }
    }

   public IEnumerator GetPicture(string urlstring, Action<Texture2D> onTextureLoad)
    {
        WWW www = new WWW(urlstring);
        // LoadImageIntoTexture replaces this placeholder's contents and size with the downloaded
        // image.
        Texture2D texture = new Texture2D(128, 128, TextureFormat.DXT1, false);
        yield return www;
        www.LoadImageIntoTexture(texture);
        if (onTextureLoad != null)
        {
            onTextureLoad(texture);
        }
    }

    private void GetFriends()
    {
        // The list is replaced before the request, so earlier friends are dropped and
        // HandleFriendsResult appends into the new one.
        Friends = new List<Friend>();

        FB.API("/me/friends?fields=installed,name", HttpMethod.GET, HandleFriendsResult);
    }

    protected void HandleFriendsResult(IResult result)
    {
        if (string.IsNullOrEmpty(result.RawResult))
        {
            return;
        }

        var response = result.ResultDictionary;

        if (!response.ContainsKey("data"))
        {
            return;
        }

        // The cast expects the SDK to have parsed "data" as a list of dictionaries; any other
        // shape throws here.
        var dataList = (List<object>)response["data"];

        if (dataList.Count > 0)
        {
            foreach (object item in dataList)
            {
                var entry = (Dictionary<string, object>)item;

                // Only entries carrying the installed field become friends; their picture URL
                // stays empty because avatars come from the id-based endpoint.
                if (entry.ContainsKey("installed"))
                {
                    var friend = new Friend((string)entry["id"], (string)entry["name"], string.Empty, true);
                    Friends.Add(friend);
                    StartCoroutine(GetUserPictureByID(friend.Id, friend.SetAvatar));
                }
            }
        }

        // Both windows get the same list, even when it is empty. An empty response or a missing
        // "data" key returns earlier and leaves the windows as they were.
        AskForLivesWindow.instance.SetCards(Friends);
        SendLivesWindow.instance.SetCards(Friends);
    }

    private void GetTaggableFriends()
    {
        TaggableFriends = new List<Friend>();

        FB.API("/me/taggable_friends", HttpMethod.GET, HandleTaggableFriendsResult);
    }

    /// <summary>
    /// Each entry must hold picture.data.url, or the casts and lookups throw. A friend that
    /// List.Contains already finds is not added again, but its avatar download still starts.
    /// </summary>
    protected void HandleTaggableFriendsResult(IResult result)
    {
        Debug.LogError(result.RawResult);

        if (string.IsNullOrEmpty(result.RawResult))
        {
            return;
        }

        var response = result.ResultDictionary;

        if (!response.ContainsKey("data"))
        {
            return;
        }

        var dataList = (List<object>)response["data"];

        if (dataList.Count > 0)
        {
            foreach (object item in dataList)
            {
                var entry = (Dictionary<string, object>)item;

                Friend friend;

                var pictureReference = (Dictionary<string, object>)entry["picture"];
                var urlReference = (Dictionary<string, object>)pictureReference["data"];

                friend = new Friend((string)entry["id"], (string)entry["name"], (string)urlReference["url"], true);
                if (!TaggableFriends.Contains(friend))
                    TaggableFriends.Add(friend);

                StartCoroutine(GetUserPicture(friend.PicUrl, friend.SetAvatar));
            }
        }

        AskForLivesWindow.instance.SetCards(TaggableFriends);
        SendLivesWindow.instance.SetCards(TaggableFriends);
    }

    private void GetApprequests()
    {
        Apprequests = new List<AppRequest>();

        // The current access token goes into the query string, so this call requires a logged-in
        // user.
        FB.API(string.Format("/me/apprequests?access_token={0}", AccessToken.CurrentAccessToken.TokenString), HttpMethod.GET, HandleApprequestsResult);
    }

    protected void HandleApprequestsResult(IResult result)
    {
        if (string.IsNullOrEmpty(result.RawResult))
        {
            return;
        }

        var response = result.ResultDictionary;

        if (!response.ContainsKey("data"))
        {
            return;
        }

        var dataList = (List<object>)response["data"];

        if (dataList.Count > 0)
        {
            foreach (object item in dataList)
            {
                var entry = (Dictionary<string, object>)item;

                AppRequest apprequest;

                var fromReference = (Dictionary<string, object>)entry["from"];

                // The sender name joins first and last name with a space; the first cast reads the
                // request id, the last the sender's id.
                apprequest = new AppRequest((string)entry["id"], (string)entry["message"], (string)entry["action_type"], fromReference["first_name"] + " " + fromReference["last_name"], (string)fromReference["id"]);
                Apprequests.Add(apprequest);
            }
        }
    }

    public void RemoveAppRequest(string id)
    {
        // Fires a DELETE on the request id with no callback, so a failure goes unnoticed.
        FB.API("/" + id, HttpMethod.DELETE);
    }

    public void SendLife(string friendID)
    {
        var to = new List<string>();
        to.Add(friendID);

#pragma warning disable 0618
        FB.AppRequest(message: SEND_LIFE_MESSAGE, actionType: OGActionType.SEND, objectId: string.Empty, to: to, data: string.Empty, title: "Send life", callback: SendLifeCallBack);
#pragma warning restore 0618
    }

    public void RequestLife(string friendID)
    {
        var to = new List<string>();
        to.Add(friendID);
#pragma warning disable 0618
        FB.AppRequest(message: REQUEST_LIFE_MESSAGE, actionType: OGActionType.ASKFOR, objectId: string.Empty, to: to, data: string.Empty, title: "Ask for life", callback: RequestLifeCallBack);
#pragma warning restore 0618
    }

    private IEnumerator RequstLifeIE(string friendID)
    {
        var postData = new Dictionary<string, string>
        {
           { "action_type", "ASKFOR" },
           { "message", REQUEST_LIFE_MESSAGE },
        };

        // Posts action_type and message as form fields to the friend's apprequests path; only
        // network errors are told apart.
        var request = UnityWebRequest.Post(string.Format("graph.facebook.com/{0}/apprequests", friendID), postData);

        yield return request.Send();

        if (request.isNetworkError)
        {
            Debug.Log(request.error);
        }
        else
        {
            Debug.LogError("Completed");
        }
    }

    private void RequestLifeCallBack(IAppRequestResult result)
    {
        Debug.LogError(result.RawResult);
    }

    private void SendLifeCallBack(IAppRequestResult result)
    {
        Debug.LogError(result.RawResult);
    }
}
