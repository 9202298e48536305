using System.Collections.Generic;
using System.Linq;
using Bank;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>
    /// The city screen: the cities and their buildings (prefabs the controller instantiates), the city
    /// switcher, the upgrade indicator, the bank and the city's dialogues.
    /// </summary>
    public static class City
    {
        // Per city: object name, shown name, transit, and per building its name and the upgrade costs
        // of each level (the last level is the finished building and costs nothing).
        private static readonly (string Id, string Name, string Transit, (string Id, int[] Costs)[] Buildings)[] Cities =
        {
            ("SunnyBay", "Sunny Bay", "Bus", new[] { ("Cafe", new[] { 100, 200, 0 }), ("Bakery", new[] { 150, 300, 0 }), ("IceCreamShop", new[] { 200, 400, 600, 0 }) }),
            ("GreenHills", "Green Hills", "Tram", new[] { ("Library", new[] { 300, 600, 0 }), ("Park", new[] { 400, 800, 1200, 0 }), ("Cinema", new[] { 500, 1000, 0 }) }),
            ("OldPort", "Old Port", "Ferry", new[] { ("Lighthouse", new[] { 800, 1600, 0 }), ("Market", new[] { 1000, 2000, 3000, 0 }) })
        };

        // The store's coin packs (product ids and coins as src/IAP.cs lists them) and the subscription.
        private static readonly (string Id, int Coins)[] CoinPacks =
        {
            ("com.alvevo.icecreams.inapps.coins_1", 1000), ("com.alvevo.icecreams.inapps.coins_2", 5500),
            ("com.alvevo.icecreams.inapps.coins_3", 12000), ("com.alvevo.icecreams.inapps.coins_4", 15000),
            ("com.alvevo.icecreams.inapps.coins_5", 53000), ("com.alvevo.icecreams.inapps.coins_6", 150000)
        };

        /// <summary>
        /// One id serves as both store ids of the subscription; it is public for other scenes.
        /// </summary>
        public const string SubscriptionId = "com.alvevo.icecreams.subscription";

        public static void Register()
        {
            // A later Register under the same name would replace this builder.
            Host.Builders["City"] = Make;
        }

        /// <summary>
        /// The kept bank: the store's coin packs and the subscription. A scene that needs the bank before
        /// the city screen can call this; a second bank gives way to the first.
        /// </summary>
        public static void MakeBank()
        {
            // Packs go in in CoinPacks order, which the bank dialogue's views follow by index.
            // Each pack gives a single coins resource, and one id serves both stores.
            GameObject bank = Build.Root("BankManager");
            BankManager manager = bank.AddComponent<BankManager>();
            manager.InApps = new List<InApp>();
            foreach ((string id, int coins) in CoinPacks)
            {
                manager.InApps.Add(new InApp { GoogleInAppId = id, AppleInAppId = id, Profit = new[] { new Resource { ResourceType = ResourceType.Coins, Count = coins } } });
            }
            manager.Subscription = new Subscription { GoogleInAppId = SubscriptionId, AppleInAppId = SubscriptionId };
            // Switched on only once its lists are filled.
            bank.SetActive(true);
        }

        private static void Make()
        {
            // Started on its own (not from the splash), the city screen brings the kept scene manager and save.
            if (GameSceneManager.Instance == null)
            {
                Splash.Kept();
            }
            // Made on every build of the screen, relying on a second bank giving way to the first.
            MakeBank();

            GameObject root = Build.Root("City");
            Factory factory = Build.Add<Factory>(root, "Factory");
            // One city prefab per Cities entry, in table order.
            factory.CitiesPrefabs = System.Array.ConvertAll(Cities, CityPrefab);
            Services(root);

            CityController controller = Build.Add<CityController>(root, "Cities");
            controller.OverlayContainer = Build.Child(root, "Overlay").transform;
            controller.FadeImage = Build.Add<Image>(root, "Fade");
            // The fade covers a 1080 by 1920 screen and starts a full width (1080) to the right of
            // the root.
            controller.FadeImage.rectTransform.sizeDelta = new Vector2(1080, 1920);
            controller.FadeImage.rectTransform.localPosition = new Vector3(1080, 0, 0);
            controller.Locker = Build.Add<Image>(root, "Locker", false).gameObject;
            controller.PlayButton = Build.Button(root, "Play");
            controller.PrevButton = Build.Button(root, "Prev");
            controller.NextButton = Build.Button(root, "Next");
            controller.Coins = Build.Label(root, "Coins");
            controller.CityPointsPanel = Build.Child(root, "Points");
            // Starts empty for the controller to fill.
            controller.PanelButtons = new List<CityButton>();
            controller.CityButton = CityButtonPrefab();
            controller.UpgradeableIndicatorPrefab = Icon("Upgradeable");
            controller.UpgradeIndicatorPrefab = IndicatorPrefab();
            controller.UpgradeEffect = Icon("UpgradeEffect");
            controller.bankDialoguePrefab = BankPrefab();

            GameObject ui = Build.Child(root, "UI");
            controller.UiLayer = ui;
            controller.Dialogue = Dialogue<ConfirmationDialogue>(ui, "Confirmation");
            controller.Dialogue.Text = Build.Label(controller.Dialogue.gameObject, "Text");
            controller.Dialogue.GPoint = Build.Label(controller.Dialogue.gameObject, "GPoint");
            controller.NotEnoughMoneyDialogue = Dialogue<NotEnoughMoneyDialogue>(ui, "NotEnoughMoney");
            controller.NotEnoughMoneyDialogue.Text = Build.Label(controller.NotEnoughMoneyDialogue.gameObject, "Text", "Not enough coins. Play a level to earn more?");
            controller.unlockDialogue = Dialogue<UnlockDialogue>(ui, "Unlock");
            controller.unlockDialogue.CityName = Build.Label(controller.unlockDialogue.gameObject, "CityName");
            controller.unlockDialogue.TransitName = Build.Label(controller.unlockDialogue.gameObject, "TransitName");
            controller.unlockDialogue.TransitIcon = Build.Add<Image>(controller.unlockDialogue.gameObject, "TransitIcon");

            FriendsDialogue friends = Build.Add<FriendsDialogue>(ui, "Friends", false);
            friends.CloseButton = Build.Button(friends.gameObject, "Close");
            friends.InviteFacebookButton = Build.Button(friends.gameObject, "Invite");
            // The invite button is hidden from the start.
            friends.InviteFacebookButton.gameObject.SetActive(false);
            friends.TotalMoves = Build.Label(friends.gameObject, "TotalMoves");

            SettingsDialogue settings = Build.Add<SettingsDialogue>(ui, "Settings", false);
            settings.CloseButton = Build.Button(settings.gameObject, "Close");
            settings.FacebookButton = Build.Button(settings.gameObject, "Facebook");
            settings.IdText = Build.Label(settings.gameObject, "Id");
            settings.SoundCheckbox = Build.Add<Toggle>(settings.gameObject, "Sound");
            settings.MusicCheckbox = Build.Add<Toggle>(settings.gameObject, "Music");
            settings.RestorePurchaseButton = Build.Button(settings.gameObject, "Restore");
            settings.ConnectFacebookButton = Build.Button(settings.gameObject, "Connect");
            settings.DisconnectButton = Build.Button(settings.gameObject, "Disconnect");

            SettingsDialogueNew compact = Build.Add<SettingsDialogueNew>(ui, "SettingsNew");
            compact.gameObject.AddComponent<Animation>();
            compact.OpenAnimation = "SettingsOpen";
            compact.CloseAnimation = "SettingsClose";

            // Activated only after every reference is set, so the components start with them in
            // place.
            root.SetActive(true);
        }

        // What the city screen's dialogues and sound settings use: the sound players and the texts.
        private static void Services(GameObject root)
        {
            GameObject audio = Build.Child(root, "Audio");
            audio.AddComponent<AudioManager>();
            AudioSource music = Build.Add<AudioSource>(audio, "Music");
            music.gameObject.tag = "BackgroundMusic";
            // Set takes member names as text, so a renamed field in SoundManager is not caught by
            // the compiler.
            Build.Set(audio.AddComponent<SoundManager>(), ("m_backgroundMusic", music));
            Build.Localization(root);
        }

        /// <summary>
        /// Each building gets an Image, one Button as its only interaction and fresh events, so
        /// raising an event never meets null.
        /// </summary>
        private static global::City CityPrefab((string Id, string Name, string Transit, (string Id, int[] Costs)[] Buildings) data)
        {
            GameObject prefab = Engine.Prefab(data.Id);
            global::City city = prefab.AddComponent<global::City>();
            city.Name = data.Name;
            city.CityNotEnoughMoney = new UnityEvent();
            city.Transit = Build.Add<Image>(prefab, data.Transit);
            // The transit image and its sprite both take the transit's name.
            city.Transit.sprite = Build.Sprite(data.Transit);
            city.Buildings = System.Array.ConvertAll(data.Buildings, b =>
            {
                Building building = Build.Add<Building>(prefab, b.Id);
                building.gameObject.AddComponent<Image>();
                building.InteractionButtons = new[] { building.gameObject.AddComponent<Button>() };
                building.UpgradeEvent = new UnityEvent();
                building.NotEnoughtGoldEvent = new UnityEvent();
                // The counter restarts for each building and is raised before use, so sprites run
                // Id_1 to Id_n in level order. Cafe's costs 100, 200 and 0 give Cafe_1, Cafe_2 and
                // Cafe_3.
                int level = 0;
                building.Levels = System.Array.ConvertAll(b.Costs, cost => new BuildingLevel { Cost = cost, Sprite = Build.Sprite(b.Id + "_" + ++level) });
                return building;
            });
            return city;
        }

        private static CityButton CityButtonPrefab()
        {
            GameObject prefab = Engine.Prefab("CityButton");
            prefab.AddComponent<Image>();
            prefab.AddComponent<Button>();
            CityButton button = prefab.AddComponent<CityButton>();
            button.ActiveImage = Build.Add<Image>(prefab, "Active");
            button.ActiveImage.sprite = Build.Sprite("dot_active");
            button.InactiveImage = Build.Add<Image>(prefab, "Inactive");
            button.InactiveImage.sprite = Build.Sprite("dot");
            return button;
        }

        private static GameObject Icon(string name)
        {
            GameObject prefab = Engine.Prefab(name);
            prefab.AddComponent<Image>().sprite = Build.Sprite(name);
            return prefab;
        }

        // The indicator over a selected building: a marker layout per level count, the price and the button.
        private static UpgradeIndicator IndicatorPrefab()
        {
            GameObject prefab = Engine.Prefab("UpgradeIndicator");
            prefab.AddComponent<Image>();
            prefab.AddComponent<Button>();
            UpgradeIndicator indicator = prefab.AddComponent<UpgradeIndicator>();
            // Raised 120 above its anchor.
            indicator.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
            // Layouts for 3 and 4 levels, the level counts that the Cities table uses.
            indicator.Levels = new[] { 3, 4 }.Select(count =>
            {
                UpgradeIndicatorContainer container = Build.Add<UpgradeIndicatorContainer>(prefab, "Levels" + count);
                container.gameObject.AddComponent<Image>();
                container.Levels = Enumerable.Range(1, count).Select(i => Build.Add<Image>(container.gameObject, "Level" + i)).ToArray();
                return container;
            }).ToArray();
            indicator.Price = Build.Label(prefab, "Price");
            indicator.UpgradeButton = Build.Button(prefab, "Upgrade");
            return indicator;
        }

        // The bank: one view per coin pack (BankController pairs Views[i] with BankManager.InApps[i]).
        private static BankDialogue BankPrefab()
        {
            GameObject prefab = Engine.Prefab("Bank");
            BankDialogue dialogue = prefab.AddComponent<BankDialogue>();
            // Pack1 onward, one view per CoinPacks entry, so the count follows the table.
            prefab.AddComponent<BankController>().Views = Enumerable.Range(1, CoinPacks.Length).Select(i =>
            {
                PurchasableView view = Build.Add<PurchasableView>(prefab, "Pack" + i);
                view.Count = Build.Label(view.gameObject, "Count");
                view.Price = Build.Label(view.gameObject, "Price");
                view.BuyButton = Build.Button(view.gameObject, "Buy");
                return view;
            }).ToArray();
            return dialogue;
        }

        private static T Dialogue<T>(GameObject ui, string name) where T : BaseDialogue
        {
            // Built switched off, with Yes and No buttons.
            T dialogue = Build.Add<T>(ui, name, false);
            dialogue.YesButton = Build.Button(dialogue.gameObject, "Yes");
            dialogue.NoButton = Build.Button(dialogue.gameObject, "No");
            return dialogue;
        }
    }
}
