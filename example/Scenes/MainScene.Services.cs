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
        static partial void BuildServices(GameObject canvas)
        {
            // The Facebook session outlives the scene; FacebookManager's Awake destroys the copy a later load makes.
            GameObject facebook = Build.Root("FacebookManager");
            Object.DontDestroyOnLoad(facebook);
            facebook.AddComponent<FacebookManager>().Friends = new List<Friend>();

            GameObject services = Build.Root("Services");
            Build.Add<FirebaseManager>(services, "FirebaseManager");
            Build.Add<IAP>(services, "IAP");
            Build.Add<AnalyticsManager>(services, "Analytics").gameObject.AddComponent<UAComponent>();
            Build.Add<LocalizationManager>(services, "Localization").locales = new[]
            {
                Resources.Load<LocaleDataContainer>("Locales/French"), Resources.Load<LocaleDataContainer>("Locales/English")
            };
            SoundManager sound = Build.Add<SoundManager>(services, "Sound");
            Field(sound, "m_audioSource", Build.Add<AudioSource>(sound.gameObject, "Effects"));
            AudioSource music = Build.Add<AudioSource>(sound.gameObject, "Music");
            music.loop = true;
            Field(sound, "m_backgroundMusic", music);
            Field(sound, "_buttonClickSound", Clip("Click"));
            Field(sound, "_gameBack", Clip("GameMusic", 60));
            Field(sound, "_menuBack", Clip("MenuMusic", 60));
            AudioSource menuMusic = Build.Add<AudioSource>(services, "BackgroundMusic");
            menuMusic.clip = Clip("MenuMusic", 60);
            menuMusic.loop = true;
            menuMusic.gameObject.AddComponent<BackgroundMusicController>();

            GameObject rig = Build.Root("Main Camera");
            rig.tag = "MainCamera";
            rig.transform.position = new Vector3(0, 30, 0);
            CameraTouchManager cameraTouch = rig.AddComponent<CameraTouchManager>();
            cameraTouch._camera = rig.AddComponent<Camera>();
            cameraTouch._camera.orthographicSize = 8;
            Field(cameraTouch, "_minSize", 4f);
            Field(cameraTouch, "_maxSize", 12f);
            Field(cameraTouch, "_pinchSencitivity", 5f);
            Field(cameraTouch, "_dragSencitivityMinZoom", -0.01f);
            Field(cameraTouch, "_dragSencitivityMaxZoom", -0.03f);
            Field(cameraTouch, "m_cameraBoundaries", new Rect(-30, -30, 60, 60));

            // One prefab for the friends' cards of both lives windows.
            GameObject friendCard = Engine.Prefab("FriendCard");
            FacebookProfileCard profileCard = friendCard.AddComponent<FacebookProfileCard>();
            Field(profileCard, "m_profilePic", Build.Add<Image>(friendCard, "Picture"));
            Field(profileCard, "m_profileName", Build.Label(friendCard, "Name"));
            Field(profileCard, "m_checkMark", Build.Child(friendCard, "Checkmark"));
            LivesWindow<AskForLivesWindow>(canvas, "AskForLivesWindow", friendCard);
            LivesWindow<SendLivesWindow>(canvas, "SendLivesWindow", friendCard);

            InboxWindow inbox = MakeWindow<InboxWindow>(canvas, "InboxWindow");
            GameObject inboxCard = Engine.Prefab("InboxCard");
            InboxCard card = inboxCard.AddComponent<InboxCard>();
            Field(card, "m_profilePic", Build.Add<Image>(inboxCard, "Picture"));
            Field(card, "m_titleText", Build.Label(inboxCard, "Title"));
            Field(card, "m_textField", Build.Label(inboxCard, "Text"));
            Field(card, "m_acceptButton", Build.Button(inboxCard, "Accept").gameObject);
            Field(card, "m_sendButton", Build.Button(inboxCard, "Send").gameObject);
            Field(inbox, "m_cardPrefab", inboxCard);
            Field(inbox, "m_cardParent", Build.Child(inbox.transform.GetChild(1).gameObject, "Cards").transform);
            inbox.m_letterImage = Build.Add<Image>(inbox.gameObject, "Letter");
            inbox.m_letters = new[] { new LetterConfig { m_sprite = Build.Sprite("Letter from Lucy"), m_dialogueToPlay = Resources.Load<Dialogue>("Dialogues/Dialogue 7") } };

            ShopWindow shop = MakeWindow<ShopWindow>(canvas, "ShopWindow");
            GameObject canceled = Build.Child(shop.transform.GetChild(1).gameObject, "PurchaseCanceled", false);
            Build.Label(canceled, "Message", "Purchase cancelled");
            Field(shop, "_purchaseCanceledPopup", canceled);

            SettingsWindow settings = MakeWindow<SettingsWindow>(canvas, "SettingsWindow");
            FacebookButton facebookButton = Build.Add<FacebookButton>(settings.transform.GetChild(1).gameObject, "FacebookButton");
            Field(facebookButton, "_loginObjs", new List<GameObject> { Build.Label(facebookButton.gameObject, "LoggedIn", "Connected to Facebook").gameObject });
            Field(facebookButton, "_logoutObjs", new List<GameObject> { Build.Button(facebookButton.gameObject, "LogIn").gameObject });

            LoadingScreen loading = Build.Add<LoadingScreen>(canvas, "LoadingScreen");
            GameObject screen = Build.Child(loading.gameObject, "Screen", false);
            Build.Label(screen, "Text", "Loading...");
            Field(loading, "_screen", screen);

            facebook.SetActive(true);
            services.SetActive(true);
            rig.SetActive(true);

            // A window (MainScene.Popup) with its sounds and a close button that clicks; its panel is child 1.
            static T MakeWindow<T>(GameObject canvas, string name) where T : global::Window
            {
                T window = Popup<T>(canvas, name, out GameObject panel);
                Field(window, "m_audioIN", Clip("WindowIn"));
                Field(window, "m_audiOut", Clip("WindowOut"));
                Field(Build.Button(panel, "Close").gameObject.AddComponent<ButtonClickSound>(), "m_audioClip", Clip("Click"));
                return window;
            }

            static void LivesWindow<T>(GameObject canvas, string name, GameObject cardPrefab) where T : ManageLivesWindow
            {
                T window = MakeWindow<T>(canvas, name);
                GameObject panel = window.transform.GetChild(1).gameObject;
                Field(window, "m_cardPrefab", cardPrefab);
                Field(window, "m_cardParent", Build.Child(panel, "Cards").transform);
                Field(window, "m_selectAllCheckmark", Build.Child(Build.Button(panel, "SelectAll").gameObject, "Checkmark"));
                Field(window, "m_connectToFacebookButton", Build.Button(panel, "ConnectToFacebook").gameObject);
                Field(window, "m_noFriendsText", Build.Label(panel, "NoFriends", "None of your friends plays yet").gameObject);
            }

            static AudioClip Clip(string name, float length = 1)
            {
                return new AudioClip { name = name, length = length };
            }
        }
    }
}
