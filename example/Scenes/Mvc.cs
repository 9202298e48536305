/*
 * Registers the match level builder under mvc and builds the level. If the level is started by
 * itself, Create first brings in the kept managers and the bank. It then builds three roots: Game,
 * Services and Canvas. The dialogues are linked to each other, to the controller and to the order
 * UI by direct field assignment. The roots are switched on only at the end, once every link is
 * set.
 */
using System.Collections.Generic;
using Bank;
using Ices.Behaviour;
using MVC;
using Spine.Unity;
using UI.Orders;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>
    /// The match level ("mvc"): MVC.Game with its model, view and controller and a few blocks (the
    /// board that drives them is not in these files), the side bar with the orders, the out-of-moves
    /// panels and dialogues, the boost dialogues, the end-of-level dialogues and the coin spawner.
    /// </summary>
    public static class Mvc
    {
        public static void Register()
        {
            Host.Builders["mvc"] = Create;
        }

        private static void Create()
        {
            // Started on its own (not from the splash), the level brings the kept managers it needs.
            if (GameSceneManager.Instance == null)
            {
                Splash.Kept();
            }
            if (BankManager.Instance == null)
            {
                // The bank is made only when BankManager has no instance yet, so one from an
                // earlier scene is reused.
                City.MakeBank();
            }

            GameObject game = Build.Root("Game");
            game.AddComponent<MVC.Game>();
            GameModel model = Build.Add<GameModel>(game, "Model");
            model.Level = 1;
            // Level 1 is in Order mode with two orders: 20 of type 1 and 15 of type 2. The order
            // views below take their starting counts from orderCounts.
            model.levels = new LevelData { mode = "Order", orderCounts = new[] { 20, 15 }, orderTypes = new[] { 1, 2 } };
            GameView view = Build.Add<GameView>(game, "View");
            GameController controller = Build.Add<GameController>(game, "Controller");
            GameObject board = Build.Child(game, "Board");
            // BlocksData is static on GameView, so it is cleared before Block adds this build's
            // four blocks. Without the clear, a rebuilt level would also keep the blocks from the
            // earlier one.
            GameView.BlocksData.Clear();
            // The gem types are Gem 1, LineGem 2 with the Vertical tag, SquareGem 1 tagged pink,
            // and ColorGem 8. The plain and color gems get empty tags.
            Block<BaseGemBehaviour>(board, "Gem", 1, string.Empty);
            Block<LineMatchGemBehaviour>(board, "LineGem", 2, LineMatchGemBehaviour.Vertical);
            Block<SquareGemBehaviour>(board, "SquareGem", 1, "pink");
            Block<ColorMatchGemBehaviour>(board, "ColorGem", 8, string.Empty);
            // A fifth skeleton carries test_animation. It does not go through Block, so it never
            // enters BlocksData.
            Skeleton(Build.Child(board, "TestAnimation")).gameObject.AddComponent<test_animation>();

            GameObject services = Build.Root("Services");
            services.AddComponent<SoundManager>();
            services.AddComponent<LifeManager>();
            AudioManager audio = services.AddComponent<AudioManager>();
            // There are seven sounds, each with a new clip named after the sound.
            foreach (string sound in new[] { "ShowDialog", "HideDialog", "Win Sound", "CoinCollect", "ConeCollect", "order", "ScoopNumber" })
            {
                audio.Sounds.Add(new Sound { name = sound, clip = new AudioClip { name = sound } });
            }

            GameObject canvas = Build.Root("Canvas");
            GameObject hud = Build.Child(canvas, "HUD");
            view.CoinsText = Build.Label(hud, "Coins", "0");
            string[] boosts = System.Enum.GetNames(typeof(BoostData.BoostType));
            // There is one label per BoostType name, in the order Enum.GetNames gives, which is by
            // underlying value. Each label is named after its boost and starts at 0.
            view.BoostCounts = System.Array.ConvertAll(boosts, b => Build.Label(hud, b, "0"));
            GameObject attractor = Build.Child(hud, "CoinAttractor");
            // CoinAttractor sits at (400, 800) inside the HUD and becomes the coin spawner's
            // attractor at the end.
            attractor.transform.localPosition = new Vector3(400, 800, 0);

            GameObject sideBar = Build.Child(canvas, "SideBar");
            sideBar.AddComponent<Animation>();
            LevelBox levelBox = Build.Add<LevelBox>(sideBar, "LevelBox");
            levelBox.model = model;
            levelBox.levelText = Build.Label(levelBox.gameObject, "Level");
            OrderUi orders = Build.Add<OrderUi>(sideBar, "Orders");
            orders.OrderContainerView = Build.Add<OrderContainerView>(orders.gameObject, "Container");
            orders.OrderContainerView.views = new OrderView[2];
            // There is one order view per entry of orderCounts, and their Count labels start at 20
            // and 15. The loop bound of 2 needs at least two counts, or the index throws.
            for (int i = 0; i < 2; i++)
            {
                OrderView order = Build.Add<OrderView>(orders.OrderContainerView.gameObject, "Order" + (i + 1));
                order.Count = Build.Label(order.gameObject, "Count", model.levels.orderCounts[i].ToString());
                orders.OrderContainerView.views[i] = order;
            }
            Build.Add<CollectContainer>(sideBar, "Collect");
            GameObject scoop = Build.Child(canvas, "ScoopButton");
            scoop.AddComponent<Animator>().enabled = false;
            scoop.AddComponent<scoopButton>();

            EndOfMovesDialogue endOfMoves = Build.Add<EndOfMovesDialogue>(canvas, "EndOfMoves");
            // Panel builds the hidden Container with its subscription offer and writes the offer
            // straight into the dialogue's SubscriptionView field.
            GameObject panel = Panel(endOfMoves.gameObject, out endOfMoves.SubscriptionView);
            endOfMoves.Container = panel.transform;
            endOfMoves.collected = Build.Label(panel, "Collected");
            endOfMoves.timerField = Build.Label(panel, "Timer");
            endOfMoves.freeButton = Build.Button(panel, "FreeButton");
            endOfMoves.freeContainer = Build.Label(panel, "Free", "Free boost").transform;
            endOfMoves.adsContaier = Build.Child(panel, "Ads").transform;
            // Only the end-of-moves panel has collected and watch-video texts; the out-of-moves
            // panel below has freeText instead.
            endOfMoves.watchVideoText = Build.Label(endOfMoves.adsContaier.gameObject, "WatchVideo", "Watch a video");

            OutOfMovesDialogue outOfMoves = Build.Add<OutOfMovesDialogue>(canvas, "OutOfMoves");
            panel = Panel(outOfMoves.gameObject, out outOfMoves.SubscriptionView);
            outOfMoves.Container = panel.transform;
            outOfMoves.timerField = Build.Label(panel, "Timer");
            outOfMoves.freeButton = Build.Button(panel, "FreeButton");
            outOfMoves.freeContainer = Build.Label(panel, "Free", "Free boost").transform;
            outOfMoves.freeText = Build.Label(panel, "FreeText");
            outOfMoves.adsContaier = Build.Child(panel, "Ads").transform;

            ShopWindow shop = Build.Add<ShopWindow>(canvas, "Shop");

            // The try-again dialogue starts inactive and is referenced by the moves dialogue, the
            // order UI and the end-game dialogue.
            TryAgainDialogue tryAgain = Build.Add<TryAgainDialogue>(canvas, "TryAgain", false);
            OutOfMovesDialogue_new moves = Dialogue<OutOfMovesDialogue_new>(canvas, "MovesDialog");
            moves.OpenAnimation = "MovesOpen";
            moves.CloseAnimation = "MovesClose";
            moves.shop = shop;
            moves.TryAgainScreen = tryAgain.gameObject;
            moves.PriceForMovesText = Build.Label(moves.gameObject, "Price");
            moves.Moves1Screen = Build.Child(moves.gameObject, "Moves1");
            moves.Moves2Screen = Build.Child(moves.gameObject, "Moves2");
            moves.Moves2ScreenText = Build.Label(moves.Moves2Screen, "Bought");
            orders.OutOfMovesDialogue = moves.gameObject;
            orders.TryAgainDialogue = tryAgain.gameObject;
            // EndGameDialogue shares the try-again object. Its MoveToScene is MainScene, the name
            // the main scene builder is registered under.
            EndGameDialogue endGame = tryAgain.gameObject.AddComponent<EndGameDialogue>();
            endGame.NoMovesDialog = moves;
            endGame.TryAgainDialog = tryAgain;
            endGame.MoveToScene = "MainScene";

            OutOfBoostDialogue boost = Dialogue<OutOfBoostDialogue>(canvas, "BoostDialog");
            boost.OpenAnimation = "BoostOpen";
            boost.CloseAnimation = "BoostClose";
            boost.Controller = controller;
            // The rocket boost has 3 uses and unlocks at level 2.
            boost.Data = new BoostData { Type = BoostData.BoostType.Rocket, Icon = Build.Sprite("Rocket"), Description = "Clears a line", amount = 3, LevelUnlocked = 2 };

            UnlockBoostWindow unlock = Build.Add<UnlockBoostWindow>(canvas, "UnlockBoost");
            unlock.boostsData.Add(new BoostData { Type = BoostData.BoostType.AddMoves, Icon = Build.Sprite("AddMoves"), Description = "Five more moves", amount = 3, LevelUnlocked = 1 });
            // The rocket entry is taken from boost.Data, so the unlock window and the boost
            // dialogue hold the same values. The list runs by unlock level: 1, 2, 6.
            unlock.boostsData.Add(boost.Data);
            unlock.boostsData.Add(new BoostData { Type = BoostData.BoostType.Scoop, Icon = Build.Sprite("Scoop"), Description = "Takes one ice cream", amount = 3, LevelUnlocked = 6 });

            GameObject fade = Build.Child(canvas, "FadeScreen", false);
            // The fade screen and its tap text both start hidden.
            LoadNextSceneOnTap onTap = fade.AddComponent<LoadNextSceneOnTap>();
            onTap.TapText = Build.Label(fade, "TapText", "Tap to continue").gameObject;
            onTap.TapText.SetActive(false);
            GameObject gameUi = Build.Child(canvas, "GameUI", false);
            Build.Button(gameUi, "Play");
            AllGoalsCompleteDialogue won = Dialogue<AllGoalsCompleteDialogue>(canvas, "AllGoalsComplete");
            won.OpenAnimation = "GoalsOpen";
            won.CloseAnimation = "GoalsClose";
            // The win dialogue waits a delay of 1 and links to the controller, the orders, the
            // side bar, the game UI, the boost dialogue and the fade screen.
            won.delay = 1;
            won.controller = controller;
            won.Orders = orders;
            won.SideBar = sideBar;
            won.GameUI = gameUi;
            won.BoostWindow = boost.gameObject;
            won.FadeScreen = fade;
            // Well-played, its Stars, the man clapping and the coins group all start hidden. The
            // coins group holds the three count labels.
            won.wellPlayedAnimation = Build.Child(won.gameObject, "WellPlayed", false);
            Build.Child(won.wellPlayedAnimation, "Stars", false);
            won.ManClappingAnimation = Build.Child(won.gameObject, "ManClapping", false);
            won.Coins = Build.Child(won.gameObject, "Coins", false);
            won.CoinsCount = Build.Label(won.Coins, "CoinsCount");
            won.ConesCount = Build.Label(won.Coins, "ConesCount");
            won.LivesCount = Build.Label(won.Coins, "LivesCount");

            GameObject spawnerObject = Build.Child(canvas, "CoinSpawner");
            spawnerObject.AddComponent<AudioSource>();
            coinSpawner spawner = spawnerObject.AddComponent<coinSpawner>();
            spawner.coin = Engine.Prefab("Coin");
            // The coin prefab gets a Rigidbody2D and the coin component. The spawner's own object
            // also carries an AudioSource, added before the spawner.
            spawner.coin.AddComponent<Rigidbody2D>();
            spawner.coin.AddComponent<coin>();
            spawner.explosion = Engine.Prefab("Explosion");
            spawner.attractor = attractor.transform;
            spawner.stack = new AudioClip { name = "CoinStack" };

            // Game, Services and Canvas switch on in that order, and only after every link is set.
            game.SetActive(true);
            services.SetActive(true);
            canvas.SetActive(true);
        }

        /// <summary>
        /// Each block is a child of the board holding a looping idle skeleton, a BlockBehaviour
        /// with the given GemType registered in GameView.BlocksData, and a gem component of type T
        /// linked to the skeleton and tagged. Create never uses the returned gem.
        /// </summary>
        private static T Block<T>(GameObject board, string name, int type, string tag) where T : BaseGemBehaviour
        {
            SkeletonAnimation skeleton = Skeleton(Build.Child(board, name));
            BlockBehaviour block = skeleton.gameObject.AddComponent<BlockBehaviour>();
            block.info.GemType = type;
            GameView.BlocksData.Add(block);
            T gem = skeleton.gameObject.AddComponent<T>();
            gem.Animation = skeleton;
            gem.Tag = tag;
            return gem;
        }

        private static SkeletonAnimation Skeleton(GameObject owner)
        {
            // Each skeleton built here starts on a looping idle animation.
            SkeletonAnimation skeleton = owner.AddComponent<SkeletonAnimation>();
            skeleton.loop = true;
            skeleton.AnimationName = "idle";
            return skeleton;
        }

        // A side panel's sliding container (hidden until it slides in) with its subscription offer.
        private static GameObject Panel(GameObject dialogue, out PurchasableView subscription)
        {
            GameObject container = Build.Child(dialogue, "Container", false);
            subscription = Build.Add<PurchasableView>(container, "Subscription");
            subscription.Price = Build.Label(subscription.gameObject, "Price");
            subscription.BuyButton = Build.Button(subscription.gameObject, "Buy");
            return container;
        }

        // A dialogue that opens and closes with its legacy animations, hidden until shown.
        private static T Dialogue<T>(GameObject canvas, string name) where T : MonoBehaviour
        {
            GameObject dialogue = Build.Child(canvas, name, false);
            dialogue.AddComponent<Animation>();
            return dialogue.AddComponent<T>();
        }
    }
}
