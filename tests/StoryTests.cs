/*
 * Enter seeds a player who has won the first round: FirstGame 1, level 2 and a name, with any
 * passed saves written after these so they win. It then runs the splash and Start. Run sends Host
 * commands in order. Shown uses activeInHierarchy, so an object counts only when all its parents
 * are active. Saved reads SaveManager memory, which the tests compare with PlayerPrefs to tell a
 * change in memory from a change that was saved. Each test calls controllers by name or by scene
 * path, waits for their animations, then checks texts, visible objects and stored values.
 */
using System.Linq;
using Example;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The decoration story of the main scene: tasks, decorations, dialogues, tutorial, rewards, feed.</summary>
    public class StoryTests : GameTest
    {
        /// <summary>
        /// The first row of the to-do list, where the next open task appears.
        /// </summary>
        private const string Slot0 = "Canvas/TaskWindow/Window/ToDo/Tasks/Slot0";

        /// <summary>Enters the main scene from the start screen, as a player past the first round with these saves.</summary>
        private static void Enter(params (string key, object value)[] saves)
        {
            // Defaults are set before Save, so a passed value such as a null PlayerName replaces
            // them.
            PlayerPrefs.SetInt("FirstGame", 1);
            PlayerPrefs.SetInt("NextLevel", 2);
            PlayerPrefs.SetString("PlayerName", "Mia");
            Save(saves);
            // Four seconds lets the splash finish before Start, and one more second lets the main
            // scene settle.
            Run("scene Splash", "wait 4", "call StartScreenController StartButton", "wait 1");
        }

        private static void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Execute(line);
            }
        }

        private static bool Shown(string path) => Engine.Find(path).activeInHierarchy;

        private static int Saved(SaveData key) => SaveManager.instance.m_intsData[key];

        [Fact]
        public void TaskListShowsTheTasksAndDropsTheCompletedOne()
        {
            // Tasks 1 and 2 are open and task 1 has just been completed, with one completed task
            // counted toward the first present.
            Enter(("AvailableTasks", "1,2"), ("TaskCompleted", 1), ("AmountCompletedTasks", 1), ("NextPresent", 1));
            Run("call TaskWindow OpenWindow");
            // The percentage starts at 0% and fills while the list animates.
            Assert.Equal("0%", Text("Canvas/TaskWindow/Window/ToDo/Percent"));
            Run("wait 0.5");
            Assert.Equal("Shop table", Text(Slot0 + "/m_itemName"));
            // The completed task's row is shown without its button.
            Assert.False(Shown(Slot0 + "/m_button"));

            Run("wait 3");
            // After 3 s task 1 is removed from the list: the string becomes "2", TaskCompleted
            // goes back to -1 and the present bar reaches 50, shown as 50%.
            Assert.Equal("Paint the shop sign", Text(Slot0 + "/m_itemName"));
            Assert.Equal("2", SaveManager.instance.m_stringsData[SaveData.AvailableTasks]);
            Assert.Equal(-1, PlayerPrefs.GetInt("TaskCompleted"));
            Assert.Equal(50, PlayerPrefs.GetInt("PresentBarAmount"));
            Assert.Equal("50%", Text("Canvas/TaskWindow/Window/ToDo/Percent"));

            // Switching tabs hides the to-do list. Inside the feed, the photos tab shows Photos
            // and hides Feed.
            Run("call Canvas/TaskWindow/Window/NewsfeedTab TaskWindowMainButtonClick");
            Assert.False(Shown("Canvas/TaskWindow/Window/ToDo"));
            Run("call Canvas/TaskWindow/Window/NewsFeed/PhotosTab TaskWindowNewsFeedButtonClick");
            Assert.True(Shown("Canvas/TaskWindow/Window/NewsFeed/Photos"));
            Assert.False(Shown("Canvas/TaskWindow/Window/NewsFeed/Feed"));
        }

        [Fact]
        public void ATaskSpendsItsConesAndPlaysItsAnimation()
        {
            Enter(("AvailableTasks", "2"), ("ConesAmount", 3));
            Run("call TaskWindow OpenWindow", "wait 1", "call " + Slot0 + " ButtonPress");
            // Task 2 costs one cone: 3 - 1 = 2, and the completed count goes from 0 to 1.
            Assert.Equal(2, Saved(SaveData.ConesAmount));
            Assert.Equal(1, Saved(SaveData.AmountCompletedTasks));

            Run("wait 1.5");
            // Once the animation starts, no window counts as open, and TaskCompleted holds the
            // task's number.
            Assert.Equal(0, GameManager.instance.m_windowsOpened);
            Assert.Equal(2, Saved(SaveData.TaskCompleted));
            Run("wait 5");
            Assert.Equal(3, Saved(SaveData.NextDialogue));
            Assert.Equal("What a shiny sign, Mia!", Text("Canvas/Dialogue/m_text"));

            // Re-entering with no seeds still shows 2 cones, so the spend was saved and not only
            // held in memory.
            Engine.Reset();
            Enter();
            Assert.Equal(2, Saved(SaveData.ConesAmount));
        }

        [Fact]
        public void ATaskWithoutEnoughConesOffersALevel()
        {
            Enter(("AvailableTasks", "1"));
            // No cones are seeded, so the press cannot pay for task 1. The button stays and the
            // completed count stays 0.
            Run("call TaskWindow OpenWindow", "wait 1", "call " + Slot0 + " ButtonPress", "wait 1");
            Assert.True(Shown("Canvas/NotEnoughCones/Window"));
            Assert.True(Shown(Slot0 + "/m_button"));
            Assert.Equal(0, Saved(SaveData.AmountCompletedTasks));

            // PlayNow closes the task window and opens the level window for saved level 2, counted
            // as one open window.
            Run("call NotEnoughCones PlayNow", "wait 1.5");
            Assert.False(Shown("Canvas/TaskWindow/Window"));
            Assert.Equal("Level 2", Text("Canvas/PlayLevel/Window/Level"));
            Assert.Equal(1, GameManager.instance.m_windowsOpened);
        }

        [Fact]
        public void ADecorationIsChosenAppliedKeptAndChanged()
        {
            Enter(("AvailableTasks", "1"), ("ConesAmount", 1), ("CoinsAmount", 500));
            Run("call TaskWindow OpenWindow", "wait 1", "call " + Slot0 + " ButtonPress", "wait 2");
            // Variant 1 is offered by name, and variant 2 has a price of 200 coins.
            Assert.Equal("Marble table", Text("Canvas/Decoration/BottomPanel/Variant1/Bubble/Name"));
            Assert.Equal("200", Text("Canvas/Decoration/BottomPanel/Variant2/Bubble/Coin/Price"));
            // Applying variant 1 changes the table sprite and completes task 1, and the coins stay
            // at 500.
            Run("call Canvas/Decoration/BottomPanel/Variant1 ButtonPress", "call DecorationManager ApplyButton", "wait 2");
            Assert.Equal("Marble table", Engine.Find("Town/Task1/Table").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(1, PlayerPrefs.GetInt("TaskCompleted"));
            Assert.Equal(500, Saved(SaveData.CoinsAmount));

            Engine.Reset();
            // NextDialogue -1 keeps a dialogue from starting on entry, so the edit mode checks run
            // without interruption.
            Enter(("NextDialogue", -1));
            Assert.Equal("Marble table", Engine.Find("Town/Task1/Table").GetComponent<SpriteRenderer>().sprite.name);
            // The held tap on the screen centre puts the game into edit mode, and the decoration
            // bar marks variant 1 as owned.
            Run("tap 540 960 0 2.5");
            Assert.True(GameManager.instance.m_inEditMode);
            Assert.True(Shown("Canvas/Decoration/BottomPanel/Variant1/Bubble/Owned"));
            // Buying variant 2 costs 200: 500 - 200 = 300. Both variants are then listed as
            // unlocked and edit mode ends.
            Run("call Canvas/Decoration/BottomPanel/Variant2 ButtonPress", "call DecorationManager ApplyButton", "wait 2");
            Assert.Equal(300, Saved(SaveData.CoinsAmount));
            Assert.Equal("1,2", PlayerPrefs.GetString("UnlockedItemVariantTask 1"));
            Assert.False(GameManager.instance.m_inEditMode);
        }

        [Fact]
        public void CancellingANewDecorationRefundsItsCones()
        {
            Enter(("AvailableTasks", "1"), ("ConesAmount", 1));
            // Cancelling gives back the cone, leaves the completed count at 0, hides the task
            // object and leaves no window open.
            Run("call TaskWindow OpenWindow", "wait 1", "call " + Slot0 + " ButtonPress", "wait 2", "call DecorationManager CancelButton", "wait 1");
            Assert.Equal(1, Saved(SaveData.ConesAmount));
            Assert.Equal(0, Saved(SaveData.AmountCompletedTasks));
            Assert.False(Shown("Town/Task1"));
            Assert.Equal(0, GameManager.instance.m_windowsOpened);
        }

        [Fact]
        public void ADialogueTypesItsLinesAndUnlocksItsTasksOnce()
        {
            // Dialogue 4 with task 5 already available, so its unlock adds a second task.
            Enter(("NextDialogue", 4), ("AvailableTasks", "5"));
            Run("call DialogueManager PlayNext", "wait 4");
            Assert.Equal("Good morning, Mia! The park is open.", Text("Canvas/Dialogue/m_text"));
            Run("call DialogueManager PlayNext", "wait 2");
            // The second line adds task 4 in memory, which gives "5,4". After Skip the saved
            // string is the same, so the task is not added twice.
            Assert.Equal("5,4", SaveManager.instance.m_stringsData[SaveData.AvailableTasks]);
            Assert.Equal("Park bench", Text("Canvas/Dialogue/m_newItemName"));

            Run("call DialogueManager Skip", "wait 3");
            Assert.Equal("5,4", PlayerPrefs.GetString("AvailableTasks"));
            // The end of the dialogue also unlocks the feed and the photos and closes everything.
            Assert.Equal(1, PlayerPrefs.GetInt("FeedUnlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("PhotosUnlocked"));
            Assert.Equal(0, GameManager.instance.m_windowsOpened);
            Assert.False(Shown("Canvas/Dialogue/m_screenTouch"));
        }

        /// <summary>
        /// Each case names the dialogue and an object its closing action must show. Case 0 leads
        /// into the match game, and the others show tutorial or window objects in the main scene.
        /// </summary>
        [Theory]
        [InlineData(0, "Match3Dummy")]
        [InlineData(1, "Canvas/Tutorial/CutOutHUD")]
        [InlineData(2, "Canvas/TaskWindow/Window")]
        [InlineData(3, "Canvas/CongratulationsWindow/Window")]
        [InlineData(7, "Canvas/Tutorial/m_newsFeedCollider")]
        public void ADialogueEndsWithItsAction(int dialogue, string shown)
        {
            Enter(("NextDialogue", dialogue));
            // The first wait lets the dialogue start before Skip, and the second lets the closing
            // action finish.
            Run("wait 3", "call DialogueManager Skip", "wait 4");
            Assert.True(Shown(shown));
        }

        [Fact]
        public void TheNewsFeedStepEndsOnTheFeedTabWithNothingLeftShown()
        {
            Enter(("NextDialogue", 7));
            Run("wait 3", "call DialogueManager Skip", "wait 4", "call TaskWindow OpenWindow", "wait 3",
                "call Canvas/TaskWindow/Window/NewsfeedTab TaskWindowMainButtonClick", "wait 3");
            // Without inactive objects, only the Tutorial root is still active, so every tutorial
            // child has been hidden by the end of the news feed step.
            Assert.Equal(new[] { "Tutorial" }, Engine.Find("Canvas/Tutorial").GetComponentsInChildren<Transform>().Select(t => t.name));
            Assert.False(Shown("Canvas/Dialogue/m_screenTouch"));
        }

        [Fact]
        public void NameEntryWaitsForANameThenSavesIt()
        {
            Enter(("NextDialogue", 0), ("PlayerName", null));
            Run("wait 4", "call DialogueManager PlayNext", "wait 1");
            // While the name is being entered the skip button is hidden, and OK stays disabled
            // until there is text.
            Assert.False(Shown("Canvas/Dialogue/m_skipButton"));
            Assert.False(Engine.Find("Canvas/EnterName/Screen/OK").GetComponent<Button>().interactable);

            Run("type Canvas/EnterName/Screen/Name Mia", "call EnterNameManager ValueChanged", "wait 1");
            Assert.True(Engine.Find("Canvas/EnterName/Screen/OK").GetComponent<Button>().interactable);
            // Confirming saves the typed name, closes the entry screen and lets the next line use
            // the name.
            Run("call EnterNameManager ButtonDown", "wait 4");
            Assert.Equal("Mia", PlayerPrefs.GetString("PlayerName"));
            Assert.False(Shown("Canvas/EnterName"));
            Assert.Equal("Nice to meet you, Mia! Win a round to earn your first cone.", Text("Canvas/Dialogue/m_text"));
        }

        [Fact]
        public void EachTutorialStepUndoesTheOneBefore()
        {
            Enter();
            // Indexed by tutorial step: each entry is the child that step shows, and null means
            // there is no child to check.
            string[] shown =
            {
                "CutOutHUD", "m_taskWindowArrow", "m_decorationArrow", "m_decorationArrow2", null, null, null, "m_rewardArrow", null,
                "m_newsFeedArrow", null, "m_friendsArrow", null, "m_letterArrow", null
            };
            for (int step = 0; step < shown.Length; step++)
            {
                // Steps 5 and 6 are never called.
                if (step == 5 || step == 6)
                {
                    continue;
                }
                Run("call TutorialManager SetTutorial " + step, "wait 3");
                if (shown[step] != null)
                {
                    Assert.True(Shown("Canvas/Tutorial/" + shown[step]), shown[step]);
                }
                // The child of the step before must be hidden again. After a null entry, such as
                // at step 8, there is nothing to check.
                if (step > 0 && shown[step - 1] != null)
                {
                    Assert.False(Shown("Canvas/Tutorial/" + shown[step - 1]), shown[step - 1]);
                }
            }
            // Once the last step, 14, has run, the tutorial flag is off.
            Assert.False(TutorialManager.instance.m_isTutorial);
        }

        [Fact]
        public void ARewardFollowsTheCongratulations()
        {
            // Dialogue 3 ends with congratulations, and two completed tasks make the reward due.
            Enter(("NextDialogue", 3), ("AmountCompletedTasks", 2), ("CoinsAmount", 100));
            Run("wait 3", "call DialogueManager Skip", "wait 2");
            // At 2 s the first fireworks animation is playing; at 4 s the second one is not.
            Assert.True(Engine.Find("Canvas/CongratulationsWindow/Fireworks0/m_skeletonGraphic").GetComponent<SkeletonGraphic>().enabled);
            Run("wait 2");
            Assert.False(Engine.Find("Canvas/CongratulationsWindow/Fireworks1/m_skeletonGraphic").GetComponent<SkeletonGraphic>().enabled);

            Run("call CongratulationsWindow Continue", "wait 3");
            Assert.True(Shown("Canvas/TaskWindow/Window"));
            Assert.True(Shown("Canvas/Tutorial/m_rewardArrow"));
            // The reward shows 300 coins, and opening it hides the reward arrow.
            Run("call TaskWindow GetRewardButton", "wait 2");
            Assert.Equal("300", Text("Canvas/GetRewardWindow/Window/Coins"));
            Assert.False(Shown("Canvas/Tutorial/m_rewardArrow"));

            Run("call GetRewardWindow GetReward", "wait 1");
            // Collecting it adds 300 to 100 to make 400, and opens task 3 as the next task in the
            // list.
            Assert.Equal(400, PlayerPrefs.GetInt("CoinsAmount"));
            Assert.Equal("3", PlayerPrefs.GetString("AvailableTasks"));
            Assert.Equal("Open the park", Text(Slot0 + "/m_itemName"));
        }

        [Fact]
        public void NoRewardBeforeTheTasksAreDone()
        {
            Enter(("AmountCompletedTasks", 1));
            // With a single completed task, the reward button opens nothing.
            Run("call TaskWindow OpenWindow", "wait 1", "call TaskWindow GetRewardButton", "wait 1");
            Assert.False(Shown("Canvas/GetRewardWindow/Window"));
        }

        [Fact]
        public void FeedPhotosAndFriendsShowWhatIsUnlocked()
        {
            Enter(("NextPresent", 1), ("FeedUnlocked", 1), ("PhotosUnlocked", 2), ("FriendsUnlocked", 1));
            const string news = "Canvas/TaskWindow/Window/NewsFeed/";
            Run("call TaskWindow OpenWindow", "wait 1", "call Canvas/TaskWindow/Window/NewsfeedTab TaskWindowMainButtonClick");
            Assert.Equal("Mia", Text(news + "Feed/Player/m_playerText"));
            Assert.Equal("Welcome to the town, Mia!", Text(news + "Feed/Post1/Post/m_textField"));
            Assert.Equal("Grandpa", Text(news + "Feed/Post1/Post/m_nameField"));
            // FeedUnlocked 1 fills only the first post, so the second post has no graphics.
            Assert.Empty(Find(news + "Feed/Post2").GetComponentsInChildren<Graphic>());

            Run("call " + news + "PhotosTab TaskWindowNewsFeedButtonClick");
            // PhotosUnlocked 2 shows the second photo. With FriendsUnlocked 1 the friends tab
            // shows its arrow and Grandpa's photo is hidden.
            Assert.True(Shown(news + "Photos/Photo2/Photo"));
            Run("call " + news + "FriendsTab TaskWindowNewsFeedButtonClick", "wait 1");
            Assert.True(Shown("Canvas/Tutorial/m_friendsArrow"));
            Assert.False(Shown(news + "Friends/Grandpa/Photo"));
            // Opening a friend's profile records that the friends arrow tutorial has been seen.
            Run("call " + news + "Friends/Lucy/Photo ButtonClick");
            Assert.True(Shown(news + "Profiles/Lucy"));
            Assert.Equal(1, PlayerPrefs.GetInt("FriendsArrowTutorial"));
        }

        [Fact]
        public void ConesInfoShowsItsImagesInTurn()
        {
            Enter();
            Run("call HUDManager ShowCones", "wait 1.5");
            Image[] images = showCycle.instance.images;
            // The images fade in one after another: at 1.5 s the first is full and the third is
            // not, and the Tap hint stays hidden until all are full.
            Assert.Equal(1f, images[0].color.a);
            Assert.True(images[2].color.a < 1f);
            Assert.False(Shown("Canvas/ConesInfo/Background/Tap"));

            Run("wait 3");
            Assert.True(images.All(i => i.color.a == 1f));
            Assert.True(Shown("Canvas/ConesInfo/Background/Tap"));
            // Close hides the background and leaves no window counted as open.
            Run("call showCycle Close");
            Assert.False(Shown("Canvas/ConesInfo/Background"));
            Assert.Equal(0, GameManager.instance.m_windowsOpened);
        }
    }
}
