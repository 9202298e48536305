/*
 * Talks to a database over REST, using ".json" paths under a base URL. On Awake it downloads all
 * levels into Levels. It also sends, polls and deletes life messages, stored under
 * Messages/<facebook id>/<message id>. Polling starts when FacebookManager raises OnLogin and
 * repeats from Update once 60 seconds have passed. Each poll adds unseen keys to Messages and
 * raises OnNewMessages. FacebookManager.Instance must exist by Start, and its Id must be set for
 * any message call to use the right user.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System;
using UnityEngine.Purchasing.MiniJSON;

public class FirebaseManager : MonoBehaviour
{
    public static FirebaseManager Instance;

    public event Action OnNewMessages;

    public Dictionary<string, FirebaseMessage> Messages = new Dictionary<string, FirebaseMessage>();
    public static string SEND_LIFE_MESSAGE = "Here is life for you.";
    public static string ASK_LIFE_MESSAGE = "Can you send me some life please?";
    /// <summary>
    /// The base URL comes from an environment variable with a fallback, and must end with a slash
    /// because paths are appended directly.
    /// </summary>
    string dbURL = Environment.GetEnvironmentVariable("GAME_DATABASE_URL") ?? "https://game-database.example/";
    public LevelData[] Levels;

    void Awake()
    {
        Instance = this;
        GetLevels(null);
    }

    void Start()
    {
        FacebookManager.Instance.OnLogin += OnFacebookLogin;
    }

    void OnDestroy()
    {
        FacebookManager.Instance.OnLogin -= OnFacebookLogin;
    }

    float _messagesUpdateTimer;

    void Update()
    {
        _messagesUpdateTimer += Time.deltaTime;
        // UpdateMessages resets the timer only when a Facebook Id is set; before login this check
        // repeats every frame once past 60.
        if (_messagesUpdateTimer > 60)
            UpdateMessages();
    }

    void OnFacebookLogin(bool login)
    {
        UpdateMessages();
    }

    //levels
    public void GetLevels(Action onComplete)
    {
        StartCoroutine(GetLevelsIE(onComplete));
    }

    private IEnumerator GetLevelsIE(Action onComplete)
    {
        // The path resolves to "Levels/.json?print=pretty".
        UnityWebRequest www = UnityWebRequest.Get(dbURL + "Levels/" + ".json?print=pretty");
        yield return www.Send();

        if (www.isNetworkError)
        {
            //dont handle
            Debug.Log(www.error);
        }
        else
        {
            /// we need Levels name header so need to add it and close it
            string levelsJson = www.downloadHandler.text;
            // JsonUtility cannot read a top-level array, so the response is wrapped as an object.
            // For example, [{...},{...}] becomes {"Levels":[{...},{...}]}, which fills
            // LevelsData.Levels.
            levelsJson = levelsJson.Insert(0, "{\"Levels\":");
            levelsJson = levelsJson.Insert(levelsJson.Length, "}");

            Levels = JsonUtility.FromJson<LevelsData>(levelsJson).Levels;

            if (onComplete != null)
                onComplete();
        }
    }

    LevelData GetLevel(int index)
    {
        // No bounds check: an index outside Levels throws, and so does any call before the
        // download has filled it.
        return Levels[index];
    }

    void PrintLevels()
    {
        // Loads Resources Levels/Level_0 through Level_29 into a fixed 30-slot array, leaving
        // missing ones null, and logs the combined JSON.
        LevelsData data = new LevelsData();
        data.Levels = new LevelData[30];
        for (int i = 0; i < 30; i++)
        {
            TextAsset levelAsset = Resources.Load<TextAsset>("Levels/Level_" + i);

            if (levelAsset == null)
                continue;

            Debug.LogError(i);

            data.Levels[i] = JsonUtility.FromJson<LevelData>(levelAsset.text);
        }

        Debug.LogError(JsonUtility.ToJson(data));
    }

    //messages

    public void AskForLifeMessage(string facebookID)
    {
        StartCoroutine(SendMessageIE(facebookID, ASK_LIFE_MESSAGE, FacebookManager.Instance.Id, FacebookManager.Instance.Name));
    }

    public void SendLifeMessage(string facebookID)
    {
        StartCoroutine(SendMessageIE(facebookID, SEND_LIFE_MESSAGE, FacebookManager.Instance.Id, FacebookManager.Instance.Name));
    }

    IEnumerator SendMessageIE(string facebookID, string message, string fromID, string fromName)
    {
        var json = JsonUtility.ToJson(new FirebaseMessage(message, fromID, fromName));
        byte[] byteData = System.Text.Encoding.UTF8.GetBytes(json);

        // PUT to a freshly generated key under the recipient's node, so each message gets its own
        // entry rather than replacing an older one.
        UnityWebRequest request = UnityWebRequest.Put(dbURL + "Messages/" + facebookID + "/" + GenerateID() + ".json", json);

        yield return request.Send();

        if (request.isNetworkError)
        {
            Debug.LogError(request.error);
        }
    }

    IEnumerator GetMessagesIE(string facebookID)
    {
        UnityWebRequest request = UnityWebRequest.Get(dbURL + "Messages/" + facebookID + ".json");
        yield return request.Send();

        if (request.isNetworkError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string jsonResult = request.downloadHandler.text;
            var dict = (Dictionary<string, object>)Json.Deserialize(jsonResult);

            // The deserializer returns null for a "null" body, which is what an empty node yields,
            // so no messages means an early exit.
            if (dict == null)
                yield break;

            int newMessagesCounter = 0;
            foreach (var key in dict.Keys)
            {
                // Only unseen keys are added; existing entries are not refreshed, and entries
                // removed on the server stay in Messages.
                if (!Messages.ContainsKey(key)) // add to messages
                {
                    var data = (Dictionary<string, object>)dict[key];
                    Messages.Add(key, new FirebaseMessage(data["Message"].ToString(), (data["FromID"].ToString()), data["FromName"].ToString()));
                    newMessagesCounter++;
                }
            }

            if (newMessagesCounter > 0 && OnNewMessages != null)
                OnNewMessages();
        }

    }

    public void DeleteMessage(string messageID)
    {
        DeleteMessage(FacebookManager.Instance.Id, messageID);
    }

    public void DeleteMessage(string facebookID, string messageID)
    {
        // The local copy is removed before the DELETE, whether or not the server call succeeds.
        Messages.Remove(messageID);
        StartCoroutine(DeleteMessageIE(facebookID, messageID));
    }

    IEnumerator DeleteMessageIE(string facebookID, string messageID)
    {
        UnityWebRequest request = UnityWebRequest.Delete(dbURL + "Messages/" + facebookID + "/" + messageID + ".json");
        yield return request.Send();

        if (request.isNetworkError)
        {
            Debug.Log(request.error);
        }
    }

    void UpdateMessages()
    {
        if (string.IsNullOrEmpty(FacebookManager.Instance.Id))
            return;

        _messagesUpdateTimer = 0;

        StartCoroutine(GetMessagesIE(FacebookManager.Instance.Id));
    }

    //Generate Guid message ID

    public string GenerateID()
    {
        // Format "N" gives 32 hex digits with no hyphens, usable as a path segment.
        return System.Guid.NewGuid().ToString("N");
    }
}

[Serializable]
public class FirebaseMessage
{
    public string Message;
    public string FromID;
    public string FromName;

    public FirebaseMessage(string message, string fromID, string fromName)
    {
        Message = message;
        FromID = fromID;
        FromName = fromName;
    }

    public bool isAskForLifeMessage
    {
        get
        {
            // A message is classed as an ask only by exact text equality with ASK_LIFE_MESSAGE.
            return Message == FirebaseManager.ASK_LIFE_MESSAGE;
        }
    }
}
