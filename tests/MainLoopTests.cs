/*
 * Drives the main loop from the Splash scene through the start screen into the main scene by
 * sending text commands to Host, then checks scene objects with Engine.Find and saved values with
 * PlayerPrefs. Enter seeds a save state and presses Start, so most tests begin in the main scene
 * with chosen values. Restart wipes PlayerPrefs and resets the engine, so a second scenario inside
 * the same test runs from a blank state. The tests cover start routing, the lives countdown and
 * refill, the level window, round rewards, the HUD and a hand-built animation sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainLoopTests : GameTest
    {
        // Starts the game with these saved values, as a player does: splash, start screen, StartButton.
        private static void Enter(params (string key, object value)[] saved)
        {
            // Seeding comes first so that the splash, the start screen and the main scene all read
            // these values when they load.
            Save(saved);
            Host.Execute("scene Splash");
            // One second matches what the first test checks: by then the loading bar is full and
            // the start screen is showing, so StartButton has a target.
            Host.Execute("wait 1");
            Host.Execute("call StartScreenController StartButton");
            Host.Execute("wait 0.2");
        }

        private static void Restart()
        {
            // Both steps are needed: deleting the prefs alone would leave live objects from the
            // last scenario in the engine, and resetting alone would leave the old saves to be
            // read on the next splash.
            PlayerPrefs.DeleteAll();
            Engine.Reset();
        }

        /// <summary>
        /// A window counts as open only when its inner Window child is active, not merely its root
        /// under Canvas.
        /// </summary>
        private static bool Open(string window) => Engine.Find("Canvas/" + window + "/Window").activeSelf;

        [Fact]
        public void SplashLoadsTheStartScreenAndStartEntersTheGame()
        {
            Host.Execute("scene Splash");
            Host.Execute("wait 1");
            // After one second the bar reads exactly 1 and the Splash root is hidden, yet its
            // video child is still active until the next wait.
            Assert.Equal(1f, Engine.Find("Splash/LoadingBar").GetComponent<Image>().fillAmount);
            Assert.False(Engine.Find("Splash").activeSelf);
            Assert.True(Engine.Find("Canvas/StartScreen/PlayButton").activeSelf);
            Assert.True(Engine.Find("Canvas/StartScreen/FacebookButton").activeSelf);
            Assert.True(Engine.Find("Splash/SplashVideo").activeSelf);
            Host.Execute("wait 2");
            Assert.False(Engine.Find("Splash/SplashVideo").activeSelf);

            // With no FirstGame flag saved, Start leaves the main menu at once, and after 0.2 s
            // the intro video is playing.
            Host.Execute("call StartScreenController StartButton");
            Assert.False(GameSceneManager.Instance.m_isMainMenu);
            Host.Execute("wait 0.2");
            Assert.False(Engine.Find("Canvas/StartScreen").activeSelf);
            Assert.True(VideoManager.instance.m_isPlayingVideo);

            // A kept Facebook id: no sign-in button.
            Restart();
            // FB_ID is set before the splash runs, so the start screen reads it on load and hides
            // only the sign-in button.
            PlayerPrefs.SetString("FB_ID", "10");
            Host.Execute("scene Splash");
            Host.Execute("wait 1");
            Assert.True(Engine.Find("Canvas/StartScreen/PlayButton").activeSelf);
            Assert.False(Engine.Find("Canvas/StartScreen/FacebookButton").activeSelf);
        }

        [Fact]
        public void FirstGamePlaysTheIntroThenTheFirstSequenceAndItsDialogue()
        {
            // No saves means a brand-new player, so the intro video plays first and the first
            // sequence follows.
            Enter();
            Host.Execute("wait 4.5");
            // By 4.5 s the video manager has switched itself off; two seconds later the first
            // sequence has placed Grandpa at x 2, z 3, facing 180 degrees.
            Assert.False(VideoManager.instance.gameObject.activeSelf);
            Host.Execute("wait 2");
            Transform grandpa = Engine.Find("World/Grandpa").transform;
            Assert.Equal(2, grandpa.position.x, 3);
            Assert.Equal(3, grandpa.position.z, 3);
            Assert.Equal(180, grandpa.localEulerAngles.y);
            // The sequence stores NextDialogue 0, and -1 is the fallback here, so a missing key
            // fails the check rather than passing.
            Assert.Equal(0, PlayerPrefs.GetInt("NextDialogue", -1));
            Host.Execute("wait 4");
            Assert.Equal("Welcome to the town! I am Grandpa.", Text("Canvas/Dialogue/m_text"));
        }

        [Fact]
        public void StartRoutesByTheSavedState()
        {
            // Back from the first round: the HUD at once, the flag cleared.
            Enter(("PlayedMatchGame", 1));
            // A y of 0 on the coins row is the shown HUD position; the HUD test below moves it to
            // 150 when hidden.
            Assert.Equal(0, Engine.Find("Canvas/HUD/Coins").GetComponent<RectTransform>().anchoredPosition.y);
            // The flag is cleared on entry, so a later start does not take this route again.
            Assert.Equal(0, PlayerPrefs.GetInt("PlayedMatchGame"));

            // Back from a round on level 3: the HUD, then the task window.
            Restart();
            // With FirstGame set and level 3 saved, the return from a round shows the HUD and,
            // half a second later, the task window.
            Enter(("FirstGame", 1), ("PlayedMatchGame", 1), ("NextLevel", 3));
            Host.Execute("wait 0.5");
            Assert.True(Open("TaskWindow"));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayedMatchGame"));

            // A pending dialogue plays.
            Restart();
            Enter(("FirstGame", 1), ("NextDialogue", 2), ("NextLevel", 3));
            // An active m_screenTouch means the pending dialogue 2 has started.
            Assert.True(Engine.Find("Canvas/Dialogue/m_screenTouch").activeSelf);

            // A request to open the lives window, kept in memory across the scene change.
            Restart();
            Host.Execute("scene Splash");
            Host.Execute("wait 1");
            // Written into SaveManager memory after the splash and never to PlayerPrefs, so the
            // value must survive the scene change in memory to open the window.
            SaveManager.instance.m_intsData[SaveData.OpenLivesWindow] = 1;
            Host.Execute("call StartScreenController StartButton");
            Host.Execute("wait 0.5");
            Assert.True(Open("LivesWindow"));
            // Opening the window consumes the request and sets it back to 0.
            Assert.Equal(0, SaveManager.instance.m_intsData[SaveData.OpenLivesWindow]);
        }

        [Fact]
        public void ALostLifeCountsDownAndComesBack()
        {
            Enter(("FirstGame", 1));
            // Starting from the default of 5 lives, one removal leaves 4, and the count is saved
            // at once.
            Host.Execute("call LifeManager RemoveLife");
            Host.Execute("wait 1");
            Assert.Equal("4", Text("Canvas/HUD/Lives/Number"));
            // The pattern allows either 30:00 or 29:50 to 29:59, because the one-second wait can
            // tick the countdown once.
            Assert.Matches("^(30:00|29:5\\d)$", Text("Canvas/HUD/Lives/Timer"));
            Assert.Equal(Text("Canvas/HUD/Lives/Timer"), Text("Canvas/LivesWindow/Window/NextLife"));
            Assert.Equal(4, PlayerPrefs.GetInt("LivesAmount"));

            Restart();
            // The countdown runs on the clock: a deadline passed while the game was closed gives the life on start.
            Enter(("FirstGame", 1), ("LivesAmount", 4), ("NextLifeTime", DateTime.Now.AddSeconds(-1).ToString()));
            // Four saved lives plus the one whose deadline has passed makes 5, the full count, so
            // the timer reads Full rather than a time.
            Assert.Equal("5", Text("Canvas/HUD/Lives/Number"));
            Assert.Equal("Full", Text("Canvas/HUD/Lives/Timer"));
            Assert.Equal(5, PlayerPrefs.GetInt("LivesAmount"));
        }

        [Fact]
        public void TheLivesWindowShowsTheLivesAndRefillsThemForCoins()
        {
            // Three lives with 150 coins: enough for one refill, with a deadline far enough ahead
            // that no life comes back during the test.
            Enter(("FirstGame", 1), ("LivesAmount", 3), ("NextLifeTime", DateTime.Now.AddMinutes(20).ToString()), ("CoinsAmount", 150));
            Host.Execute("call NoMoreLivesWindow OpenWindow");
            // The picture follows the count: SomeLives at 3 lives, FullLives at 5 and NoLives at
            // 0.
            Assert.Equal("SomeLives", Engine.Find("Canvas/LivesWindow/Window/Picture").GetComponent<Image>().sprite.name);
            Host.Execute("call NoMoreLivesWindow RefillLives");
            // The refill costs 100 coins here: 150 - 100 = 50, shown on the HUD and saved.
            Assert.Equal(5, PlayerPrefs.GetInt("LivesAmount"));
            Assert.Equal(50, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.Equal("50", Text("Canvas/HUD/Coins/Number"));
            Host.Execute("call NoMoreLivesWindow OpenWindow");
            Assert.Equal("FullLives", Engine.Find("Canvas/LivesWindow/Window/Picture").GetComponent<Image>().sprite.name);
            // At full lives there is no next life, so the countdown label is empty.
            Assert.Equal("", Text("Canvas/LivesWindow/Window/NextLife"));

            // Without the coins the refill opens the shop; ask and send open their windows.
            for (int i = 0; i < 5; i++)
            {
                Host.Execute("call LifeManager RemoveLife");
            }
            Host.Execute("call NoMoreLivesWindow OpenWindow");
            Assert.Equal("NoLives", Engine.Find("Canvas/LivesWindow/Window/Picture").GetComponent<Image>().sprite.name);
            Host.Execute("call NoMoreLivesWindow RefillLives");
            // With only 50 coins left the refill cannot be paid, so the shop opens and the lives
            // stay at 0.
            Assert.True(Open("ShopWindow"));
            Assert.Equal(0, PlayerPrefs.GetInt("LivesAmount"));
            Host.Execute("call NoMoreLivesWindow AskForLives");
            Host.Execute("call NoMoreLivesWindow SendLives");
            // Both calls run before the checks, so both windows are open at the same time.
            Assert.True(Open("AskForLivesWindow"));
            Assert.True(Open("SendLivesWindow"));
        }

        [Fact]
        public void TheLevelWindowShowsTheGoalsByModeAndPlayOpensTheRound()
        {
            Enter(("FirstGame", 1));
            // Maps a level to its first goal text. Level 4 is the only one here with a second
            // goal.
            var goals = new Dictionary<int, string> { [1] = "Collect 10 Vanillas", [4] = "Collect 15 Vanillas", [3] = "Collect 5 Cherry", [5] = "Collect 6 Sherbet" };
            foreach (KeyValuePair<int, string> goal in goals)
            {
                // The level is written through SaveManager, not PlayerPrefs, and the level window
                // reads it when it opens.
                SaveManager.instance.SetInt(SaveData.NextLevel, goal.Key);
                Host.Execute("call PlayLevel OpenWindow");
                Assert.Equal("Level " + goal.Key, Text("Canvas/PlayLevel/Window/Level"));
                Assert.Equal(goal.Value, Text("Canvas/PlayLevel/Window/Goal1"));
                // The icon name is the text after index 10, for example "Collect 5 Cherry" gives
                // "Cherry", and both Vanillas goals expect the singular "Vanilla".
                Assert.Equal(goal.Value.EndsWith("Vanillas") ? "Vanilla" : goal.Value.Substring(10), Engine.Find("Canvas/PlayLevel/Window/Goal1Icon").GetComponent<Image>().sprite.name);
                // Counts every Image whose name ends in Icon, which gives 2 for level 4 and 1 for
                // each other level.
                Assert.Equal(goal.Key == 4 ? 2 : 1, Engine.Find("Canvas/PlayLevel/Window").GetComponentsInChildren<Image>().Count(i => i.name.EndsWith("Icon")));
            }
            Host.Execute("call PlayLevel Play");
            Host.Execute("wait 0.2");
            // Play loads the scene named dummy after 0.2 s.
            Assert.Equal("dummy", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PlayAtZeroLivesOpensTheLivesWindowInstead()
        {
            // Zero lives with a deadline 20 minutes away, so no life returns while the test runs.
            Enter(("FirstGame", 1), ("LivesAmount", 0), ("NextLifeTime", DateTime.Now.AddMinutes(20).ToString()));
            Host.Execute("call PlayLevel OpenWindow");
            Host.Execute("call PlayLevel Play");
            Host.Execute("wait 0.5");
            // The scene does not change; Play opens the lives window instead.
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.True(Open("LivesWindow"));
        }

        [Fact]
        public void TheRoundGrantsItsRewardsAndMovesToTheNextLevel()
        {
            // Only PlayedMatchGame is seeded, so FirstGame starts unset and the first round is
            // what sets it.
            Enter(("PlayedMatchGame", 1));
            Host.Execute("call PlayLevel Play");
            // 5.5 s covers the whole round and the load back into MainScene.
            Host.Execute("wait 5.5");
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt("FirstGame"));
            Assert.Equal(2, PlayerPrefs.GetInt("NextLevel"));
            // The first round moves the level from 1 to 2 and queues dialogue 1.
            Assert.Equal(1, PlayerPrefs.GetInt("NextDialogue"));

            Host.Execute("call PlayLevel Play");
            Host.Execute("wait 5.5");
            Assert.Equal(3, PlayerPrefs.GetInt("NextLevel"));
            // After the second round no dialogue is pending, so NextDialogue holds -1.
            Assert.Equal(-1, PlayerPrefs.GetInt("NextDialogue"));
            // After two rounds the HUD shows 200 coins, 2 cones and level 3 on its play button.
            Assert.Equal("200", Text("Canvas/HUD/Coins/Number"));
            Assert.Equal("2", Text("Canvas/HUD/Cones/Number"));
            Assert.Equal("3", Text("Canvas/HUD/PlayButton/Level"));
        }

        [Fact]
        public void TheHudMovesItsRowsAndItsButtonsOpenTheirWindows()
        {
            Enter(("FirstGame", 1), ("NextLevel", 2), ("CoinsAmount", 40), ("ConesAmount", 3));
            Assert.Equal("40", Text("Canvas/HUD/Coins/Number"));
            Assert.Equal("3", Text("Canvas/HUD/Cones/Number"));
            // Lives are not seeded, so the HUD shows the default of 5.
            Assert.Equal("5", Text("Canvas/HUD/Lives/Number"));
            RectTransform coins = Engine.Find("Canvas/HUD/Coins").GetComponent<RectTransform>();
            Assert.Equal(0, coins.anchoredPosition.y);
            Host.Execute("call HUDManager HideHUD");
            Host.Execute("wait 0.5");
            // HideHUD slides the coins row to y 150 within half a second, and ShowHUD brings it
            // back to 0 within 0.6 s.
            Assert.Equal(150, coins.anchoredPosition.y, 3);
            Host.Execute("call HUDManager ShowHUD");
            Host.Execute("wait 0.6");
            Assert.Equal(0, coins.anchoredPosition.y, 3);

            // All six buttons are pressed before a single wait, so their windows must be able to
            // be open at the same time.
            foreach (string button in new[] { "ShowLives", "ShowShop", "ShowSettings", "ShowInbox", "ShowCones", "PlayButton" })
            {
                Host.Execute("call HUDManager " + button);
            }
            Host.Execute("wait 0.5");
            foreach (string window in new[] { "LivesWindow", "ShopWindow", "SettingsWindow", "PlayLevel" })
            {
                Assert.True(Open(window), window);
            }
            // The inbox and the cones info are checked through other children, because they have
            // no Window child for Open to check.
            Assert.True(Engine.Find("Canvas/InboxWindow/Letter").activeSelf);
            Assert.True(Engine.Find("Canvas/ConesInfo/Background").activeSelf);
            // With windows open the coins row stays at 150, so opening a window hides the HUD.
            Assert.Equal(150, coins.anchoredPosition.y, 3);
        }

        [Fact]
        public void ASequenceRunsEachOrderInTurn()
        {
            // NextPresent and AvailableTasks are seeded so that the saving orders near the end of
            // the sequence have values to change.
            Enter(("FirstGame", 1), ("NextLevel", 2), ("NextPresent", 1), ("AvailableTasks", "1"));
            AnimationSequence sequence = ScriptableObject.CreateInstance<AnimationSequence>();
            sequence.Task = Resources.Load<TaskConfig>("Tasks/Task 1");
            // Each order's Vector gives x and z on the ground. Lucy goes to (1, 1), moves to (4,
            // 1) in 1 s, moves by (0, 2) in 1 s to reach z 3, then turns to 90 degrees.
            sequence.Orders = new List<AnimationOrder>
            {
                new AnimationOrder { Type = OrderType.InstantPosition, Name = "Lucy", Vector = new Vector2(1, 1) },
                new AnimationOrder { Type = OrderType.MoveToPosition, Name = "Lucy", Vector = new Vector2(4, 1), Value = 1 },
                new AnimationOrder { Type = OrderType.MoveDistance, Name = "Lucy", Vector = new Vector2(0, 2), Value = 1 },
                new AnimationOrder { Type = OrderType.Turn, Name = "Lucy", Value = 90 },
                new AnimationOrder { Type = OrderType.PlayAnimation, Name = "Lucy", Value = 0.5f },
                new AnimationOrder { Type = OrderType.CameraMovement, Vector = new Vector2(3, -2), Value = 1 },
                new AnimationOrder { Type = OrderType.ShowTalkBubble },
                new AnimationOrder { Type = OrderType.Wait, Value = 1 },
                new AnimationOrder { Type = OrderType.HideTalkBubble },
                new AnimationOrder { Type = OrderType.NewDay },
                new AnimationOrder { Type = OrderType.Save },
                new AnimationOrder { Type = OrderType.UpdateGame },
                new AnimationOrder { Type = OrderType.PlaySomeTimeLater },
                new AnimationOrder { Type = OrderType.NextSequence, Name = "Intro" }
            };
            ModelsSceneManager.Instance.PlaySequence(sequence);
            Transform lucy = Engine.Find("World/Lucy").transform;
            Host.Execute("wait 1.5");
            // At 1.5 s the first move has ended at x 4, and the second move is partway between z 1
            // and z 3.
            Assert.Equal(4, lucy.position.x, 1);
            Assert.InRange(lucy.position.z, 1, 3);
            Host.Execute("wait 1.5");
            // At 3 s the move by (0, 2) is done: z is 1 + 2 = 3, and the turn and the animation
            // have started.
            Assert.Equal(3, lucy.position.z, 3);
            Assert.Equal(90, lucy.localEulerAngles.y);
            Assert.True(lucy.GetComponent<Animator>().enabled);
            Host.Execute("wait 1");
            // The camera order takes the camera to x 3, z -2 in one second.
            Assert.Equal(3, CameraTouchManager.instance._camera.transform.position.x, 3);
            Assert.Equal(-2, CameraTouchManager.instance._camera.transform.position.z, 3);
            Assert.True(Engine.Find("World/TalkBubble/_sprite").GetComponent<SpriteRenderer>().enabled);
            Host.Execute("wait 1");
            // The Wait order holds the bubble for one second before HideTalkBubble hides it.
            Assert.False(Engine.Find("World/TalkBubble/_sprite").GetComponent<SpriteRenderer>().enabled);
            // The saving orders have run by now: NextPresent went from 1 to 2, AvailableTasks was
            // saved empty and the UpdateGame window is open.
            Assert.Equal(2, PlayerPrefs.GetInt("NextPresent"));
            // The fallback "none" makes a missing key fail, so only a saved empty string passes.
            Assert.Equal("", PlayerPrefs.GetString("AvailableTasks", "none"));
            Assert.True(Open("UpdateGame"));
            // After 8 s the Intro sequence chained by NextSequence has run: a variant is chosen
            // for task 1, Grandpa is back at x 2 and dialogue 0 is queued.
            Host.Execute("wait 8");
            Assert.Equal(1, PlayerPrefs.GetInt("ChosenItemVariantTask 1"));
            Assert.Equal(2, Engine.Find("World/Grandpa").transform.position.x, 3);
            Assert.Equal(0, PlayerPrefs.GetInt("NextDialogue"));
        }
    }
}
