/*
 * Checks the match level's out-of-moves flow, coin purchases of moves and boosts, the win and loss
 * exits, the boost unlock panel, gem animations and coin pickups, plus the logo and menu scenes
 * that lead into the level. Tests load a scene with the host's "scene" command and act through
 * "call", "click" and "tap". They wait 1 to 1.5 s of simulated time wherever a panel slides in or
 * out. Coins are written through SaveManager so PlayerPrefs and its in-memory data agree, and
 * results are read from both, from GameStatus and from the scene's text.
 */
using System;
using System.Linq;
using Example;
using Game.Data;
using MVC;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The match level's panels and dialogues ("mvc" scene), the logo and the menu.</summary>
    public class MatchTests : GameTest
    {
        /// <summary>
        /// Looked up on every use, so it always reaches the model of the scene currently loaded.
        /// </summary>
        private static GameModel Model => Get<GameModel>("Game/Model");

        // The level once the out-of-moves panels have found the game status and the store ready.
        private static void Level(int moves, int boosts)
        {
            // Precondition: the game status and store are ready before the level loads. Boosts and
            // moves are set only after the 0.2 s load.
            Assert.True(GameStatus.IsReady());
            Host.Execute("scene mvc");
            Host.Execute("wait 0.2");
            GameStatus.Boosts = boosts;
            GameStatus.CurrentMoves = moves;
        }

        private static void Show(string path)
        {
            Find(path).SetActive(true);
            // 1.5 s covers the dialogue's show animation.
            Host.Execute("wait 1.5");
        }

        /// <summary>
        /// Goes through SaveManager.SaveInt, which writes PlayerPrefs at once, so code reading
        /// either source sees the same amount.
        /// </summary>
        private static void Coins(int coins) => Host.Execute("call SaveManager SaveInt CoinsAmount " + coins);

        [Fact]
        public void OutOfMovesPanelSlidesInAtFallEndAndFreeBoostRestoresMoves()
        {
            // One move and one boost: dropping to zero shows the out-of-moves panel offering one
            // free acceleration.
            Level(1, 1);
            Assert.False(Find("Canvas/EndOfMoves/Container").activeSelf);

            // DecMoves brings moves to 0. The end-of-moves panel waits for FinishFallEvent, so
            // after 1 s only the out-of-moves panel is in.
            Host.Execute("call Game.Data.GameStatus DecMoves False");
            Host.Execute("wait 1");
            Assert.False(Find("Canvas/EndOfMoves/Container").activeSelf);
            Assert.True(Find("Canvas/OutOfMoves/Container").activeSelf);
            Assert.Equal("Free acceleration: 1", Text("Canvas/OutOfMoves/Container/FreeText"));
            Host.Execute("call HSM FinishFallEvent");
            Host.Execute("wait 1.5");
            Assert.True(Find("Canvas/EndOfMoves/Container").activeSelf);
            // Each order line reads collected/needed, here 0 of 20 and 0 of 15.
            Assert.Equal("Collected 0/20\nCollected 0/15\n", Text("Canvas/EndOfMoves/Container/Collected"));
            Assert.StartsWith("+10 moves: ", Text("Canvas/EndOfMoves/Container/Timer"));
            Assert.True(Find("Canvas/EndOfMoves/Container/Free").activeSelf);

            // The free button spends the boost (1 → 0) and sets 10 moves. The end panel slides
            // out, while the out-of-moves panel leaves only at the next fall end.
            Host.Execute("click Canvas/EndOfMoves/Container/FreeButton");
            Assert.Equal(0, GameStatus.Boosts);
            Assert.Equal(10, GameStatus.CurrentMoves);
            Host.Execute("wait 1.5");
            Assert.False(Find("Canvas/EndOfMoves/Container").activeSelf);
            Assert.True(Find("Canvas/OutOfMoves/Container").activeSelf);
            Host.Execute("call HSM FinishFallEvent");
            Host.Execute("wait 1.5");
            Assert.False(Find("Canvas/OutOfMoves/Container").activeSelf);

            // Moves restored before the fall end: the queued slide-in is dropped.
            GameStatus.CurrentMoves = 0;
            // Moves go to 0 and back to 10 before the fall ends, so nothing is shown at
            // FinishFallEvent.
            GameStatus.CurrentMoves = 10;
            Host.Execute("call HSM FinishFallEvent");
            Host.Execute("wait 1.5");
            Assert.False(Find("Canvas/EndOfMoves/Container").activeSelf);

            // Panels resting at X 300: a show while they are in keeps them there.
            SceneManager.LoadScene("mvc");
            // Set before the 0.2 s wait, so the panels start at X 300. Neither of the two show
            // rounds that follow may move them.
            Find("Canvas/EndOfMoves/Container").transform.localPosition = new Vector3(300, 0, 0);
            Find("Canvas/OutOfMoves/Container").transform.localPosition = new Vector3(300, 0, 0);
            Host.Execute("wait 0.2");
            for (int i = 0; i < 2; i++)
            {
                GameStatus.CurrentMoves = 0;
                Host.Execute("call HSM FinishFallEvent");
                Host.Execute("wait 1.5");
            }
            Assert.Equal(300, Find("Canvas/EndOfMoves/Container").transform.localPosition.x);
            Assert.Equal(300, Find("Canvas/OutOfMoves/Container").transform.localPosition.x);
        }

        [Fact]
        public void OutOfMovesAdSubscriptionAndIdleRules()
        {
            // With no moves and no boosts, the ad button is offered instead of a free boost.
            Level(0, 0);
            Host.Execute("call HSM FinishFallEvent");
            Host.Execute("wait 1.5");
            Assert.True(Find("Canvas/EndOfMoves/Container/Ads/WatchVideo").activeSelf);

            // The subscription offer goes to the store, which answers unpaid.
            Host.Execute("click Canvas/EndOfMoves/Container/Subscription/Buy");
            Host.Execute("wait 0.5");
            // After the store answers unpaid, moves stay 0 and no subscription time is added.
            Assert.Equal(0, GameStatus.CurrentMoves);
            Assert.True(GameStatus.SubscriptionTill < DateTime.Now.AddDays(1));

            // With no boost left a finished ad restores the moves (the game status initialises the ads on its first wake).
            AdManager.Init();
            Host.Execute("wait 0.1");
            // With no boost left, the free button plays an ad whose end adds 10 moves.
            Host.Execute("click Canvas/EndOfMoves/Container/FreeButton");
            Assert.Equal(10, GameStatus.CurrentMoves);

            GameStatus.CurrentMoves = 0;
            // FakeSubscription grants more than 27 days and also restores the 10 moves.
            Host.Execute("call Canvas/EndOfMoves FakeSubscription");
            Assert.True(GameStatus.SubscriptionTill > DateTime.Now.AddDays(27));
            Assert.Equal(10, GameStatus.CurrentMoves);

            GameController controller = Get<GameController>("Game/Controller");
            // WaitForIdle keeps yielding while the state machine is in Fall and finishes once it
            // is Idle. The iterator is stepped by hand here.
            controller.hsm.CurrentState = HSM.State.Fall;
            var wait = Get<EndOfMovesDialogue>("Canvas/EndOfMoves").WaitForIdle();
            Assert.True(wait.MoveNext());
            controller.hsm.CurrentState = HSM.State.Idle;
            Assert.False(wait.MoveNext());

            // Out of moves, the order UI opens the dialogue only while the level is not won.
            controller.Win = true;
            // With Win set, OnOutOfMoves opens no moves dialogue.
            Host.Execute("call Canvas/SideBar/Orders OnOutOfMoves");
            Host.Execute("wait 1.5");
            Assert.False(Find("Canvas/MovesDialog").activeSelf);
        }

        [Fact]
        public void MoreMovesForCoinsRiseInPriceAndMakeSpecials()
        {
            Host.Execute("scene mvc");
            // 2500 coins: the first 5 moves cost 900 (2500 → 1600), the second 5 cost 1200 (1600 →
            // 400).
            Coins(2500);
            Host.Execute("call Canvas/SideBar/Orders OnOutOfMoves");
            Host.Execute("wait 1.5");
            Assert.Equal("900", Text("Canvas/MovesDialog/Price"));
            Assert.True(Find("Canvas/MovesDialog/Moves1").activeSelf);

            // AddMoves 5 sets moves to 5 and takes the price. The dialogue closes after its 1.5 s
            // animation.
            Host.Execute("call Canvas/MovesDialog AddMoves 5");
            Assert.Equal(5, GameStatus.CurrentMoves);
            Assert.Equal(1600, PlayerPrefs.GetInt("CoinsAmount"));
            Host.Execute("wait 1.5");
            Assert.False(Find("Canvas/MovesDialog").activeSelf);

            Host.Execute("call Canvas/SideBar/Orders OnOutOfMoves");
            Host.Execute("wait 1.5");
            Assert.Equal("1200", Text("Canvas/MovesDialog/Price"));
            // The second offer shows one earlier purchase and the higher price.
            Assert.Equal("1", Text("Canvas/MovesDialog/Moves2/Bought"));
            Host.Execute("call Canvas/MovesDialog AddMoves 5");
            Assert.Equal(400, PlayerPrefs.GetInt("CoinsAmount"));
            // PlayerPrefs and SaveManager's data both hold 400.
            Assert.Equal(400, SaveManager.instance.m_intsData[SaveData.CoinsAmount]);
            // The second purchase also puts exactly one block of GemType 7 on the board.
            Assert.Single(GameView.BlocksData, b => b.info.GemType == 7);
        }

        [Fact]
        public void MoreMovesWithoutCoinsOpensTheShopInstead()
        {
            Host.Execute("scene mvc");
            // With zero coins, AddMoves opens the shop. The moves dialogue stays open, and moves
            // and coins stay at 0.
            GameStatus.CurrentMoves = 0;
            Show("Canvas/MovesDialog");
            Host.Execute("call Canvas/MovesDialog AddMoves 5");
            Host.Execute("wait 1.5");
            Assert.True(Find("Canvas/Shop/m_window").activeSelf);
            Assert.True(Find("Canvas/MovesDialog").activeSelf);
            Assert.Equal(0, GameStatus.CurrentMoves);
            Assert.Equal(0, PlayerPrefs.GetInt("CoinsAmount"));
        }

        [Fact]
        public void BoostsForCoinsAndThreeWhenTheShopCloses()
        {
            Host.Execute("scene mvc");
            // AddBoost takes 1000 of the 1500 coins (→ 500), counts one rocket and updates the
            // HUD.
            Coins(1500);
            Show("Canvas/BoostDialog");
            Assert.Equal("x3", Text("Canvas/BoostDialog/Amoun"));
            Host.Execute("call Canvas/BoostDialog AddBoost 1");
            OutOfBoostDialogue dialog = Get<OutOfBoostDialogue>("Canvas/BoostDialog");
            // The dialogue's Data is the very object held in GameModel.startBoost.
            Assert.Same(dialog.Data, GameModel.startBoost);
            Assert.Equal(1, PlayerPrefs.GetInt("RocketCount"));
            Assert.Equal(500, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.Equal("1", Text("Canvas/HUD/Rocket"));
            Host.Execute("wait 1.5");
            Assert.False(dialog.gameObject.activeSelf);

            Show("Canvas/BoostDialog");
            Host.Execute("call Canvas/BoostDialog AddBoost 1");
            // 500 coins are too few, so the shop opens. With 3000 coins set, closing the shop
            // completes the purchase: rockets go from 1 to 4 and coins from 3000 to 2000.
            Assert.True(Find("Canvas/Shop/m_window").activeSelf);
            Coins(3000);
            Host.Execute("call Canvas/Shop Close");
            Host.Execute("wait 1");
            Assert.Equal(4, PlayerPrefs.GetInt("RocketCount"));
            Assert.Equal(2000, SaveManager.instance.m_intsData[SaveData.CoinsAmount]);
        }

        [Fact]
        public void LevelWonCountsAndSavesTheRewardsThenATapLoadsTheNextScene()
        {
            Host.Execute("scene mvc");
            Host.Execute("wait 1.5");
            Coins(50);
            // Level 6 with 50 saved coins. Showing the win panel counts 100 collected coins, while
            // the panel still shows the 50 saved.
            Model.Level = 6;
            Show("Canvas/AllGoalsComplete");
            Assert.Equal(100, Model.coinsCollected);
            Assert.Equal("100", Text("Canvas/HUD/Coins"));
            Assert.Equal("50", Text("Canvas/AllGoalsComplete/Coins/CoinsCount"));
            Assert.True(Find("Canvas/AllGoalsComplete/Coins").activeSelf);
            // The orders sidebar and the collect panel are hidden while the win panel is up.
            Assert.False(Find("Canvas/SideBar/Orders/Container").activeSelf);
            Assert.False(Find("Canvas/SideBar/Collect").activeSelf);

            // GameOver and isCloseToDestroy let the reward run within the 11 s wait: 50 + 100 =
            // 150 coins and one cone are saved, and the boost dialogue opens.
            Get<GameController>("Game/Controller").GameOver = true;
            Get<GameView>("Game/View").isCloseToDestroy = true;
            Host.Execute("wait 11");
            Assert.Equal(150, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.Equal(1, PlayerPrefs.GetInt("ConesAmount"));
            Assert.Equal("150", Text("Canvas/AllGoalsComplete/Coins/CoinsCount"));
            Assert.Equal("1", Text("Canvas/AllGoalsComplete/Coins/ConesCount"));
            Assert.True(Find("Canvas/BoostDialog").activeSelf);
            Assert.False(Find("Canvas/FadeScreen/TapText").activeSelf);

            // The tap prompt appears only after TakeBoostButton, and the tap then loads
            // "MainScene".
            Host.Execute("call Canvas/AllGoalsComplete TakeBoostButton");
            Host.Execute("wait 0.1");
            Assert.True(Find("Canvas/FadeScreen/TapText").activeSelf);
            Host.Execute("tap 10 10");
            Host.Execute("wait 0.2");
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LevelLostSpendsALifeClosesTheDialoguesAndLeaves()
        {
            Host.Execute("scene mvc");
            Host.Execute("call Canvas/SideBar/Orders OnOutOfMoves");
            Host.Execute("wait 1.5");
            // Closing the moves dialogue without buying opens try-again; the moves dialogue
            // finishes sliding out 1.5 s later.
            Host.Execute("call Canvas/MovesDialog Close");
            Assert.True(Find("Canvas/TryAgain").activeSelf);
            Host.Execute("wait 1.5");
            Assert.False(Find("Canvas/MovesDialog").activeSelf);

            // Exiting spends a life (5 → 4), resets NextDialogue to -1, marks a match as played,
            // closes the panel and loads "MainScene".
            Host.Execute("call Canvas/TryAgain ExitButton");
            Assert.Equal(4, PlayerPrefs.GetInt("LivesAmount"));
            Assert.Equal(-1, PlayerPrefs.GetInt("NextDialogue"));
            Assert.Equal(1, PlayerPrefs.GetInt("PlayedMatchGame"));
            Assert.False(Find("Canvas/TryAgain").activeSelf);
            Host.Execute("wait 0.2");
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void WithTheLastLifeClosingSpendsItAndOpensTheLivesWindow()
        {
            // One life left, with the next one 30 minutes away. Closing spends it (1 → 0) and
            // flags the lives window in the saved data before going to "MainScene".
            PlayerPrefs.SetInt("LivesAmount", 1);
            PlayerPrefs.SetString("NextLifeTime", DateTime.Now.AddMinutes(30).ToString());
            Host.Execute("scene mvc");
            Show("Canvas/MovesDialog");
            Host.Execute("call Canvas/MovesDialog Close");
            Assert.Equal(0, PlayerPrefs.GetInt("LivesAmount"));
            Assert.Equal(1, SaveManager.instance.m_intsData[SaveData.OpenLivesWindow]);
            Host.Execute("wait 0.2");
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BoostUnlockedAtTheLevelShowsWithTheLevelNumberAndScoopOnLevelSix()
        {
            PlayerPrefs.SetInt("NextLevel", 6);
            Host.Execute("scene mvc");
            // With NextLevel at 6, the level box reads "1" and the unlock panel shows the
            // five-moves boost. The scoop button animates and the service audio plays.
            Assert.Equal("1", Text("Canvas/SideBar/LevelBox/Level"));
            Assert.Equal("Five more moves", Text("Canvas/UnlockBoost/description"));
            Assert.Equal("AddMoves", Get<Image>("Canvas/UnlockBoost/Icon").sprite.name);
            Assert.True(Get<Animator>("Canvas/ScoopButton").enabled);
            Assert.True(Get<AudioSource>("Services/Source").isPlaying);

            // At level 3, showing the unlock panel turns it straight off again.
            Model.Level = 3;
            Find("Canvas/UnlockBoost").SetActive(false);
            Show("Canvas/UnlockBoost");
            Assert.False(Find("Canvas/UnlockBoost").activeSelf);
        }

        [Fact]
        public void GemsPlayTheirAnimationsAndAColourMatchFindsItsType()
        {
            Host.Execute("scene mvc");
            BaseGemBehaviour gem = Get<BaseGemBehaviour>("Game/Board/Gem");
            // Gives the name of the animation on track 0, or null when that track is empty.
            Func<BaseGemBehaviour, string> playing = g => g.Animation.state.GetCurrent(0)?.Animation.Name;
            gem.SelectBlock(true);
            Assert.Equal("active", playing(gem));
            gem.SelectBlock(false);
            Assert.Equal("idle", playing(gem));
            // Selecting again after the tracks are cleared still plays "active".
            gem.Animation.state.ClearTracks();
            gem.SelectBlock(true);
            Assert.Equal("active", playing(gem));
            gem.SelectBlock(false);
            // Blast plays "blast" and moves the gem to z 200; Appear brings "idle" back within 0.1
            // s.
            gem.Blast();
            Assert.Equal("blast", playing(gem));
            Assert.Equal(200, gem.transform.position.z);
            gem.Appear();
            Host.Execute("wait 0.1");
            Assert.Equal("idle", playing(gem));

            LineMatchGemBehaviour line = Get<LineMatchGemBehaviour>("Game/Board/LineGem");
            Host.Execute("wait 1.1");
            Assert.Equal("idle_vertical", playing(line));
            // With a tag other than Vertical, selecting and deselecting leaves track 0 empty.
            line.Tag = "Cross";
            line.SelectBlock(true);
            line.SelectBlock(false);
            Assert.Null(playing(line));
            // Back on Vertical, Appear plays "appear_vertical", followed by "idle_vertical" after
            // 1.1 s.
            line.Tag = LineMatchGemBehaviour.Vertical;
            line.Appear();
            Assert.Equal("appear_vertical", playing(line));
            Host.Execute("wait 1.1");
            Assert.Equal("idle_vertical", playing(line));

            SquareGemBehaviour square = Get<SquareGemBehaviour>("Game/Board/SquareGem");
            Assert.Equal("pink", square.Animation.skeleton.Skin);

            // With null and zero arguments, the colour gem returns the board's "Gem" and
            // "SquareGem".
            var matched = Get<Ices.Behaviour.ColorMatchGemBehaviour>("Game/Board/ColorGem").GetMatchBlocks(null, null, 0, 0);
            Assert.Equal(new[] { "Gem", "SquareGem" }, matched.Select(b => b.name));

            // Each call on TestAnimation toggles its animation between "active" and "idle".
            Host.Execute("call Game/Board/TestAnimation _");
            Assert.Equal("active", Get<SkeletonAnimation>("Game/Board/TestAnimation").AnimationName);
            Host.Execute("call Game/Board/TestAnimation _");
            Assert.Equal("idle", Get<SkeletonAnimation>("Game/Board/TestAnimation").AnimationName);
        }

        [Fact]
        public void ABurstOfCoinsFliesToTheAttractorAndIsCounted()
        {
            Host.Execute("scene mvc");
            Host.Execute("wait 0.5");
            // Counted 0.5 s after load: one or two coins have spawned as root objects.
            int burst = Engine.Roots.Count(r => r.name == "Coin(Clone)");
            Assert.InRange(burst, 1, 2);
            Host.Execute("wait 1.5");
            // After 1.5 s more, every coin is gone from the roots, and each one has added one to
            // the collected count and to the HUD.
            Assert.DoesNotContain(Engine.Roots, r => r.name == "Coin(Clone)");
            Assert.Equal(burst, Model.coinsCollected);
            Assert.Equal(burst.ToString(), Text("Canvas/HUD/Coins"));
        }

        /// <summary>
        /// The logo reaches the level by waiting and the menu by a tap; both must load "mvc"
        /// together with its model.
        /// </summary>
        [Theory]
        [InlineData("Logo", "wait 0.1")]
        [InlineData("Menu", "tap 5 5")]
        public void LogoAndMenuOpenTheMatchLevel(string scene, string action)
        {
            Host.Execute("scene " + scene);
            Host.Execute(action);
            Host.Execute("wait 0.2");
            Assert.Equal("mvc", SceneManager.GetActiveScene().name);
            Assert.NotNull(Find("Game/Model"));
        }
    }
}
