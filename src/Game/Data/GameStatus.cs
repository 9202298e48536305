/*
 * Keeps the player's progress in static state (moves, boosts, gold, orders, cities, subscription
 * expiry) and moves it to and from an HTTP backend. A hidden GameObject hosts the one component
 * instance, so static code can start coroutines. The static constructor calls Init, which pings
 * the server and runs AsyncInit: wait for the server, fetch a token by device id, load the
 * XOR-encoded XML save, then mark the state ready. Saves build a snapshot with GetGame, serialize
 * it to XML, XOR it and post it with the token as the AUTHORIZATION header. Setters for moves,
 * boosts, gold and friends fire UnityEvents so listeners can follow changes.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using JetBrains.Annotations;
using MVC;
using Server.Auth.Controllers;
using thelab.mvc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

namespace Game.Data{

public class GameStatus : MonoBehaviour
{
    /// <summary>
    /// Created in a static initializer, so Instance() and the coroutine-based statics work without
    /// any scene object; Awake then keeps this object alive across scene loads.
    /// </summary>
    private static GameObject _gameObject = new GameObject();
    private static GameStatus _instance = _gameObject.AddComponent<GameStatus>();
    private static GameObject _fb_object = new GameObject();
    private static FacebookController _fb_instance = _gameObject.AddComponent<FacebookController>();

    /// <summary>
    /// Init state: 0 means not started, 1 means Init has run and AsyncInit is in progress, 2 means
    /// loading has finished. IsReady and the save on pause or quit test for 2.
    /// </summary>
    private static int _initied = 0;

    /// <summary>
    /// Route constants are appended directly to this value, so it must end with a slash.
    /// </summary>
    private static String host = Environment.GetEnvironmentVariable("GAME_BACKEND_URL") ?? "http://game-backend.example/";

    /// <summary>
    /// Default key for XOR, which both encodes and decodes. Changing it makes data already stored
    /// on the server unreadable to ServerLoad.
    /// </summary>
    public const String Key = "XOR_KEY_PLACEHOLDER";

    /// <summary>
    /// JSON shape returned by the token route. JsonUtility fills the fields whose names match, and
    /// only token is read afterwards.
    /// </summary>
    private struct TokenResponse {
        public String token;
        public String expires;
        public int user_id;
    }
    
    private static class Routes {
        public const String SAVE = "auth/save";
        public const String PING = "ping";
        public const String LOAD = "auth/load";
        public const String TOKEN = "auth/token";
        public const String CONNECT = "auth/connect";
    } 

    /// <summary>
    /// ORDERS SAVE
    /// </summary>
    public static OrderData[][] Orders = new OrderData[3][];

    [SerializeField]
    public static SerializedCity[] Cities = new SerializedCity[SerialisedData.MAX_CITIES];

    /// <summary>
    /// DateTime.MaxValue means no move restore is pending. SetRestoreTime and RestoreMoves both
    /// rely on this sentinel.
    /// </summary>
    private static DateTime RestoreDate = DateTime.MaxValue;
    /// <summary>
    /// Taken from the loaded save, which GetGame stamps with the time of saving. Fill uses it to
    /// tell how long the player was away.
    /// </summary>
    private static DateTime PauseDateTime = DateTime.MaxValue;
    public static DateTime SubscriptionTill;

    /// <summary>
    /// One value serves both the in-game restore timer and the offline refill check in Fill.
    /// </summary>
    private static float MinutesToRestore = 15f;
    public static int BaseMoves = 30;
    public static int MaxFriendsBonus = 5;
    public static int BonusMoves = 5;

    private static int _currentMoves = Moves;
    public static UnityEvent CurrentMovesChanged = new UnityEvent();
    public static UnityEvent OutOfMoves = new UnityEvent();
    public static UnityEvent MovesRestored = new UnityEvent();

    private static int _boosts = 1;
    public static UnityEvent BoostsChanged = new UnityEvent();

    /// <summary>
    /// Local file target, used only by SaveFs.
    /// </summary>
    private static String _path = Path.Combine(Application.persistentDataPath, "data.xml");

    public static UnityEvent GoldChanged = new UnityEvent();
    private static int _goldPoints;

    public static int BoughtInApp = 0;

    public const String MusicKey = "MusicEnabled";
    public const String SoundKey = "SoundEnabled";

    static GameStatus()
    {
        Init();
    }

    public static GameStatus Instance()
    {
        return _instance;
    }

    public static int Inited
    {
        get { return _initied; }
    }

    /// <summary>
    /// Creates a two-slot row on first use. num must be 0 to 2 because Orders has three rows, and
    /// pos must be 0 or 1. Passing no order clears the slot.
    /// </summary>
    public static void SetOrder(int num, int pos, OrderData order = null)
    {
        if (Orders[num] == null)
        {
            Orders[num] = new OrderData[2];
        }
        Orders[num][pos] = order;
    }

    
    /// <summary>
    ///  BOOST RESTORE
    /// </summary>
    private static DateTime _lastBoostRestoreDate = DateTime.MinValue;
    /// <summary>
    /// One day, in minutes.
    /// </summary>
    private static float _minutesToRestoreBoost = 24f*60f;
    private static int _boostsToRestore = 1;
    
    /// <summary>
    /// Sets boosts to _boostsToRestore rather than adding to them, either on the first check or
    /// once a day has passed since the last refill. Example: last refill at 10:00 yesterday, now
    /// 10:01 today, so Boosts becomes 1 and the date becomes now. This writes the field directly,
    /// so BoostsChanged does not fire.
    /// </summary>
    public static void CheckBoostRestoration()
    {
        if (_lastBoostRestoreDate == DateTime.MinValue || DateTime.Now > _lastBoostRestoreDate.AddMinutes(_minutesToRestoreBoost))
        {
            _boosts = _boostsToRestore;
            _lastBoostRestoreDate = DateTime.Now;
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs, so it survives restarts. It reads as an empty string when unset,
    /// which is how Post decides to skip the header.
    /// </summary>
    public static String Token
    {
        get { return PlayerPrefs.GetString("Token"); }
        set { PlayerPrefs.SetString("Token", value); }
    }

    public static int Moves
    {
        get { return 10; }
    }

    public static bool Ready
    {
        get { return IsReady(); }
    }

    public static int GetMoves()
    {
        return CurrentMoves;
    }

    protected TimeSpan _GetTimeLeft()
    {
        return RestoreDate - DateTime.Now;
    }

    /// <summary>
    /// Negative once RestoreDate has passed, and very large while no restore is pending.
    /// </summary>
    public static TimeSpan GetTimeLeft()
    {
        return _instance._GetTimeLeft();
    }

    public static int CityIndex { get; set; }

    /// <summary>
    /// Polls once a second until RestoreDate passes. It stops early if moves became positive in the
    /// meantime, for example after a boost. At the end it restores moves only if the player is
    /// still out of them.
    /// </summary>
    private static IEnumerator CheckTime(bool stopIfGTNull = false)
    {
        while (!IsTimeForRestore())
        {
            if (_currentMoves > 0)
            {
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
        if (CurrentMoves <= 0)
        {
            RestoreMoves();
        }
    }

    /// <summary>
    /// Refills moves, which fires CurrentMovesChanged, and clears any pending timer through the
    /// MaxValue sentinel.
    /// </summary>
    public static void RestoreMoves()
    {
        CurrentMoves = Moves;
        RestoreDate = DateTime.MaxValue;
    }

    /// <summary>
    /// Must run on the component instance, because coroutines need a MonoBehaviour.
    /// </summary>
    protected void StartTimer()
    {
        StartCoroutine(CheckTime());
    }

    /// <summary>
    /// Decrements Boosts, which fires BoostsChanged, then refills moves, which fires
    /// CurrentMovesChanged.
    /// </summary>
    protected void _MakeBoost()
    {
        Boosts--;
        CurrentMoves = Moves;
    }

    public static void MakeBoost()
    {
        _instance._MakeBoost();
    }

    public static bool IsSubscriptionActive()
    {
        return false;
    }

    /// <summary>
    /// Spends nothing while a subscription is active. The guard keeps moves from going below zero.
    /// </summary>
    public static void DecMoves(bool endGame)
    {
        if (IsSubscriptionActive())
        {
            return;
        }
        if (CurrentMoves > 0)
        {
            CurrentMoves--;
        }
    }

    public static int CurrentMoves
    {
        get { return _currentMoves; }
        // Negative values become 0, for example -3 becomes 0. The event fires on every set, even
        // when the value is unchanged.
        set
        {
            if (value < 0)
            {
                _currentMoves = 0;
            }
            else
            {
                _currentMoves = value;
            }
            CurrentMovesChanged.Invoke();
        }
    }

    public static int Boosts
    {
        get { return _boosts; }
        set
        {
            _boosts = value;
            BoostsChanged.Invoke();
        }
    }

    /// <summary>
    /// Arms the timer 15 minutes ahead only when none is pending or the old one has expired, so a
    /// running timer is never pushed back. Example: armed at 10:00 for 10:15, called again at
    /// 10:05, and it stays at 10:15.
    /// </summary>
    public static void SetRestoreTime()
    {
        DateTime restoreAt = DateTime.Now.AddMinutes(MinutesToRestore);
        if (RestoreDate < DateTime.Now || RestoreDate == DateTime.MaxValue)
        {
            RestoreDate = restoreAt;
        }
    }

    public static bool IsTimeForRestore()
    {
        return RestoreDate < DateTime.Now;
    }

    public static bool IsEnoughGold(int gold)
    {
        return GoldPoints >= gold;
    }

    /// <summary>
    /// Blocks the calling thread until the response arrives. The header is added only for a
    /// non-empty token. Failures surface as exceptions from UploadValues, which are not caught
    /// here.
    /// </summary>
    public static byte[] Post(String uri, NameValueCollection pairs)
    {
        byte[] response = null;
        using (WebClient client = new WebClient())
        {
            if (Token != String.Empty)
            {
                client.Headers.Add("AUTHORIZATION", Token);
            }
            response = client.UploadValues(uri, pairs);
        }
        return response;
    }

    /// <summary>
    /// Blocking counterpart of ServerSave for pause and quit. It serializes the current snapshot,
    /// XORs it and posts it as the form field data before returning.
    /// </summary>
    private void SyncSave()
    {
        var extraTypes = new Type[] {typeof(SerializedCity), typeof(SerializedBuilding)};
        XmlSerializer serializer = new XmlSerializer(typeof(SerialisedData), extraTypes);
        var sw = new StringWriter();
        serializer.Serialize(sw, GetGame());
        String url = host + Routes.SAVE;
        Post(url, new NameValueCollection() {
            { "data", XOR(sw.ToString()) }
        });
    }

    /// <summary>
    /// Arms the restore timer first, so the saved RestoreDate includes it. The save is skipped
    /// until loading has finished, so default state never replaces server data.
    /// </summary>
    private void OnBeforeExit()
    {
        SetRestoreTime();
        if (IsReady())
        {
            SyncSave();
        }
    }

    /// <summary>
    /// Unity calls this both when pausing and when resuming, and pauseStatus is ignored, so both
    /// cases save.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        OnBeforeExit();
    }

    private void OnApplicationQuit()
    {
        OnBeforeExit();
    }

    public static SerializedCity[] GetCities()
    {
        return Cities;
    }

    public static int GoldPoints
    {
        get { return _goldPoints; }
        set
        {
            _goldPoints = value;
            GoldChanged.Invoke();
        }
    }

    /// <summary>
    /// Replaces one city with a locked city whose MAX_BUILDINGS buildings are all at level 0.
    /// </summary>
    public static void FailSaveFillCity(int index)
    {
        Cities[index] = new SerializedCity();
        Cities[index].Buildings = new SerializedBuilding[SerialisedData.MAX_BUILDINGS];
        Cities[index].Locked = true;
        for (int j = 0; j < SerialisedData.MAX_BUILDINGS; j++)
        {
            Cities[index].Buildings[j] = new SerializedBuilding();
            Cities[index].Buildings[j].Level = 0;
        }
    }

    /// <summary>
    /// Fallback when a save cannot be parsed: every city is rebuilt locked, the first is unlocked,
    /// and moves are refilled.
    /// </summary>
    public static void FailSaveFill()
    {
        Debug.Log("FAIL SAVE FILL");
        Cities = new SerializedCity[SerialisedData.MAX_CITIES];
        for (int i = 0; i < Cities.Length; i++)
        {
            FailSaveFillCity(i);
        }
        Cities[0].Locked = false;
        CurrentMoves = Moves;
    }

    public static bool IsMusicEnabled()
    {
        // A missing key counts as enabled; only a stored 0 turns music off.
        return !(PlayerPrefs.HasKey(MusicKey) && PlayerPrefs.GetInt(MusicKey) == 0);
    }

    public static void SetMusicEnabled(bool value)
    {
        PlayerPrefs.SetInt(MusicKey, value ? 1 : 0);
        InitMusic();
    }

    public static bool IsSoundEnabled()
    {
        return !(PlayerPrefs.HasKey(SoundKey) && PlayerPrefs.GetInt(SoundKey) == 0);
    }

    public static void SetSoundEnabled(bool value)
    {
        PlayerPrefs.SetInt(SoundKey, value ? 1 : 0);
        InitSound();
    }

    public static void InitSound()
    {
        // AudioListener.pause silences all audio at once.
        AudioListener.pause = !IsSoundEnabled();
    }

    /// <summary>
    /// Finds the music source by tag and does nothing when the current scene has no tagged object.
    /// </summary>
    public static void InitMusic()
    {
        GameObject music = GameObject.FindGameObjectWithTag("BackgroundMusic");
        if (music == null)
        {
            return;
        }
        AudioSource source = music.GetComponent<AudioSource>();
        if (source != null)
        {
            source.mute = !IsMusicEnabled();
        }
    }

    /// <summary>
    /// Holds one row of orders, so the jagged Orders array can be stored as an array of objects.
    /// </summary>
    [Serializable]
    public class SerializableOrders
    {
        [SerializeField]
        public OrderData[] parts;
    }
   
    /// <summary>
    /// CITIES SAVE
    /// </summary>
    [Serializable]
    public class SerialisedData
    {
        /// <summary>
        /// These limits size both the saved arrays and GameStatus.Cities.
        /// </summary>
        public const int MAX_CITIES = 10;
        public const int MAX_BUILDINGS = 10;

        public DateTime PauseDateTime;
        public DateTime LastBoostRestoreDate;
        public DateTime SubscriptionTill;
        public DateTime RestoreDate;
        
        public int CurrentMoves;
        public int BoughtInApp;
        public int Boosts;
        public int GoldPoints;

        public SerializedCity[] Cities;

        [SerializeField]
        public SerializableOrders[] SerializedOrders;
        
        /// <summary>
        /// The getter rebuilds a three-row jagged array, leaving rows past SerializedOrders.Length
        /// null. The setter wraps each row. Both assume at most three rows and a non-null source
        /// array.
        /// </summary>
        public OrderData[][] Orders
        {
            get
            {
                OrderData[][] res = new OrderData[3][];
                for (int i = 0; i < SerializedOrders.Length; i++)
                {
                   res[i] = SerializedOrders[i].parts;
                }
                return res;
            }
            set
            {
                SerializedOrders = new SerializableOrders[3];
                for (int i = 0; i < value.Length; i++)
                {
                    SerializedOrders[i] = new SerializableOrders();
                    SerializedOrders[i].parts = value[i];
                }
            }
        }

        /// <summary>
        /// Snapshots the live static state and builds default cities. XmlSerializer also calls this
        /// when loading, and then overwrites these values with the stored ones.
        /// </summary>
        public SerialisedData()
        {
            GoldPoints = GameStatus.GoldPoints;
            Boosts = GameStatus.Boosts;
            CurrentMoves = GameStatus.CurrentMoves;
            RestoreDate = GameStatus.RestoreDate;
            PauseDateTime = GameStatus.PauseDateTime;
            LastBoostRestoreDate = _lastBoostRestoreDate;
            Orders = GameStatus.Orders;

            FillCities();
        }

        /// <summary>
        /// Default layout: all cities locked except the first, each with empty buildings.
        /// </summary>
        public void FillCities()
        {
            Cities = new SerializedCity[MAX_CITIES];
            for (int i = 0; i < Cities.Length; i++)
            {
                Cities[i] = new SerializedCity();
                Cities[i].Buildings = new SerializedBuilding[MAX_BUILDINGS];
                Cities[i].Locked = true;
                for (int j = 0; j < MAX_BUILDINGS; j++)
                {
                    Cities[i].Buildings[j] = new SerializedBuilding();
                }
            }
            Cities[0].Locked = false;
        }
    }

    /// <summary>
    /// The object initializer runs after the constructor, so these values win. GoldPoints and
    /// LastBoostRestoreDate still come from the constructor, and PauseDateTime records the moment
    /// of saving.
    /// </summary>
    public static SerialisedData GetGame()
    {
        return new SerialisedData()
        {
            Cities = GameStatus.GetCities(),
            Boosts = GameStatus.Boosts,
            BoughtInApp = GameStatus.BoughtInApp,
            CurrentMoves = GameStatus.CurrentMoves,
            PauseDateTime = DateTime.Now,
            RestoreDate = GameStatus.RestoreDate,
            Orders = GameStatus.Orders,
            SubscriptionTill = SubscriptionTill,
        };
    }

    /// <summary>
    /// Builds the snapshot and serializer, then waits until ServerSave has finished.
    /// </summary>
    public static IEnumerator Save()
    {
        var game = GetGame();
        var extraTypes = new Type[] {typeof(SerializedCity), typeof(SerializedBuilding)};
        XmlSerializer serializer = new XmlSerializer(typeof(SerialisedData), extraTypes);

        yield return _instance.ServerSave(serializer, game);
    }

    /// <summary>
    /// FileMode.Create replaces any existing data.xml.
    /// </summary>
    public static void SaveFs(XmlSerializer serializer, SerialisedData game)
    {
        FileStream fs = new FileStream(_path, FileMode.Create);
        serializer.Serialize(fs, game);
        fs.Close();
    }
    
    /// <summary>
    /// Returns null when no id is stored. Setting null removes the key and resets FriendsCount to
    /// 0. Both branches fire FB_ID_CHANGED.
    /// </summary>
    [CanBeNull]
    public static String FB_ID
    {
        get {
            if (PlayerPrefs.HasKey("FB_ID"))
            {
                return PlayerPrefs.GetString("FB_ID");
            } else
            {
                return null;
            }
        }
        set
        {
            if (value == null)
            {
                PlayerPrefs.DeleteKey("FB_ID");
                FriendsCount = 0;
                FB_ID_CHANGED.Invoke();
            }
            else
            {
                PlayerPrefs.SetString("FB_ID", value);
                FB_ID_CHANGED.Invoke();
            }
        }
    }

    /// <summary>
    /// Applies loaded data; the caller has already set _currentMoves. If the player was away longer
    /// than MinutesToRestore, moves are refilled. Example: saved at 10:00, loaded at 10:20, and
    /// 10:15 is earlier than 10:20, so moves become full. Boosts are restored and then may be
    /// refilled by CheckBoostRestoration.
    /// </summary>
    protected static void Fill(SerialisedData data)
    {
        PauseDateTime = data.PauseDateTime;
        _lastBoostRestoreDate = data.LastBoostRestoreDate;
        GoldPoints = data.GoldPoints;
        RestoreDate = data.RestoreDate;
        Orders = data.Orders;
        SubscriptionTill = data.SubscriptionTill;
               
        if (IsSubscriptionActive() || PauseDateTime.AddMinutes(MinutesToRestore) < DateTime.Now)
        {
            RestoreMoves();
            CurrentMovesChanged.Invoke();

        }
        Boosts = data.Boosts;
        CheckBoostRestoration();
        
        if (data.Cities != null)
        {
            // Copies cities into the existing array by index, so the loaded array must not be
            // longer than MAX_CITIES.
            for (int i = 0; i < data.Cities.Length; i++)
            {
                Cities[i] = data.Cities[i];
            }
        }
    }

    /// <summary>
    /// Waits for ServerLoad, then one more second.
    /// </summary>
    protected static IEnumerator Load()
    {
        yield return _instance.ServerLoad();
        yield return new WaitForSeconds(1);
    }

    void GetId()
    {
    }

    private void Awake()
    {
        GameObject.DontDestroyOnLoad(_gameObject);
        AdManager.Init();
    }

    /// <summary>
    /// Order matters: save current progress, refresh the token, initialise FacebookController,
    /// store its USER_ID as FB_ID, then post the connect request with that token and id.
    /// </summary>
    public IEnumerator Connect()
    {
        yield return GameStatus.Save();
        yield return GetToken();
        Debug.Log("FB INIT READY"); 
        yield return FacebookController.Init();
        Debug.Log("FB CONNECT READY"); 
        FB_ID = FacebookController.USER_ID;
        yield return Connect(FacebookController.TOKEN, FacebookController.USER_ID);
    }
    
    public static UnityEvent ChangeFriendsCount = new UnityEvent();
    
    
    private static int _friends_count = 0;

    public static int FriendsCount
    {
        get
        {
            return _friends_count;
        }
        set
        {
            _friends_count = value;
            ChangeFriendsCount.Invoke();
        }
    }

    private IEnumerator UpdateToken()
    {
        yield return GetToken();
	    yield break;
    }
    /// <summary>
    /// Posts the device id. On success the returned token replaces the stored one. On error the old
    /// token stays and the failure is only logged.
    /// </summary>
    private IEnumerator GetToken()
    {
	    String url = host + Routes.TOKEN;
	    String device_id = SystemInfo.deviceUniqueIdentifier.ToString();
	    WWWForm form = new WWWForm();
	    form.AddField("device_id", device_id);
	    WWW req = new WWW(url, form);
	    yield return req;
	    if (!string.IsNullOrEmpty(req.error))
	    {
		    Debug.Log("Get token failed");
		    //SERVER ERROR
	    }
	    else
	    {
		    TokenResponse response = JsonUtility.FromJson<TokenResponse>(req.text);
		    Token = response.token;
	    }
    }

    /// <summary>
    /// On a network error, moves are set straight to full without firing the event, and the
    /// defaults are kept. On success the body is XOR-decoded and parsed, and _currentMoves is set
    /// directly before Fill, so Fill's offline refill can still change it.
    /// </summary>
    public IEnumerator ServerLoad()
    {
	    var error = false;
	    String url = host + Routes.LOAD;
	
	    WWWForm form = new WWWForm();
	    form.AddField("token", Token);
	    Hashtable headers = new Hashtable();
	    headers.Add("AUTHORIZATION", Token); 
	    WWW req = new WWW(url, form.data, headers);
	    
	    yield return req;
	    if (!string.IsNullOrEmpty(req.error))
	    {
		    Debug.Log("Failed get server data. Load local");
		    //SERVER ERROR
		    _currentMoves = GameStatus.Moves;
	    }
	    else
	    {
		    var extraTypes = new Type[] {typeof(SerializedCity), typeof(SerializedBuilding)};
		    XmlSerializer serializer = new XmlSerializer(typeof(SerialisedData), extraTypes);

		    var failed = false;
		    try
		    {
			    // With DTDs prohibited, a DOCTYPE makes parsing throw. The catch below handles
			    // that like any other bad save.
			    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			    SerialisedData data = (SerialisedData) serializer.Deserialize(XmlReader.Create(new StringReader(GameStatus.XOR(req.text)), settings));
			    _currentMoves = data.CurrentMoves;
			    Fill(data);
		    }
		    catch (Exception e)
		    {
			    failed = true;
			    Debug.Log("Failed get server data. Load local");
			    UnityEngine.Debug.Log(e);
			    // Default state replaces the progress, and the save below then sends it to the
			    // server, replacing the copy that could not be read.
			    FailSaveFill();
		    }
		    if (failed)
		    {
			    yield return GameStatus.Save();
		    }
	    }
    }

    private static bool _is_saving = false;
    
    /// <summary>
    /// Serializes and XOR-encodes the snapshot, then posts it as data with the token header. Errors
    /// are only logged, with no retry.
    /// </summary>
    public IEnumerator ServerSave(XmlSerializer serializer, SerialisedData serialized_data)
    {
	    _is_saving = true;
	    
	    var sw = new StringWriter();
	    serializer.Serialize(sw, serialized_data);
	    String data = sw.ToString();
	    String url = host + Routes.SAVE;

	    var sg = GameStatus.XOR(data);
	    WWWForm form = new WWWForm();
	    form.AddField("data", sg);
	    Hashtable headers = new Hashtable();
	    headers.Add("AUTHORIZATION", Token); 
	    WWW req = new WWW(url, form.data, headers);
	    yield return req;
	    if (!string.IsNullOrEmpty(req.error))
	    {
		    UnityEngine.Debug.Log(req.error);
		    //SERVER ERROR
	    }
	    else
	    {
		    UnityEngine.Debug.Log(req.text);
	    }
	    _is_saving = false;
    }

    public const String FB_KEY = "FB_CONNECTED";
    
    public static void SetFb()
    {
        PlayerPrefs.SetInt(GameStatus.FB_KEY, 1);
    }

    public static bool IsFb()
    {
        return false;
    }

    public static UnityEvent FB_ID_CHANGED = new UnityEvent();

    /// <summary>
    /// Posts the XOR-encoded snapshot together with the FacebookController token and id, and
    /// authorizes with the device token from GetToken.
    /// </summary>
    private IEnumerator Connect(string token, string id)
    {
        var game = GameStatus.GetGame();
        var extraTypes = new Type[] {typeof(SerializedCity), typeof(SerializedBuilding)};
        XmlSerializer serializer = new XmlSerializer(typeof(SerialisedData), extraTypes);
        var sw = new StringWriter();
        serializer.Serialize(sw, game);
        String data = sw.ToString();
        String url = host + Routes.CONNECT;
        WWWForm form = new WWWForm();
        Debug.Log(id);
        form.AddField("data", GameStatus.XOR(data));
        form.AddField("token", token);
        form.AddField("user_id", id);
        
        Hashtable headers = new Hashtable();
        headers.Add("AUTHORIZATION", Token); 
        WWW req = new WWW(url, form.data, headers);
        yield return req;
        Debug.Log(req.text);
        if (!string.IsNullOrEmpty(req.error))
        {
            UnityEngine.Debug.Log(req.error);
        }
        else
        {
            UnityEngine.Debug.Log(req.text);
        }
    }
    
    /*** INIT ***/
    
    public IEnumerator InitToken()
    {
        yield return _instance.GetToken();
    }
    
    /// <summary>
    /// Every 60 seconds starts a separate Save without waiting on it, so a slow request can overlap
    /// the next one.
    /// </summary>
    public IEnumerator StartSaveInterval()
    {
        while (true)
        {
            yield return new WaitForSeconds(60);
            StartCoroutine(GameStatus.Save());
        }
    }

    /// <summary>
    /// Returns at once when already done. IsServerAvailable starts true, so the wait passes before
    /// any ping has answered. After that come the token, the load, the boost check and the audio
    /// settings, and only then does the state become ready.
    /// </summary>
    public IEnumerator AsyncInit()
    {
        if (_initied == 2) yield break;
        
        StartCoroutine(PingInterval());
        while (!IsServerAvailable)
        {
            yield return new WaitForSeconds(0.5f);
        }
        
        yield return _instance.StartCoroutine(_instance.InitToken());
        yield return GameStatus.Load();
        GameStatus.CheckBoostRestoration();
        GameStatus.InitMusic();
        GameStatus.InitSound();
        
        _initied = 2;
        yield break;
    }
    
    public static bool IsReady()
    {
        return _initied == 2;
    }
    
    /// <summary>
    /// Only the first call does anything. State 1 is set before AsyncInit runs, so calls made while
    /// loading return early.
    /// </summary>
    public static void Init()
    {
        if (_initied != 0)
        {
            return;
        }
        _instance.StartCoroutine(_instance.PingInterval());
        _initied = 1;
        _instance.StartCoroutine(_instance.AsyncInit());
    }
    
    /*** SERVER AVAILABLE ***/
    
    public static bool IsServerAvailable = true;

    /// <summary>
    /// Sets IsServerAvailable from the outcome of the latest ping.
    /// </summary>
    public IEnumerator PingRequest()
    {
        String url = host + Routes.PING;    
        String device_id = SystemInfo.deviceUniqueIdentifier.ToString();
        WWWForm form = new WWWForm();
        form.AddField("device_id", device_id);
        WWW req = new WWW(url, form);
        yield return req;
        if (!string.IsNullOrEmpty(req.error))
        {
            //SERVER ERROR
            IsServerAvailable = false;
        }
        else
        {
	        IsServerAvailable = true;
        }
    }
    
    /// <summary>
    /// The delay starts after each response, so the period is the request time plus interval
    /// seconds.
    /// </summary>
    public IEnumerator PingInterval(float interval = 2.0f)
    {
        while (true){
            yield return PingRequest();
            yield return new WaitForSeconds(interval);;
        }
    }
    
    /*** CRYPTOGRAPHY ***/

    //* XOR Encrypt/Decrypt
    public static String XOR(String input, string key = GameStatus.Key)
    {
	    // XORs each character with the key character at i modulo the key length, so the length is
	    // preserved. Applying it twice with the same key returns the input; for example 'A' (65) ^
	    // 'B' (66) = 3, and 3 ^ 66 = 65.
	    var output = new StringBuilder();
	    for (int i = 0; i < input.Length; i++)
		    output.Append((char)(input[i] ^ key[i % key.Length]));
	    return output.ToString();
    }
    
    /// <summary>
    /// FUNCS
    /// </summary>

    public static void MakeFake()
    {
        SubscriptionTill = DateTime.Now.AddMonths(1);
        Post(host + "subscription", new NameValueCollection() {
            { "product_id", "1" },
            { "signature", "sig" }
        });
               
        RestoreMoves();
    }
    
    /// <summary>
    /// Builds "product price currency::additional", for example "gold 0.99 USD::", then XORs it and
    /// posts it synchronously to the transaction route.
    /// </summary>
    public static void LogPurchase(String product_id, String price = "", String currency = "", String additional = "")
    {
        String data = $"{product_id} {price} {currency}::{additional}";
        Post(host + "transaction", new NameValueCollection() {
            { "data", XOR(data) }
        });
    }
    /// <summary>
    /// Sets the expiry to MaxValue, logs the purchase by product id, and refills moves.
    /// </summary>
    public static void MakeSubscription(Bank.Subscription subscription)
    {
        SubscriptionTill = DateTime.MaxValue;
        LogPurchase(subscription.ProductId);
        RestoreMoves();
    }

}
}
