/*
 * Drives the city screen, its upgrade indicator, the bank, server save and load, the social login,
 * and the settings and confirmation dialogues through the test host's text commands. After each
 * action it checks the shared static GameStatus and the scene objects that changed. Every test
 * starts with Open, which fills a fresh save, applies optional edits and loads the "City" scene.
 * Run and the host's "wait" command advance simulated time so coroutines and animations can finish
 * before an assertion. Tests that use the social graph go through WithGraph, so its environment
 * variable and the stored ID are cleared even when an assertion throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Alvevo.Purchasing;
using Bank;
using Example;
using Facebook.Unity;
using Game.Data;
using Server.Auth.Controllers;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// GameStatus is static, so a value set in one step of a test is seen by every later step of
    /// that test.
    /// </summary>
    public class CityTests : GameTest
    {
        /// <summary>
        /// Scene path prefix of the first city's buildings. The trailing slash lets a building name
        /// be appended directly, and TrimEnd removes it when the city object itself is the target.
        /// </summary>
        private const string Bay = "City/Cities/SunnyBay(Clone)/";
        /// <summary>
        /// Button on the overlay indicator that upgrades whichever building was clicked last.
        /// </summary>
        private const string Upgrade = "City/Overlay/UpgradeIndicator(Clone)/Upgrade";

        // The city screen over a fresh save (every building at level 0, only the first city open).
        private static CityController Open(int gold, Action<SerializedCity[]> saved = null)
        {
            // The fill comes first so the callback edits the fresh city array. The edits must land
            // before the scene loads, because the city screen reads GameStatus.Cities when it
            // opens.
            GameStatus.FailSaveFill();
            saved?.Invoke(GameStatus.Cities);
            GameStatus.GoldPoints = gold;
            // The object named "Kept" carries the GameSceneManager that Run uses to host
            // coroutines.
            new GameObject("Kept").AddComponent<GameSceneManager>();
            Host.Execute("scene City");
            // Gives the scene 0.2 s of simulated time to create the city instances before the
            // controller is fetched.
            Host.Execute("wait 0.2");
            return CityController.GetInstance();
        }

        private static void Run(System.Collections.IEnumerator routine, float seconds = 0.5f)
        {
            // Needs the GameSceneManager created by Open. The coroutine only advances during the
            // following wait, so half a second is the default and slower routines pass a larger
            // value.
            GameSceneManager.Instance.StartCoroutine(routine);
            Host.Execute("wait " + seconds);
        }

        private static void UpgradeTimes(string building, int times)
        {
            for (int i = 0; i < times; i++)
            {
                // Each round selects the building first so the indicator targets it, then presses
                // upgrade; one round is one level.
                Host.Execute("click " + Bay + building);
                Host.Execute("click " + Upgrade);
            }
        }

        [Fact]
        public void CityScreenShowsTheLastOpenCityAndSwitchesCities()
        {
            // Level 2 on the first building and an unlocked second city let the test check two
            // things: saved levels reach the scene, and the screen opens on the highest open city,
            // index 1.
            CityController city = Open(250, cities =>
            {
                cities[0].Buildings[0].Level = 2;
                cities[1].Locked = false;
            });

            Assert.Equal(1, city.CityIndex);
            // Only the shown city's instance is active, and the panel button for index 1 is
            // highlighted to match.
            Assert.Equal(new[] { false, true, false }, city.GetCityInstances().Select(c => c.gameObject.activeSelf));
            Assert.True(city.PanelButtons[1].ActiveImage.gameObject.activeSelf);
            Assert.Equal(2, city.GetCityInstances()[0].Buildings[0].GetLevel());
            Assert.Equal("250", city.Coins.text);
            Assert.True(city.PlayButton.gameObject.activeSelf);

            // Next moves from 1 to 2. City 2 is still locked, so the locker shows and Play hides.
            Host.Execute("click City/Next");
            Assert.Equal(2, city.CityIndex);
            Assert.True(city.Locker.activeSelf);
            Assert.False(city.PlayButton.gameObject.activeSelf);
            // From the last index Next wraps to 0, and Prev wraps from 0 back to 2.
            Host.Execute("click City/Next");
            Assert.Equal(0, city.CityIndex);
            Host.Execute("click City/Prev");
            Assert.Equal(2, city.CityIndex);
            Assert.Equal(new[] { false, false, true }, city.GetCityInstances().Select(c => c.gameObject.activeSelf));
            // The drag switches from index 2 to 0, the same result as Next. City 0 is open, so the
            // locker hides.
            Host.Execute("drag 300 900 400 0");
            Assert.Equal(0, city.CityIndex);
            Assert.False(city.Locker.activeSelf);

            // The coin label follows GoldPoints without any call on the controller.
            GameStatus.GoldPoints = 900;
            Assert.Equal("900", city.Coins.text);

            Host.Execute("click City/Play");
            Host.Execute("wait 0.5");
            Assert.Equal("mvc", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void UpgradesSpendGoldUntilTheCityIsDoneAndTheNextUnlocks()
        {
            // 2000 gold covers every upgrade of the first city. InitToken runs next so the
            // upgrades also reach the server for the ServerLoad check below.
            CityController city = Open(2000);
            Run(GameStatus.Instance().InitToken());
            // One indicator instance serves every building and is shown for the one clicked.
            UpgradeIndicator indicator = Get<UpgradeIndicator>("City/Cities/UpgradeIndicator(Clone)");

            Host.Execute("click " + Bay + "Cafe");
            Assert.True(indicator.gameObject.activeSelf);
            // A level-0 Cafe costs 100 and shows the first of its three level marks.
            Assert.Equal("100", indicator.Price.text);
            Assert.Equal(new[] { true, false, false }, indicator.Levels[0].Levels.Select(l => l.gameObject.activeSelf));
            Host.Execute("click " + Upgrade);
            // 2000 − 100 leaves 1900 after the first upgrade.
            Assert.Equal(1900, GameStatus.GoldPoints);
            Assert.Equal(1, GameStatus.Cities[0].Buildings[0].Level);

            // The second Cafe upgrade costs 200 (1900 → 1700). At level 2, clicking the Cafe no
            // longer shows the indicator.
            UpgradeTimes("Cafe", 1);
            Host.Execute("click " + Bay + "Cafe");
            Assert.False(indicator.gameObject.activeSelf);
            Assert.Equal(1700, GameStatus.GoldPoints);
            Assert.Equal(2, GameStatus.Cities[0].Buildings[0].Level);

            // Two Bakery and three ice cream shop upgrades spend 1650 more gold (1700 → 50). The
            // 0.2 s wait lets the completed city unlock the second one, switch the screen to it
            // and show its unlock dialogue.
            UpgradeTimes("Bakery", 2);
            UpgradeTimes("IceCreamShop", 3);
            Host.Execute("wait 0.2");
            Assert.Equal(50, GameStatus.GoldPoints);
            Assert.False(GameStatus.Cities[1].Locked);
            Assert.Equal(1, city.CityIndex);
            Assert.Equal("Green Hills", Get<UnlockDialogue>("City/UI/Unlock").CityName.text);
            // Loading back from the server keeps the third building at level 3 and the second city
            // open, which shows the upgrades reached the server.
            Run(GameStatus.Instance().ServerLoad());
            Assert.Equal((3, false), (GameStatus.Cities[0].Buildings[2].Level, GameStatus.Cities[1].Locked));

            string file = Path.Combine(DataDir, "city.xml");
            // Export writes XML that XmlSerializer reads back as City.SavedCity, so the test
            // parses the same file.
            city.GetCityInstances()[0].Export(file);
            City.SavedCity saved;
            using (FileStream stream = File.OpenRead(file))
            {
                saved = (City.SavedCity)new XmlSerializer(typeof(City.SavedCity)).Deserialize(stream);
            }
            Assert.Equal(new[] { 2, 2, 3 }, saved.SavedBuildings.Select(b => b.Level));
            Assert.True(saved.Available);
            City hills = city.GetCityInstances()[1];
            // Loading the first city's save into the second city gives levels 2, 2, 2 rather than
            // the saved 2, 2, 3. It also takes the save's availability, so the city is unlocked.
            hills.LoadFromSaved(saved);
            Assert.Equal(new[] { 2, 2, 2 }, hills.Buildings.Select(b => b.GetLevel()));
            Assert.False(hills.Locked);

            // UnlockNext opens the city after the current one, here index 2.
            city.UnlockNext();
            Assert.False(city.GetCityInstances()[2].Locked);

            // A city with an empty building slot: the gold check, an upgrade, the save and its export skip the slot.
            hills.Buildings[0] = null;
            // The Park goes from 2 to 3 for 1200 gold (1500 → 300). The new level lands in
            // Buildings[1], so the null slot before it does not shift indexes.
            GameStatus.GoldPoints = 1500;
            Host.Execute("click City/Cities/GreenHills(Clone)/Park");
            Host.Execute("click " + Upgrade);
            Assert.Equal((300, 3), (GameStatus.GoldPoints, GameStatus.Cities[1].Buildings[1].Level));
            hills.Export(file);
            using (FileStream stream = File.OpenRead(file))
            {
                saved = (City.SavedCity)new XmlSerializer(typeof(City.SavedCity)).Deserialize(stream);
            }
            // The empty slot is written as a null entry, which keeps the other buildings at their
            // indexes.
            Assert.Equal(new int?[] { null, 3, 2 }, saved.SavedBuildings.Select(b => b?.Level));
            hills.LoadFromSaved(saved);
            // A save with a null entry still restores the remaining slots.
            Assert.Equal(3, hills.Buildings[1].GetLevel());
        }

        [Fact]
        public void AnUpgradeWithoutGoldOpensTheBankInstead()
        {
            // 50 gold is below the 100 a level-0 Cafe costs. The upgrade therefore changes neither
            // gold nor level, and the bank opens instead.
            Open(50);
            Host.Execute("click " + Bay + "Cafe");
            Host.Execute("click " + Upgrade);
            Assert.Equal(50, GameStatus.GoldPoints);
            Assert.Equal(0, GameStatus.Cities[0].Buildings[0].Level);
            Assert.True(Engine.Find("City/UI/Bank(Clone)").activeSelf);
        }

        [Fact]
        public void ProgressIsSavedToTheServerAndLoadedOnTheNextStart()
        {
            // 1000 gold minus one Cafe upgrade at 100 leaves 900 on the server, which the reload
            // checks.
            Open(1000);
            Run(GameStatus.Instance().InitToken());
            Assert.NotEqual("", GameStatus.Token);
            // Boosts, an order, moves and the restore time are set after the restoration check, so
            // these are the values saved along with the upgrade.
            GameStatus.CheckBoostRestoration();
            GameStatus.Boosts = 3;
            GameStatus.SetOrder(0, 1, new OrderData { type = 2, count = 7 });
            GameStatus.CurrentMoves = 4;
            GameStatus.SetRestoreTime();
            UpgradeTimes("Cafe", 1);
            Host.Execute("wait 0.2");

            // Reset and a fresh fill wipe local state. Gold at 0 and empty order rows mean every
            // value asserted next can only come from ServerLoad.
            Engine.Reset();
            GameStatus.FailSaveFill();
            GameStatus.GoldPoints = 0;
            GameStatus.Orders = new OrderData[3][];
            new GameObject("Kept").AddComponent<GameSceneManager>();
            Run(GameStatus.Instance().ServerLoad());
            Assert.Equal(900, GameStatus.GoldPoints);
            Assert.Equal(3, GameStatus.Boosts);
            Assert.Equal(7, GameStatus.Orders[0][1].count);
            Assert.Equal(4, GameStatus.CurrentMoves);
            // The restore time set before saving comes back with 14 to 15 minutes left.
            Assert.InRange(GameStatus.GetTimeLeft().TotalMinutes, 14, 15);
            Host.Execute("scene City");
            Host.Execute("wait 0.2");
            Assert.Equal(1, CityController.GetInstance().GetCityInstances()[0].Buildings[0].GetLevel());

            // A server that refuses the token leaves the game on its own state.
            GameStatus.Token = "unknown";
            Run(GameStatus.Instance().ServerLoad());
            Assert.Equal(900, GameStatus.GoldPoints);
            Assert.Equal(1, GameStatus.Cities[0].Buildings[0].Level);
            GameStatus.RestoreMoves();
        }

        [Fact]
        public void TheBankSellsOnlyWhatIsPaidForAndFinishesAnInterruptedPurchase()
        {
            // With zero gold, any coin change below can only come from a completed purchase.
            CityController city = Open(0);
            city.OnShowBank();
            Host.Execute("wait 0.2");
            // Pack1 lists 1000 coins at $0.99.
            Assert.Equal("1000", Get<PurchasableView>("City/UI/Bank(Clone)/Pack1").Count.text);
            Assert.Equal("$0.99", Get<PurchasableView>("City/UI/Bank(Clone)/Pack1").Price.text);

            // Pressing Buy only starts a purchase; gold stays 0 until the store completes it.
            Host.Execute("click City/UI/Bank(Clone)/Pack1/Buy");
            Host.Execute("wait 0.2");
            Assert.Equal(0, GameStatus.GoldPoints);

            int bought = GameStatus.BoughtInApp;
            // Completing the coins_1 product credits its 1000 coins, counts one more in-app
            // purchase and logs a purchase event worth 0.99.
            UnityPurchasing.CompleteTestPurchase("com.alvevo.icecreams.inapps.coins_1");
            Assert.Equal(1000, GameStatus.GoldPoints);
            Assert.Equal(bought + 1, GameStatus.BoughtInApp);
            Assert.Contains(FB.LoggedEvents, e => e.Name == "fb_mobile_purchase" && e.ValueToSum == 0.99f);
            // The subscription product sets SubscriptionTill to DateTime.MaxValue. It is reset to
            // default so later steps see no subscription.
            UnityPurchasing.CompleteTestPurchase(Example.Scenes.City.SubscriptionId);
            Assert.Equal(DateTime.MaxValue, GameStatus.SubscriptionTill);
            GameStatus.SubscriptionTill = default;

            // A TransactionSafe record in PlayerPrefs marks a purchase that was paid but not
            // finished, and CompliteAllPurchase credits it.
            PlayerPrefs.SetString("IAP.TRANSACTION_SAFE", JsonUtility.ToJson(new TransactionSafe { inapp = 1, productId = "com.alvevo.icecreams.inapps.coins_2" }));
            BankManager.Instance.Store.CompliteAllPurchase();
            // Running completion twice shows the record is consumed: 1000 + 5500 = 6500, while a
            // second credit would have given 12000.
            BankManager.Instance.Store.CompliteAllPurchase();
            Assert.Equal(6500, GameStatus.GoldPoints);
        }

        private void WithGraph(Action test)
        {
            // The JSON gives the logged-in user, two granted permissions and three friends, two of
            // them marked installed. FB_GRAPH holds its path while the action runs.
            string graph = Path.Combine(DataDir, "graph.json");
            File.WriteAllText(graph, "{\"app_id\": \"1\", \"me\": {\"id\": \"100\", \"name\": \"Mia\"}, \"permissions\": [\"public_profile\", \"user_friends\"], " +
                "\"friends\": [{\"id\": \"101\", \"name\": \"Ann\", \"installed\": true}, {\"id\": \"102\", \"name\": \"Bob\", \"installed\": true}, {\"id\": \"103\", \"name\": \"Cy\"}]}");
            Environment.SetEnvironmentVariable("FB_GRAPH", graph);
            try
            {
                test();
            }
            finally
            {
                // Runs even when an assertion throws, so the next test starts without a graph or a
                // connected account.
                Environment.SetEnvironmentVariable("FB_GRAPH", null);
                GameStatus.FB_ID = null;
            }
        }

        [Fact]
        public void FriendsDialogueCountsFriendsInvitesAndConnectsTheAccount() => WithGraph(() =>
        {
            Open(0);
            // Authenticate runs the callback once logged in. The checks confirm that the ID, token
            // and permissions match the graph.
            FacebookController.Authenticate(() => GameStatus.FB_ID = FacebookController.USER_ID);
            Assert.Equal("100", GameStatus.FB_ID);
            Assert.Equal(AccessToken.CurrentAccessToken.TokenString, FacebookController.TOKEN);
            Assert.Equal(new[] { "public_profile", "user_friends" }, AccessToken.CurrentAccessToken.Permissions.OrderBy(p => p));

            Engine.Find("City/UI/Friends").SetActive(true);
            Host.Execute("wait 0.1");
            // FriendsCount counts only the two friends marked installed.
            Assert.Equal(2, GameStatus.FriendsCount);
            // Invite sends a single request, addressed to "103", the only friend without the game.
            Host.Execute("click City/UI/Friends/Invite");
            Assert.Equal(new[] { "103" }, (System.Collections.Generic.List<string>)FB.SentRequests.Single()["to"]);

            int friends = -1;
            // The assertion right after the call relies on the callback having already run.
            FacebookController.Instance.RequestFriendsData(found => friends = found.Count);
            Assert.Equal(2, friends);

            GameStatus.FB_ID = null;
            // Connect gets 3 s of simulated time, longer than Run's default, and sets FB_ID from
            // the graph again.
            Run(GameStatus.Instance().Connect(), 3);
            Assert.Equal("100", GameStatus.FB_ID);

            // A dialogue opened before connecting and left behind is not refreshed by a later connect.
            GameStatus.FB_ID = null;
            Open(0);
            Engine.Find("City/UI/Friends").SetActive(true);
            Host.Execute("wait 0.1");
            // The invite button from the first visit is kept after the next Open loads a new
            // scene.
            GameObject invite = Find("City/UI/Friends/Invite");
            Open(0);
            FacebookController.Authenticate(() => GameStatus.FB_ID = FacebookController.USER_ID);
            // That earlier button stays hidden through the later connect.
            Assert.False(invite.activeSelf);
        });

        [Fact]
        public void SettingsKeepSoundAndMusicAndConnectFacebook() => WithGraph(() =>
        {
            Open(0);
            // "call" invokes ShowDialogue on the settings object. Clicking Sound and Music then
            // turns both off and pauses the AudioListener.
            Host.Execute("call City/UI/Settings ShowDialogue");
            Host.Execute("click City/UI/Settings/Sound");
            Host.Execute("click City/UI/Settings/Music");
            Assert.True(AudioListener.pause);
            // Both settings are still off after Engine.Reset, so they are stored and not only held
            // by the dialogue.
            Engine.Reset();
            Assert.False(GameStatus.IsSoundEnabled());
            Assert.False(GameStatus.IsMusicEnabled());

            Open(0);
            Host.Execute("call City/UI/Settings ShowDialogue");
            // When reopened, the dialogue's Sound toggle shows the stored off state.
            Assert.False(Get<UnityEngine.UI.Toggle>("City/UI/Settings/Sound").isOn);
            // Logging in first lets Connect set FB_ID to the graph user. Connect then hides
            // itself, and Disconnect clears the ID and shows Connect again.
            FacebookController.Instance.Login();
            Host.Execute("click City/UI/Settings/Connect");
            Assert.Equal("100", GameStatus.FB_ID);
            Assert.False(Engine.Find("City/UI/Settings/Connect").activeSelf);
            Host.Execute("click City/UI/Settings/Disconnect");
            Assert.Null(GameStatus.FB_ID);
            Assert.True(Engine.Find("City/UI/Settings/Connect").activeSelf);
            Host.Execute("click City/UI/Settings/Connect");
            Assert.Equal("100", GameStatus.FB_ID);

            SettingsDialogueNew compact = Get<SettingsDialogueNew>("City/UI/SettingsNew");
            // The compact dialogue's two switches stop AudioManager playback and set the
            // background volume to 0.
            compact.ChangeSound();
            compact.ChangeMusic();
            Assert.False(AudioManager.Main.AllowPlay);
            Assert.Equal(0, SoundManager.instance.BackgroundVolume);
            // PlayAnimation alternates: the first call plays "SettingsOpen", the second
            // "SettingsClose".
            compact.PlayAnimation();
            Assert.True(compact.GetComponent<Animation>().IsPlaying("SettingsOpen"));
            compact.PlayAnimation();
            Assert.True(compact.GetComponent<Animation>().IsPlaying("SettingsClose"));

            // The settings left behind keep their buttons when the next visit's settings disconnect.
            GameObject disconnect = Find("City/UI/Settings/Disconnect");
            Open(0);
            Host.Execute("call City/UI/Settings ShowDialogue");
            Host.Execute("click City/UI/Settings/Disconnect");
            Assert.True(disconnect.activeSelf);
        });

        [Fact]
        public void DialoguesRunTheirAnswerOnceAndClose()
        {
            CityController city = Open(0);
            int yes = 0, no = 0;
            // ShowDialog takes the text and the yes and no actions; the counters record how often
            // each one runs.
            city.Dialogue.ShowDialog("Upgrade?", () => yes++, () => no++);
            Assert.Equal("Upgrade?", city.Dialogue.Text.text);
            Host.Execute("click City/UI/Confirmation/Yes");
            // The second Yes hits a closed dialogue, so yes stays at 1.
            Host.Execute("click City/UI/Confirmation/Yes");
            Assert.Equal((1, 0), (yes, no));
            Assert.False(city.Dialogue.gameObject.activeSelf);
            city.Dialogue.ShowDialog("Upgrade?", () => yes++, () => no++);
            Host.Execute("click City/UI/Confirmation/No");
            Assert.Equal((1, 1), (yes, no));
            Assert.False(city.Dialogue.gameObject.activeSelf);

            // OnNotEnoughGold is called on the city object itself, hence the trimmed slash. No
            // only closes the dialogue, while Yes leads to the "mvc" scene.
            Host.Execute("call " + Bay.TrimEnd('/') + " OnNotEnoughGold");
            Host.Execute("click City/UI/NotEnoughMoney/No");
            Assert.False(city.NotEnoughMoneyDialogue.gameObject.activeSelf);
            Host.Execute("call " + Bay.TrimEnd('/') + " OnNotEnoughGold");
            Host.Execute("click City/UI/NotEnoughMoney/Yes");
            Host.Execute("wait 0.5");
            Assert.Equal("mvc", SceneManager.GetActiveScene().name);
        }
    }
}
