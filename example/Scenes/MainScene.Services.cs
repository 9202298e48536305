/*
 * Builds the main scene's service objects and the windows that go with them. It makes a Facebook
 * root that is kept across loads, a Services root holding the sound setup, a camera rig looking
 * down from above, and five canvas windows plus a loading screen. MakeWindow wraps Popup with
 * opening and closing clips and a Close button that clicks, and LivesWindow adds the friends' list
 * parts on top of it. Every reference is wired before the three roots are switched on at the end,
 * and each Clip call makes a fresh clip holding only a name and a length.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>
    /// MainScene's services: Facebook and the realtime database, the inbox, the lives windows, the shop with
    /// its store and loading screen, settings, analytics, localization, sound and the camera.
    /// </summary>
    public static partial class MainScene
    {
        /// <summary>
        /// Create calls this after BuildStory, passing the canvas that already carries GameManager.
        /// The windows are attached to that canvas, while every other object here gets a root of
        /// its own.
        /// </summary>
        static partial void BuildServices(GameObject canvas)
        {
            // The Facebook session outlives the scene; FacebookManager's Awake destroys the copy a later load makes.
            GameObject facebook = Build.Root("FacebookManager");
            Object.DontDestroyOnLoad(facebook);
            // Friends starts as an empty list rather than null, so it holds zero entries until
            // something fills it.
            facebook.AddComponent<FacebookManager>().Friends = new List<Friend>();

            GameObject services = Build.Root("Services");
            Build.Add<FirebaseManager>(services, "FirebaseManager");
            Build.Add<IAP>(services, "IAP");
            Build.Add<AnalyticsManager>(services, "Analytics").gameObject.AddComponent<UAComponent>();
            Build.Localization(services);
            SoundManager sound = Build.Add<SoundManager>(services, "Sound");
            // Effects becomes m_audioSource and Music below becomes m_backgroundMusic, so one-shot
            // sounds and music play through two separate sources on the Sound object.
            Build.Set(sound, ("m_audioSource", Build.Add<AudioSource>(sound.gameObject, "Effects")));
            AudioSource music = Build.Add<AudioSource>(sound.gameObject, "Music");
            music.loop = true;
            music.gameObject.tag = "BackgroundMusic";
            Build.Set(sound,
                ("m_backgroundMusic", music),
                ("_buttonClickSound", Clip("Click")),
                ("_gameBack", Clip("GameMusic", 60)),
                ("_menuBack", Clip("MenuMusic", 60)));
            // This is a second menu-music source, placed directly under Services and separate from
            // SoundManager's own. Its clip is a separate object from _menuBack's, with the same
            // name and length.
            AudioSource menuMusic = Build.Add<AudioSource>(services, "BackgroundMusic");
            menuMusic.clip = Clip("MenuMusic", 60);
            menuMusic.loop = true;
            menuMusic.gameObject.AddComponent<BackgroundMusicController>();

            GameObject rig = Build.Root("Main Camera");
            rig.tag = "MainCamera";
            // The camera sits 30 units up and is turned 90 degrees about X, so it looks straight
            // down onto the ground plane.
            rig.transform.position = new Vector3(0, 30, 0);
            rig.transform.localEulerAngles = new Vector3(90, 0, 0);
            CameraTouchManager cameraTouch = rig.AddComponent<CameraTouchManager>();
            cameraTouch._camera = rig.AddComponent<Camera>();
            // The starting size of 8 lies inside the 4 to 12 zoom range set below.
            cameraTouch._camera.orthographicSize = 8;
            // The boundary rect starts at (-30, -30) and is 60 wide and 60 high, so it spans -30
            // to 30 on both axes. The drag sensitivities are both negative, one for each end of
            // the zoom range.
            Build.Set(cameraTouch,
                ("_minSize", 4f),
                ("_maxSize", 12f),
                ("_pinchSencitivity", 5f),
                ("_dragSencitivityMinZoom", -0.01f),
                ("_dragSencitivityMaxZoom", -0.03f),
                ("m_cameraBoundaries", new Rect(-30, -30, 60, 60)));

            // One prefab for the friends' cards of both lives windows.
            GameObject friendCard = Engine.Prefab("FriendCard");
            FacebookProfileCard profileCard = friendCard.AddComponent<FacebookProfileCard>();
            Build.Set(profileCard,
                ("m_profilePic", Build.Add<Image>(friendCard, "Picture")),
                ("m_profileName", Build.Label(friendCard, "Name")),
                ("m_checkMark", Build.Child(friendCard, "Checkmark")));
            LivesWindow<AskForLivesWindow>(canvas, "AskForLivesWindow", friendCard);
            LivesWindow<SendLivesWindow>(canvas, "SendLivesWindow", friendCard);

            // The inbox gets a card prefab of its own, and its accept and send buttons are passed
            // as GameObjects, not Buttons.
            InboxWindow inbox = MakeWindow<InboxWindow>(canvas, "InboxWindow", out GameObject inboxPanel);
            GameObject inboxCard = Engine.Prefab("InboxCard");
            InboxCard card = inboxCard.AddComponent<InboxCard>();
            Build.Set(card,
                ("m_profilePic", Build.Add<Image>(inboxCard, "Picture")),
                ("m_titleText", Build.Label(inboxCard, "Title")),
                ("m_textField", Build.Label(inboxCard, "Text")),
                ("m_acceptButton", Build.Button(inboxCard, "Accept").gameObject),
                ("m_sendButton", Build.Button(inboxCard, "Send").gameObject));
            Build.Set(inbox, ("m_cardPrefab", inboxCard), ("m_cardParent", Build.Child(inboxPanel, "Cards").transform));
            inbox.m_letterImage = Build.Add<Image>(inbox.gameObject, "Letter");
            // There is one letter, which pairs its sprite with the dialogue to play.
            // Resources.Load returns null if Dialogue 7 is absent.
            inbox.m_letters = new[] { new LetterConfig { m_sprite = Build.Sprite("Letter from Lucy"), m_dialogueToPlay = Resources.Load<Dialogue>("Dialogues/Dialogue 7") } };

            ShopWindow shop = MakeWindow<ShopWindow>(canvas, "ShopWindow", out GameObject shopPanel);
            // The cancel notice starts inactive inside the shop panel and is handed to the shop as
            // a GameObject.
            GameObject canceled = Build.Child(shopPanel, "PurchaseCanceled", false);
            Build.Label(canceled, "Message", "Purchase cancelled");
            Build.Set(shop, ("_purchaseCanceledPopup", canceled));

            MakeWindow<SettingsWindow>(canvas, "SettingsWindow", out GameObject settingsPanel);
            FacebookButton facebookButton = Build.Add<FacebookButton>(settingsPanel, "FacebookButton");
            // Each list holds one object: a label for the logged-in state and a LogIn button for
            // the logged-out state.
            Build.Set(facebookButton,
                ("_loginObjs", new List<GameObject> { Build.Label(facebookButton.gameObject, "LoggedIn", "Connected to Facebook").gameObject }),
                ("_logoutObjs", new List<GameObject> { Build.Button(facebookButton.gameObject, "LogIn").gameObject }));

            // The loading screen is added straight to the canvas, not through MakeWindow, so it
            // has no dimmed background and no window sounds. Its Screen child starts hidden.
            LoadingScreen loading = Build.Add<LoadingScreen>(canvas, "LoadingScreen");
            GameObject screen = Build.Child(loading.gameObject, "Screen", false);
            Build.Label(screen, "Text", "Loading...");
            Build.Set(loading, ("_screen", screen));

            // Activation comes last, once every reference above is set, so any Awake or OnEnable
            // that runs on activation sees finished fields.
            facebook.SetActive(true);
            services.SetActive(true);
            rig.SetActive(true);

            // A window (MainScene.Popup) with its sounds and a close button that clicks.
            static T MakeWindow<T>(GameObject canvas, string name, out GameObject panel) where T : global::Window
            {
                // Popup supplies the dimmed background and the panel, and the panel goes back to
                // the caller through the out parameter for its own parts.
                T window = Popup<T>(canvas, name, out panel);
                Build.Set(window, ("m_audioIN", Clip("WindowIn")), ("m_audiOut", Clip("WindowOut")));
                Build.Set(Build.Button(panel, "Close").gameObject.AddComponent<ButtonClickSound>(), ("m_audioClip", Clip("Click")));
                return window;
            }

            // Both lives windows are built the same way; only the window type and the object name
            // differ.
            static void LivesWindow<T>(GameObject canvas, string name, GameObject cardPrefab) where T : ManageLivesWindow
            {
                T window = MakeWindow<T>(canvas, name, out GameObject panel);
                // The card prefab is the one object passed in, while each window gets its own
                // Cards parent, SelectAll checkmark, connect button and no-friends text.
                Build.Set(window,
                    ("m_cardPrefab", cardPrefab),
                    ("m_cardParent", Build.Child(panel, "Cards").transform),
                    ("m_selectAllCheckmark", Build.Child(Build.Button(panel, "SelectAll").gameObject, "Checkmark")),
                    ("m_connectToFacebookButton", Build.Button(panel, "ConnectToFacebook").gameObject),
                    ("m_noFriendsText", Build.Label(panel, "NoFriends", "None of your friends plays yet").gameObject));
            }

            static AudioClip Clip(string name, float length = 1)
            {
                // Each call returns a new clip object, so repeated names such as Click or
                // MenuMusic still give distinct clips.
                return new AudioClip { name = name, length = length };
            }
        }
    }
}
