/*
 * Tests the sample scenes and small helpers that ship with the game: TextMesh Pro spawning, the FB
 * example menus run against a local graph file, tap effects, a chair animation, a looping sweep,
 * two string encoders, friend records and a money balance. Scene tests load a scene through a Host
 * command, send taps or waits, then read components with All or Find. Helper tests call static
 * methods directly and check round trips, ordering and balances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DigitalRuby.LightningBolt;
using Example;
using Facebook.Unity;
using Facebook.Unity.Example;
using Game.Data;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SamplesTests : GameTest
    {
        /// <summary>
        /// Gathers T from the hierarchy under every engine root, so a count covers all loaded
        /// objects and not just one scene root.
        /// </summary>
        private static T[] All<T>() => Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>()).ToArray();

        [Fact]
        public void Benchmark03SpawnsTextMeshProLabelsOrTextMeshesWithTheFont()
        {
            Host.Execute("scene Benchmark03");
            Host.Execute("wait 0.1");
            Benchmark03 bench = UnityEngine.Object.FindObjectOfType<Benchmark03>();
            TextMeshPro[] labels = All<TextMeshPro>();
            // With the default spawn type the benchmark makes one TextMeshPro label per NPC, each
            // a centred yellow "@" at size 96, and no TextMesh.
            Assert.Equal(bench.NumberOfNPC, labels.Length);
            Assert.All(labels, l => Assert.True(l.text == "@" && l.fontSize == 96 && l.alignment == TextAlignmentOptions.Center && l.color == new Color(1, 1, 0, 1)));
            Assert.Empty(All<TextMesh>());

            // The spawn type is changed on the existing instance before it is cloned, so the copy
            // carries type 1 and spawns TextMesh objects.
            bench.SpawnType = 1;
            UnityEngine.Object.Instantiate(bench);
            Host.Execute("wait 0.1");
            TextMesh[] meshes = All<TextMesh>();
            Assert.Equal(bench.NumberOfNPC, meshes.Length);
            Assert.All(meshes, m => Assert.True(m.text == "@" && m.font == bench.TheFont && m.GetComponent<Renderer>().sharedMaterial == bench.TheFont.material && m.anchor == TextAnchor.MiddleCenter));
            // The labels from the first spawn stay, so the TextMeshPro count is still NumberOfNPC.
            Assert.Equal(bench.NumberOfNPC, All<TextMeshPro>().Length);
        }

        /// <summary>
        /// Loads the scene, presses the button by its label and returns the scene's menu so the
        /// caller can read its Status.
        /// </summary>
        private static MenuBase Press(string scene, string label)
        {
            Host.Execute("scene " + scene);
            Host.Execute("press " + label);
            return UnityEngine.Object.FindObjectOfType<MenuBase>();
        }

        [Fact]
        public void FacebookExampleMenusShowTheirResults()
        {
            // The graph file supplies the app id, the user and the permissions, and FB_GRAPH
            // points the SDK at it; the finally block clears the variable so later tests do not
            // read the file.
            string graph = Path.Combine(DataDir, "graph.json");
            File.WriteAllText(graph, "{\"app_id\": \"77\", \"me\": {\"id\": \"100\", \"name\": \"Mia\"}, \"permissions\": [\"public_profile\"]}");
            Environment.SetEnvironmentVariable("FB_GRAPH", graph);
            try
            {
                // Logging in first gives the access token menu a session to refresh.
                FB.LogInWithReadPermissions(new[] { "public_profile" });
                Assert.Equal("Done", Press("AccessTokenMenu", "Refresh Access Token").Status);

                Assert.Equal("Logged FB.AppEvent", Press("AppEvents", "Log FB App Event").Status);
                AppEvent logged = FB.LoggedEvents.Last();
                Assert.Equal(AppEventName.AchievementUnlocked, logged.Name);
                // The event is logged with no value to sum, only a description parameter.
                Assert.Null(logged.ValueToSum);
                Assert.Equal("Clicked 'Log AppEvent' button", logged.Parameters[AppEventParameterName.Description]);
                // The log line carries the app id "77" taken from the graph file.
                Assert.Equal("You may see results showing up at https://www.facebook.com/analytics/77", LogView.Lines.Last());

                Assert.Equal("Done", Press("AppLinks", "Get App Link").Status);
                // Pay reports Failed, while the other menus here report Done.
                Assert.Equal("Failed", Press("Pay", "Call Pay").Status);
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_GRAPH", null);
            }
        }

        [Fact]
        public void LightningRunsFromTheOriginToTheTapAndGoesWithItsExplosion()
        {
            Host.Execute("scene lightningEffect");
            Host.Execute("tap 810 1440");
            LightningBoltScript bolt = UnityEngine.Object.FindObjectOfType<LightningBoltScript>();
            // The bolt's end is the tap point in world space with z set to 0, and its start is the
            // origin.
            Vector3 end = Camera.main.ScreenToWorldPoint(new Vector3(810, 1440, 0));
            Assert.Equal(Vector3.zero, bolt.StartPosition);
            Assert.Equal(new Vector3(end.x, end.y, 0), bolt.EndPosition);
            // Casting through Vector2 drops z, so the explosion sits at the tap's x and y with z
            // 0.
            Assert.Equal((Vector3)(Vector2)end, Find("lightningEffect/Explosion(Clone)").transform.position);

            Host.Execute("wait 1");
            // The bolt is gone within a second, but the explosion lasts until somewhere between 1
            // and 2.2 s.
            Assert.Empty(All<LightningBoltScript>());
            Assert.NotNull(Find("lightningEffect/Explosion(Clone)"));
            Host.Execute("wait 1.2");
            Assert.Null(Find("lightningEffect/Explosion(Clone)"));
        }

        [Fact]
        public void HighlightShowsOnATapAndHidesOnARightTap()
        {
            Host.Execute("scene highlight");
            Image ellipse = Find("highlight/Ellipse").GetComponent<Image>();
            Assert.Equal(0, ellipse.color.a);
            Host.Execute("tap 300 500");
            Host.Execute("wait 1.1");
            // A left tap fades the ellipse to alpha 0.7 at scale 1, centred on the tap point,
            // within 1.1 s.
            Assert.Equal(0.7f, ellipse.color.a, 3);
            Assert.Equal(Vector3.one, ellipse.transform.localScale);
            Assert.Equal(new Vector3(300, 500, 0), ellipse.transform.position);
            // The trailing 1 picks mouse button 1, which fades the ellipse back to 0 within 0.6 s.
            Host.Execute("tap 300 500 1");
            Host.Execute("wait 0.6");
            Assert.Equal(0, ellipse.color.a);
        }

        [Fact]
        public void ChairsFadeInEachSetOnTheFirstTapAndThenFall()
        {
            Host.Execute("scene chairAnimation");
            chairAnimation chairs = UnityEngine.Object.FindObjectOfType<chairAnimation>();
            SpriteRenderer chair1 = chairs.chair1.GetComponent<SpriteRenderer>();
            SpriteRenderer table = chairs.table.GetComponent<SpriteRenderer>();
            Vector3 place = chair1.transform.position;
            // The chair starts invisible, so the first tap is what brings the set in.
            Assert.Equal(0, chair1.color.a);

            Host.Execute("tap 1 1");
            Host.Execute("wait 1");
            Assert.Equal(chairs.chairs_front[0], chair1.sprite);
            Assert.Equal(Color.white, table.color);
            Host.Execute("wait 2");
            // Three seconds after the tap the table shows its second sprite at full alpha.
            Assert.Equal(chairs.table_sprites[1], table.sprite);
            Assert.Equal(1, table.color.a);
            Host.Execute("wait 1.3");
            // At 4.3 s the chair has risen above its place and the table has faded to 0. By 7.3 s
            // the chair is back in place and the table is white again.
            Assert.True(chair1.transform.position.y > place.y);
            Assert.Equal(0, table.color.a);
            Host.Execute("wait 3");
            Assert.Equal(place, chair1.transform.position);
            Assert.Equal(Color.white, table.color);

            // A second tap moves on to the next set: the chair now shows chairs_front[1] at full
            // colour.
            Host.Execute("tap 1 1");
            Host.Execute("wait 1");
            Assert.Equal(Color.white, chair1.color);
            Assert.Equal(chairs.chairs_front[1], chair1.sprite);
        }

        [Fact]
        public void HighlightSweepLoopsUntilDisabled()
        {
            Host.Execute("scene HighlightAnimation");
            RectTransform sweep = (RectTransform)Find("HighlightAnimation/m_highlight").transform;
            Host.Execute("wait 2");
            float x = sweep.anchoredPosition.x;
            // After 2 s the sweep is past x 1000, and 2.5 s later it is further left, so it has
            // started over.
            Assert.True(x > 1000);
            Host.Execute("wait 2.5");
            Assert.True(sweep.anchoredPosition.x < x);
            // Calls the enabled property setter by name. Once disabled, the sweep stays where it
            // is during the next second.
            Host.Execute("call HighlightAnimation set_enabled False");
            x = sweep.anchoredPosition.x;
            Host.Execute("wait 1");
            Assert.Equal(x, sweep.anchoredPosition.x);
        }

        [Fact]
        public void B64XRoundTripsWithinTheRunAndWithAKey()
        {
            const string text = "Ice cream for Mia: 3 scoops";
            string encoded = B64X.Encode(text);
            // Encode gives something other than plain base64 of the UTF-8 bytes, while Decode
            // still returns the original text.
            Assert.NotEqual(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text)), encoded);
            Assert.Equal(text, B64X.Decode(encoded));
            string secret = B64X.Encrypt(text, "sprinkles");
            Assert.Equal(text, B64X.Decrypt(secret, "sprinkles"));
            // Decrypting with a different key does not give back the text.
            Assert.NotEqual(text, B64X.Decrypt(secret, "waffles"));
        }

        [Fact]
        public void XorTurnsTextBackWithTheSameKey()
        {
            const string text = "<SerialisedData><Coins>120</Coins></SerialisedData>";
            // One pass changes the text, and a second pass restores it exactly.
            Assert.NotEqual(text, GameStatus.XOR(text));
            Assert.Equal(text, GameStatus.XOR(GameStatus.XOR(text)));
        }

        [Fact]
        public void FriendsAreTheSameByIdSortByScoreAndCopy()
        {
            Texture2D avatar = new Texture2D(2, 2, TextureFormat.DXT1, false);
            var ann = new FBUserInfo("1", "Ann", 5, avatar, new FBRequestInfo("r1", "lives"));
            var bob = new FBUserInfo("2", "Bob", 20);
            // Equality goes by Id alone: the same id with a different name is equal.
            Assert.Equal(ann, new FBUserInfo("1", "Anna Smith"));
            Assert.NotEqual(ann, bob);
            // The hash also follows the Id, so the set keeps one entry for two objects that share
            // an id.
            Assert.Single(new HashSet<FBUserInfo> { ann, new FBUserInfo("1", avatar) });

            var list = new List<FBUserInfo> { ann, bob, new FBUserInfo("3", "Cy", 10) };
            list.Sort();
            // Sorting is by score, highest first: 20, 10, 5 gives ids 2, 3, 1.
            Assert.Equal(new[] { "2", "3", "1" }, list.Select(u => u.Id));
            // A null compares after any user.
            Assert.True(ann.CompareTo(null) < 0);

            FBUserInfo copy = FBUserInfo.Copy(ann);
            Assert.True(copy.Equals(ann) && copy.Name == "Ann" && copy.Score == 5 && copy.AvatarTexture == avatar);
            // Copy keeps every field and the same avatar reference, but gives the copy its own
            // Request object.
            Assert.NotSame(ann.Request, copy.Request);
        }

        [Fact]
        public void MoneyDrawsOnlyWhatTheBalanceHolds()
        {
            // The balance is static and may not be zero, so every amount is taken relative to its
            // starting value.
            int start = MoneyController.GetMoney();
            // SetMoney adds to the balance and returns the new total.
            Assert.Equal(start + 50, MoneyController.SetMoney(50));
            // Drawing one more than the balance is refused and leaves the balance as it was;
            // drawing the exact balance empties it to 0.
            Assert.False(MoneyController.DrawMoney(start + 51));
            Assert.Equal(start + 50, MoneyController.GetMoney());
            Assert.True(MoneyController.DrawMoney(start + 50));
            Assert.Equal(0, MoneyController.GetMoney());
        }
    }
}
