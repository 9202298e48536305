/*
 * Tests the MainScene services end to end: Facebook login and friends, lives sent and asked for
 * through the realtime database, the inbox, the shop and purchases, analytics counters,
 * localization, sound and the camera. Each test first runs Scene, which empties the database's
 * messages and plays the game from its splash to the start screen, and may log in. Logins read a
 * fake graph file whose path is handed over through the FB_GRAPH variable just for the login call.
 * Database state is read and written directly over the realtime database's REST interface, so each
 * test can seed messages or levels and check what the game wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using Example;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>MainScene's services: Facebook, lives by the realtime database, inbox, shop, analytics, locale, sound, camera.</summary>
    public class ServicesTests : GameTest
    {
        /// <summary>
        /// One shared client for all requests, so each call does not open a new connection.
        /// </summary>
        private static readonly HttpClient s_http = new HttpClient();

        /// <summary>
        /// Sends one blocking REST call to the database named by GAME_DATABASE_URL and returns the
        /// response body as text. The ".json" suffix selects the JSON form of the node at that
        /// path. A GET on an empty node returns the text "null", which the inbox test relies on.
        /// When json is null the request has no body, as DELETE and GET need.
        /// </summary>
        private static string Database(string method, string path, string json = null)
        {
            var request = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), Environment.GetEnvironmentVariable("GAME_DATABASE_URL") + path + ".json");
            request.Content = json == null ? null : new StringContent(json, Encoding.UTF8);
            return s_http.Send(request).Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with this source file's path, so the graph
        /// file is always looked up beside this test file.
        /// </summary>
        private static string GraphFile([CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "fb_graph.json");

        // The game from its splash to MainScene's start screen, with an empty database; then a login if asked.
        private static void Scene(bool login)
        {
            // Messages are cleared before the scene loads, so no test sees inbox entries left
            // behind by an earlier one.
            Database("DELETE", "Messages");
            Host.Execute("scene Splash");
            // Four seconds is enough for the splash to hand over to MainScene's start screen.
            Host.Execute("wait 4");
            if (login)
            {
                Login();
            }
        }

        // A login through the settings window with the graph file (read once, then cached until the reset).
        private static void Login()
        {
            // The variable is set only around the button call and cleared right after, so later
            // code that looks for it finds nothing.
            Environment.SetEnvironmentVariable("FB_GRAPH", GraphFile());
            Host.Execute("call SettingsWindow Facebook");
            Environment.SetEnvironmentVariable("FB_GRAPH", null);
            Host.Execute("wait 1");
        }

        private static string[] Names(ManageLivesWindow window) =>
            window.GetComponentsInChildren<FacebookProfileCard>(true).Select(c => c.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text).ToArray();

        /// <summary>
        /// Without FB_GRAPH the first click cannot log in: the player stays logged out with an
        /// empty Id, and the LogIn button stays shown.
        /// </summary>
        [Fact]
        public void FacebookLoginFindsTheFriendsWhoPlay()
        {
            Scene(false);
            SettingsWindow.instance.OpenWindow();
            Host.Execute("call SettingsWindow Facebook");
            Host.Execute("wait 1");
            Assert.False(FB.IsLoggedIn);
            Assert.Equal(string.Empty, FacebookManager.Instance.Id);
            Assert.True(Engine.Find("Canvas/SettingsWindow/Window/FacebookButton/LogIn").activeSelf);

            // The logged in player is 10001, and only friends 10002 and 10003 fill both the ask
            // and send windows, in that order.
            Login();
            Assert.Equal(("10001", "Mia Baker"), (FacebookManager.Instance.Id, FacebookManager.Instance.Name));
            Assert.Equal(new[] { "10002", "10003" }, FacebookManager.Instance.Friends.Select(f => f.Id));
            Assert.Equal(new[] { "Leo Frost", "Ana Berry" }, Names(AskForLivesWindow.instance));
            Assert.Equal(new[] { "Leo Frost", "Ana Berry" }, Names(SendLivesWindow.instance));
            Assert.True(Engine.Find("Canvas/SettingsWindow/Window/FacebookButton/LoggedIn").activeSelf);
            Assert.False(Engine.Find("Canvas/SettingsWindow/Window/FacebookButton/LogIn").activeSelf);
            // Pressing start must keep the ask window's cards as they were.
            Host.Execute("call StartScreenController StartButton");
            Host.Execute("wait 1");
            Assert.Equal(new[] { "Leo Frost", "Ana Berry" }, Names(AskForLivesWindow.instance));

            FacebookManager.Instance.SendLife("10002");
            FacebookManager.Instance.RequestLife("10003");
            // Each call leaves one request, marked SEND or ASKFOR, addressed to exactly one
            // friend.
            Assert.Equal(new[] { "SEND", "ASKFOR" }, FB.SentRequests.Select(r => (string)r["action_type"]));
            Assert.Equal(new[] { "10002", "10003" }, FB.SentRequests.Select(r => ((List<string>)r["to"]).Single()));
        }

        [Fact]
        public void AskAndSendLivesLeaveMessagesForTheSelectedFriends()
        {
            Scene(true);
            // Clicking only the second card selects friend 10003, so the life goes to 10003 alone,
            // while SelectAll makes the ask reach both friends.
            SendLivesWindow.instance.GetComponentsInChildren<FacebookProfileCard>(true)[1].ButtonClick();
            SendLivesWindow.instance.SendLife();
            AskForLivesWindow.instance.SelectAll();
            AskForLivesWindow.instance.AskLife();
            Host.Execute("wait 1");
            Assert.Contains(FirebaseManager.SEND_LIFE_MESSAGE, Database("GET", "Messages/10003"));
            Assert.DoesNotContain(FirebaseManager.SEND_LIFE_MESSAGE, Database("GET", "Messages/10002"));
            foreach (string friend in new[] { "10002", "10003" })
            {
                // The ask is stored as a JSON object with the message text, the sender's id and
                // the sender's name, in that key order.
                Assert.Contains("{\"Message\":\"" + FirebaseManager.ASK_LIFE_MESSAGE + "\",\"FromID\":\"10001\",\"FromName\":\"Mia Baker\"}", Database("GET", "Messages/" + friend));
            }

            // A second login must not add the friends twice: the window still shows two cards.
            Login();
            Assert.Equal(new[] { "Leo Frost", "Ana Berry" }, Names(AskForLivesWindow.instance));
            GameObject noFriends = Engine.Find("Canvas/AskForLivesWindow/Window/NoFriends");
            Assert.False(noFriends.activeSelf);
            // An empty list shows the NoFriends panel after a short delay, checked here after 0.2
            // seconds.
            AskForLivesWindow.instance.SetCards(new List<Friend>());
            Host.Execute("wait 0.2");
            Assert.True(noFriends.activeSelf);

            // Back in the town with no friend playing, the window says so.
            FacebookManager.Instance.Friends.Clear();
            // Reloading the scene rebuilds the window from the now empty Friends list.
            Host.Execute("scene MainScene");
            Assert.True(Engine.Find("Canvas/AskForLivesWindow/Window/NoFriends").activeSelf);
        }

        [Fact]
        public void InboxCollectsTheLetterAndAnswersMessages()
        {
            Scene(false);
            // The coin count is read before collecting, so the check is relative: collecting the
            // letter adds 500 coins and moves NextDialogue to 7.
            int coins = SaveManager.instance.m_intsData[SaveData.CoinsAmount];
            InboxWindow.instance.OpenInbox();
            Host.Execute("wait 0.5");
            Assert.Equal("Letter from Lucy", InboxWindow.instance.m_letterImage.sprite.name);
            InboxWindow.instance.Collect();
            Assert.Equal((coins + 500, 7), (PlayerPrefs.GetInt("CoinsAmount"), PlayerPrefs.GetInt("NextDialogue")));

            // Two messages are seeded for player 10001 under their own keys, one gift and one ask,
            // before the login that loads them.
            Database("PUT", "Messages/10001/gift", "{\"Message\":\"Here is life for you.\",\"FromID\":\"10002\",\"FromName\":\"Leo Frost\"}");
            Database("PUT", "Messages/10001/ask", "{\"Message\":\"Can you send me some life please?\",\"FromID\":\"10003\",\"FromName\":\"Ana Berry\"}");
            // Here the login is called straight on the manager rather than through the settings
            // window, with the same graph file.
            Environment.SetEnvironmentVariable("FB_GRAPH", GraphFile());
            FacebookManager.Instance.Login();
            Environment.SetEnvironmentVariable("FB_GRAPH", null);
            Host.Execute("wait 1");
            InboxCard[] cards = InboxWindow.instance.GetComponentsInChildren<InboxCard>(true);
            // A gift becomes a "sent you a life" card and an ask becomes a "needs a life from you"
            // card, in the order they were stored.
            Assert.Equal(new[] { "Leo Frost sent you a life.", "Ana Berry needs a life from you." },
                cards.Select(c => c.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text));

            int lives = SaveManager.instance.m_intsData[SaveData.LivesAmount];
            // Answering the gift adds one life; answering the ask writes a reply from 10001 into
            // 10003's messages. Both messages are then removed, so the node reads "null".
            cards[0].ButtonClick();
            cards[1].ButtonClick();
            Host.Execute("wait 0.2");
            Assert.Equal(lives + 1, PlayerPrefs.GetInt("LivesAmount"));
            Assert.Equal("null", Database("GET", "Messages/10001"));
            Assert.Contains("\"FromID\":\"10001\"", Database("GET", "Messages/10003"));

            // The next look at the database, a minute later, shows only the new message; once it is
            // answered, the letter opens again.
            Database("PUT", "Messages/10001/later", "{\"Message\":\"Here is life for you.\",\"FromID\":\"10003\",\"FromName\":\"Ana Berry\"}");
            // Sixty-one seconds passes the one-minute interval between database checks.
            Host.Execute("wait 61");
            cards = InboxWindow.instance.GetComponentsInChildren<InboxCard>(true);
            Assert.Equal(new[] { "Ana Berry sent you a life." }, cards.Select(c => c.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text));
            cards[0].ButtonClick();
            InboxWindow.instance.OpenInbox();
            Host.Execute("wait 0.5");
            // The second gift brings lives to two above the count read earlier; a letter alpha of
            // 1 means it is shown fully again.
            Assert.Equal(lives + 2, PlayerPrefs.GetInt("LivesAmount"));
            Assert.Equal(1f, InboxWindow.instance.m_letterImage.color.a);
        }

        [Fact]
        public void ShopOpensCountsAndAPaidPackAddsItsCoins()
        {
            Scene(false);
            // Opening the shop once sets ShopOpensCount to 1 and sends an analytics event of that
            // name.
            Host.Execute("call HUDManager ShowShop");
            Assert.Equal(1, PlayerPrefs.GetInt("ShopOpensCount"));
            Assert.Contains(Analytics.Events, e => e.Name == "ShopOpensCount");
            // The second product's listing shows its coin amount, which is also what the paid
            // purchase below must add.
            Assert.Equal(new[] { "5500 Coins" }, IAP.GetProductInfo("com.alvevo.icecreams.inapps.coins_2"));

            int coins = SaveManager.instance.m_intsData[SaveData.CoinsAmount];
            ShopWindow.instance.Shop2();
            // The test purchase is completed by hand; after half a second the coins are added and
            // the loading screen is gone.
            UnityPurchasing.CompleteTestPurchase("com.alvevo.icecreams.inapps.coins_2");
            Host.Execute("wait 0.5");
            Assert.Equal(coins + 5500, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.False(Engine.Find("Canvas/LoadingScreen/Screen").activeSelf);
        }

        [Fact]
        public void AnUnpaidPurchaseIsCancelledAndAddsNothing()
        {
            Scene(false);
            int coins = SaveManager.instance.m_intsData[SaveData.CoinsAmount];
            // No purchase is completed here, so the flow ends as cancelled: the loading screen
            // shows at once, then gives way to the PurchaseCanceled panel with the coins
            // unchanged.
            ShopWindow.instance.Shop1();
            Assert.True(Engine.Find("Canvas/LoadingScreen/Screen").activeSelf);
            Host.Execute("wait 0.5");
            Assert.False(Engine.Find("Canvas/LoadingScreen/Screen").activeSelf);
            Assert.True(Engine.Find("Canvas/ShopWindow/Window/PurchaseCanceled").activeSelf);
            Assert.Equal(coins, SaveManager.instance.m_intsData[SaveData.CoinsAmount]);
        }

        [Fact]
        public void AnalyticsCountsAndSendsEventsAndTheLevelsComeFromTheDatabase()
        {
            // The levels are written before the scene loads, so the game's startup read returns
            // these two entries. They are deleted once loaded, which the later checks show does
            // not clear the copy already held.
            Database("PUT", "Levels", "[{\"mode\":\"Order\",\"orderCounts\":[5],\"orderTypes\":[2],\"collectAmount\":0},{\"mode\":\"Cherry\",\"collectAmount\":12}]");
            Scene(false);
            Database("DELETE", "Levels");
            Assert.Equal(new[] { "Order", "Cherry" }, FirebaseManager.Instance.Levels.Select(l => l.mode));
            Assert.Equal(12, FirebaseManager.Instance.Levels[1].collectAmount);

            // After clearing, each call below adds exactly one event: the two opens are events 0
            // and 1, the three level starts 2 to 4, and the level end 5. So event 4 is the second
            // start of level 4 and carries count 2.
            Analytics.Events.Clear();
            int opens = PlayerPrefs.GetInt("AppOpensCount");
            AnalyticsManager.AppOpen();
            AnalyticsManager.AppOpen();
            AnalyticsManager.LevelStart("3");
            AnalyticsManager.LevelStart("4");
            AnalyticsManager.LevelStart("4");
            AnalyticsManager.LevelEnd();
            Assert.Equal(opens + 2, PlayerPrefs.GetInt("AppOpensCount"));
            // Open counts are kept per level id: level 3 was started once and level 4 twice.
            Assert.Equal((1, 2), (PlayerPrefs.GetInt("LevelOpenCount3"), PlayerPrefs.GetInt("LevelOpenCount4")));
            Assert.Equal(new object[] { "4", 2 }, Analytics.Events[4].Parameters.Values);
            // The level end reports the last started level, 4, and its time in whole seconds,
            // which is 0 or 1 since it follows the start at once.
            Assert.Equal(("LevelTime", "4"), (Analytics.Events[5].Name, Analytics.Events[5].Parameters["levelid"]));
            Assert.InRange((int)Analytics.Events[5].Parameters["time"], 0, 1);

            // Custom events and transactions become events 6 and 7, and the transaction keeps its
            // decimal amount unchanged.
            UAComponent ua = UnityEngine.Object.FindObjectOfType<UAComponent>();
            ua.LogCustomEvent("Tap", new Dictionary<string, object> { { "x", 1 } });
            ua.Transaction("coins_1", 0.99m, "USD", "receipt", "signature");
            Assert.Equal(new[] { "Tap", "Transaction" }, Analytics.Events.Skip(6).Select(e => e.Name));
            Assert.Equal(0.99m, Analytics.Events[7].Parameters["amount"]);
        }

        [Fact]
        public void LocalizationPicksTheSystemLanguageElseTheFirstLocale()
        {
            Scene(false);
            // An unknown key gives an empty string rather than an error.
            Assert.Equal("Invite your friends", LocalizationManager.Instance.GetText("FB_INVITE_TITLE"));
            Assert.Equal(string.Empty, LocalizationManager.Instance.GetText("NO_SUCH_KEY"));

            // The object stays inactive while the component is added, so Unity runs its Awake only
            // after the French locale is assigned; activating it then makes it the instance that
            // GetText uses.
            GameObject other = new GameObject("Locale");
            other.SetActive(false);
            other.AddComponent<LocalizationManager>().locales = new[] { Resources.Load<LocaleDataContainer>("Locales/French") };
            other.SetActive(true);
            Assert.Equal("Invite tes amis", LocalizationManager.Instance.GetText("FB_INVITE_TITLE"));
        }

        [Fact]
        public void SoundPlaysStopsAndFadesAndTheMenuMusicIsOffInMainScene()
        {
            Scene(false);
            AudioSource effects = Engine.Find("Services/Sound/Effects").GetComponent<AudioSource>();
            AudioSource music = Engine.Find("Services/Sound/Music").GetComponent<AudioSource>();
            // The call through the host returns an empty string when it succeeds; the effect
            // started by the Close button ends within 1.1 seconds.
            Assert.Equal("", Host.Execute("call Canvas/ShopWindow/Window/Close PlaySound"));
            Assert.True(effects.isPlaying);
            Host.Execute("wait 1.1");
            Assert.False(effects.isPlaying);
            // With the loop flag the sound still plays after two seconds, until StopSound ends it.
            SoundManager.instance.PlaySound(new AudioClip { name = "Typing" }, true);
            Host.Execute("wait 2");
            Assert.True(effects.isPlaying && effects.loop);
            SoundManager.instance.StopSound();
            Assert.False(effects.isPlaying);

            // Music starts at zero volume so the check shows PlayGameBack fading the game music up
            // to 1 within 2.1 seconds; FadeAmbientVolume then brings it to 0.25 within about a
            // second.
            music.volume = 0;
            SoundManager.instance.PlayGameBack();
            Host.Execute("wait 2.1");
            Assert.Equal(("GameMusic", 1f), (music.clip.name, music.volume));
            SoundManager.instance.FadeAmbientVolume(0.25f, 1);
            Host.Execute("wait 1.1");
            Assert.Equal(0.25f, music.volume, 3);

            // The menu music is switched off in MainScene; after it is kept across a scene load,
            // the empty Elsewhere scene turns it back on.
            AudioSource menu = Engine.Find("Services/BackgroundMusic").GetComponent<AudioSource>();
            Assert.False(menu.enabled);
            menu.GetComponent<BackgroundMusicController>().ChangeVolume(-1);
            Host.Execute("wait 1.1");
            Assert.Equal(0.5f, menu.volume, 3);
            UnityEngine.Object.DontDestroyOnLoad(menu);
            Engine.RegisterScene("Elsewhere", () => { });
            Host.Execute("scene Elsewhere");
            Assert.True(menu.enabled);
        }

        [Fact]
        public void CameraZoomsPansAndGlidesWithinItsBounds()
        {
            Scene(false);
            Camera camera = CameraTouchManager.instance._camera;
            // Pinching does nothing while the camera is not enabled: the size stays at 8.
            Host.Execute("pinch 2");
            Assert.Equal(8f, camera.orthographicSize);

            CameraTouchManager.instance.IsEnabled = true;
            Host.Execute("pinch 2");
            // Once enabled, a pinch of 2 roughly halves the size from 8; pinches of 4 and 0.1 are
            // clamped to the limits 4 and 12.
            Assert.InRange(camera.orthographicSize, 4.2f, 4.8f);
            Host.Execute("pinch 4");
            Assert.Equal(4f, camera.orthographicSize);
            Host.Execute("pinch 0.1");
            Assert.Equal(12f, camera.orthographicSize);

            Host.Execute("wait 1");
            float start = camera.transform.position.x;
            // A 100 pixel drag pans about 3 units against the drag, and after release the camera
            // keeps gliding the same way. Height stays at 30.
            Host.Execute("drag 540 960 100 0");
            float panned = camera.transform.position.x;
            Assert.InRange(panned - start, -3.1f, -2.9f);
            Host.Execute("wait 1");
            Assert.True(camera.transform.position.x < panned - 0.2f);
            Assert.Equal(30f, camera.transform.position.y);

            Host.Execute("drag 540 960 4000 0");
            Host.Execute("wait 0.1");
            // An overlong drag stops at the left edge of x = -30: the view's half width is the
            // size times the 1080 by 1920 aspect, 12 × 1080 / 1920 = 6.75, so the centre rests at
            // -23.25.
            Assert.Equal(-30 + 12 * 1080f / 1920f, camera.transform.position.x, 3);
            Host.Execute("drag 540 960 0 100");
            // A vertical drag of 100 pixels is expected to leave the camera at z = -3.
            Assert.Equal(-3f, camera.transform.position.z, 2);

            Time.timeScale = 0.5f; // frames of 1/60 s, as at 60 frames a second
            // The glide must still carry on after a drag when time runs at half speed.
            Host.Execute("drag 540 960 -100 0");
            panned = camera.transform.position.x;
            Host.Execute("wait 2");
            Assert.True(camera.transform.position.x > panned + 0.2f);
        }
    }
}
