/*
 * Builds the story side of the main scene onto the canvas. This covers the task window with its
 * to-do list and news feed, the reward and congratulations popups, the decoration picker with two
 * town decoration tasks, the dialogue box, name entry, the tutorial and the cones info, and
 * finally GameManager's presents. BuildStory calls the helpers in a fixed order and passes one on
 * and off sprite pair to both the tab buttons and the decoration picker. Parts are linked by field
 * name through Build.Set. The code needs GameManager already on the canvas and the task, dialogue
 * and character assets loadable from Resources.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>
    /// The story parts of the main scene: task window and feed, decorations, dialogue, name entry,
    /// tutorial, rewards and the cones info window. Their data is in src/Resources.
    /// </summary>
    public static partial class MainScene
    {
        /// <summary>
        /// Create runs this before BuildServices. Its last step reads GameManager from the canvas,
        /// so Create must have added it first; otherwise GetComponent returns null and the
        /// assignment throws.
        /// </summary>
        static partial void BuildStory(GameObject canvas)
        {
            // The same on and off sprites serve the tab buttons and the decoration picker's
            // selected and unselected backgrounds.
            Sprite on = Build.Sprite("On"), off = Build.Sprite("Off");
            StoryTaskWindow(canvas, on, off);

            // The NotEnoughCones component itself is not kept; only its panel receives a text and
            // a PlayNow button.
            Popup<NotEnoughCones>(canvas, "NotEnoughCones", out GameObject cones);
            Build.Label(cones, "Text", "Not enough cones! Win a level to earn more.");
            Build.Button(cones, "PlayNow");

            GetRewardWindow rewardWindow = Popup<GetRewardWindow>(canvas, "GetRewardWindow", out GameObject reward);
            SpineController present = Build.Add<SpineController>(reward, "Present");
            present.m_delay = 0.25f;
            Build.Set(rewardWindow, ("m_present", present), ("m_coin", Build.Add<Image>(reward, "Coin")), ("m_coinAmountText", Build.Label(reward, "Coins")));
            Build.Button(reward, "Collect");

            CongratulationsWindow congratulations = Popup<CongratulationsWindow>(canvas, "CongratulationsWindow", out GameObject congratulationsPanel);
            Build.Button(congratulationsPanel, "Continue");
            congratulations.m_fireworks = new List<Fireworks>();
            // Two fireworks go on the window object itself. The one for i = 0 starts at delay 0
            // and the one for i = 1 at 0.5, and each points back to the window.
            for (int i = 0; i < 2; i++)
            {
                Fireworks fireworks = Build.Add<Fireworks>(congratulations.gameObject, "Fireworks" + i);
                fireworks.m_delay = i * 0.5f;
                Build.Set(fireworks, ("m_congratulationsWindow", congratulations));
            }

            StoryDecorations(canvas, on, off);
            Build.Add<DialogueManager>(canvas, "Dialogue").m_letterSpeed = 60;
            StoryEnterName(canvas);
            StoryTutorial(canvas);
            StoryConesInfo(canvas);

            // The three presents come in this order. The first two need 2 tasks and pay 300 and
            // then 500 coins. The third needs 4 tasks and pays 500. The second and third both name
            // Task 6 as the next task, and any asset that fails to load stays null.
            canvas.GetComponent<GameManager>().m_presents = new[]
            {
                new PresentConfig { m_tasksToUnlock = 2, m_coinsReward = 300, m_nextTask = Resources.Load<TaskConfig>("Tasks/Task 3") },
                new PresentConfig { m_tasksToUnlock = 2, m_coinsReward = 500, m_nextTask = Resources.Load<TaskConfig>("Tasks/Task 6") },
                new PresentConfig { m_tasksToUnlock = 4, m_coinsReward = 500, m_nextTask = Resources.Load<TaskConfig>("Tasks/Task 6") }
            };
        }

        private static void StoryTaskWindow(GameObject canvas, Sprite on, Sprite off)
        {
            TaskWindow tasks = Popup<TaskWindow>(canvas, "TaskWindow", out GameObject window);
            GameObject todo = Build.Child(window, "ToDo");
            RectTransform bar = Build.Child(todo, "PresentBar").transform as RectTransform;
            // The present bar is sized 400 by 40 and kept as a RectTransform for
            // m_taskBarTransform.
            bar.sizeDelta = new Vector2(400, 40);
            Build.Button(todo, "Present");
            RectTransform list = Build.Child(todo, "Tasks").transform as RectTransform;
            // Three slots are created hidden. StoryParts then gives each one a child for every
            // listed field, named after that field, and links it.
            for (int i = 0; i < 3; i++)
            {
                TaskItem slot = Build.Add<TaskItem>(list.gameObject, "Slot" + i, false);
                slot.m_taskSpacing = -160;
                StoryParts(Build.Set(slot, ("m_rectTransform", slot.transform)), "m_itemImage", "m_itemName", "m_conesNeeded", "m_button",
                    "m_lastConeAnimation", "m_lastConeAnimationText", "m_okIcon", "m_doItText", "m_openText");
            }
            GameObject news = Build.Child(window, "NewsFeed", false);
            // Feed is the only news page left active; Photos, Friends and Profiles start hidden.
            GameObject feed = Build.Child(news, "Feed"), photos = Build.Child(news, "Photos", false), friends = Build.Child(news, "Friends", false);
            GameObject profiles = Build.Child(news, "Profiles", false);
            Build.Add<GetPlayerName>(feed, "Player");
            string[] posts = { "Welcome to the town, &!", "& made the park lovely!" };
            string[] names = { "Grandpa", "Lucy" };
            // Each pass builds one feed post, one photo and one friend. For i = 0 the post and
            // photo unlock at 1 and the friend is Lucy (names[1 - i]); for i = 1 they unlock at 2
            // and the friend is Grandpa. The friends therefore run in the reverse order of the
            // posts.
            for (int i = 0; i < 2; i++)
            {
                FeedEntries entry = Build.Add<FeedEntries>(feed, "Post" + (i + 1));
                // Posts, photos and friends each count against a different save value:
                // FeedUnlocked, PhotosUnlocked and FriendsUnlocked.
                entry.m_saveData = SaveData.FeedUnlocked;
                entry.m_amountToUnlock = i + 1;
                GameObject post = Build.Child(entry.gameObject, "Post");
                Build.Set(entry, ("m_rectTransform", entry.transform), ("m_avatar", Resources.Load<CharacterAvatar>("Characters/" + names[i])), ("m_text", posts[i]),
                    ("m_image", Build.Add<Image>(post, "m_image")), ("m_nameField", Build.Label(post, "m_nameField")), ("m_textField", Build.Label(post, "m_textField")));
                UBSD_Photos photo = Build.Add<UBSD_Photos>(photos, "Photo" + (i + 1));
                photo.m_saveData = SaveData.PhotosUnlocked;
                photo.m_amountToUnlock = i + 1;
                Build.Set(photo, ("m_onVariant", Build.Add<Image>(photo.gameObject, "Photo").gameObject), ("m_offVariant", Build.Child(photo.gameObject, "Locked")));
                UnlockBySaveData friend = Build.Add<UnlockBySaveData>(friends, names[1 - i]);
                friend.m_saveData = SaveData.FriendsUnlocked;
                friend.m_amountToUnlock = i + 1;
                // Each friend's profile is a hidden child of Profiles with the friend's name,
                // labeled from the character asset's m_name. That asset must load, or reading
                // m_name throws.
                GameObject profile = Build.Child(profiles, names[1 - i], false);
                Build.Label(profile, "Name", Resources.Load<CharacterAvatar>("Characters/" + names[1 - i]).m_name);
                // The friend's photo button is pointed at that profile's transform.
                Build.Set(Build.Add<FriendsPhotoButton>(friend.gameObject, "Photo"), ("m_profileToOpen", profile.transform));
            }
            // The main tabs sit on the task window and the news tabs on the news page. In both
            // arrays the first tab is the one drawn as selected.
            Build.Set(tasks, ("m_taskBarTransform", bar), ("m_taskBarText", Build.Label(todo, "Percent")), ("m_taskList", list),
                ("m_mainWindowButtons", StoryTabs(window, on, off, ButtonSelectedVariant.Todo, ButtonSelectedVariant.Newsfeed)),
                ("m_newsFeedButtons", StoryTabs(news, on, off, ButtonSelectedVariant.Feed, ButtonSelectedVariant.Photos, ButtonSelectedVariant.Friends)),
                ("m_toDoWindow", todo), ("m_newsFeedWindow", news), ("m_feedWindow", feed), ("m_photosWindow", photos),
                ("m_friendsWindow", friends), ("m_friendsProfileParent", profiles));
        }

        /// <summary>
        /// Makes one tab button per variant, named after the variant plus Tab, in the order given.
        /// Index 0 gets the on sprite and the rest get the off sprite, so the first variant starts
        /// out looking selected. The cast needs the button's target graphic to be an Image.
        /// </summary>
        private static ButtonSelected[] StoryTabs(GameObject parent, Sprite on, Sprite off, params ButtonSelectedVariant[] variants)
        {
            return variants.Select((variant, i) =>
            {
                Button button = Build.Button(parent, variant + "Tab");
                ButtonSelected tab = button.gameObject.AddComponent<ButtonSelected>();
                tab.m_buttonVariant = variant;
                tab.m_button = button;
                ((Image)button.targetGraphic).sprite = i == 0 ? on : off;
                // Build.Set returns the tab itself, which Select then collects into the array.
                return Build.Set(tab, ("m_buttonImage", button.targetGraphic), ("m_buttonOn", on), ("m_buttonOff", off));
            }).ToArray();
        }

        /// <summary>
        /// Builds the three-slot decoration picker on the canvas and a Town root holding two
        /// decoration tasks.
        /// </summary>
        private static void StoryDecorations(GameObject canvas, Sprite selected, Sprite notSelected)
        {
            DecorationManager manager = Build.Add<DecorationManager>(canvas, "Decoration");
            GameObject panel = Build.Child(manager.gameObject, "BottomPanel");
            // The array size of 3 matches the loop. Each slot bundles its button, picture, bubble
            // with name, owned mark, and coin with price.
            manager.m_buttonsConfig = new DecorationManagerConfig[3];
            for (int i = 0; i < 3; i++)
            {
                Image button = Build.Add<Image>(panel, "Variant" + i);
                button.gameObject.AddComponent<DecorationVariationButton>();
                GameObject bubble = Build.Child(button.gameObject, "Bubble"), coin = Build.Child(bubble, "Coin");
                manager.m_buttonsConfig[i] = new DecorationManagerConfig
                {
                    m_selectionButtons = button, m_decorationImages = Build.Add<Image>(button.gameObject, "Picture"),
                    m_decorationBubble = bubble, m_decorationText = Build.Label(bubble, "Name"),
                    m_alreadyPurchased = Build.Child(bubble, "Owned"), m_coin = coin, m_coinAmountText = Build.Label(coin, "Price")
                };
            }
            Build.Set(manager, ("m_bottomPanel", panel.transform), ("m_selectedBG", selected), ("m_notSelectedBG", notSelected));

            GameObject town = Build.Root("Town");
            // There is one variant set per task: variants[0] for Task 1 and variants[1] for Task
            // 4.
            string[][] variants = { new[] { "Wooden table", "Marble table", "Golden table" }, new[] { "Green bench", "Red bench", "Stone bench" } };
            int[] taskNumbers = { 1, 4 };
            for (int t = 0; t < 2; t++)
            {
                DecorationTaskManager task = Build.Add<DecorationTaskManager>(town, "Task" + taskNumbers[t]);
                task.m_task = Resources.Load<TaskConfig>("Tasks/Task " + taskNumbers[t]);
                // Task 1 (t = 0) plays Dialogue 2, and Task 4 plays Dialogue 5.
                task.m_dialogueToPlay = Resources.Load<Dialogue>("Dialogues/Dialogue " + (t == 0 ? 2 : 5));
                // Cost is the variant's index times 100, so the wooden table and the green bench
                // cost 0, the next variant 100 and the last 200. Each sprite is looked up by the
                // variant's name.
                task.m_decorationConfig = variants[t].Select((name, i) => new DecorationConfig { m_name = name, m_sprite = Build.Sprite(name), m_cost = i * 100 }).ToArray();
                task.m_objectsToDisableAfter = new[] { Build.Child(task.gameObject, "EmptySpot") };
                // The item is named after the loaded task's item sprite. Tasks/Task 1 and
                // Tasks/Task 4 must therefore load with m_itemSprite set, or this line throws.
                SpriteRenderer item = Build.Add<SpriteRenderer>(task.gameObject, task.m_task.m_itemSprite.name);
                ((RectTransform)item.transform).sizeDelta = new Vector2(2, 2);
                // The two items sit side by side, at x = 0 and x = 4.
                item.transform.position = new Vector3(t * 4, 0, 0);
                task.m_glowItem = item.gameObject.AddComponent<ItemBehaviour>();
                // The glow item's variations are the same three sprites in the same order as
                // m_decorationConfig, so index i means the same variant in both.
                task.m_glowItem.m_variations = task.m_decorationConfig.Select(c => c.m_sprite).ToArray();
                // The item is the one object disabled before, and EmptySpot is the one object
                // disabled after.
                task.m_objectsToDisableBefore = new[] { item.gameObject };
                Build.Set(task.m_glowItem, ("_neighbors", new List<ItemBehaviour>()));
            }
            // Town is switched on here, as soon as both tasks are wired, while World and Canvas
            // wait for the end of Create.
            town.SetActive(true);
        }

        /// <summary>
        /// The name screen starts with a gray OK button that cannot be pressed. m_normalButton and
        /// m_grayButton hold the two sprites for that button, and the gray one is the very sprite
        /// already on it.
        /// </summary>
        private static void StoryEnterName(GameObject canvas)
        {
            EnterNameManager enterName = Build.Add<EnterNameManager>(canvas, "EnterName");
            GameObject screen = Build.Add<Image>(enterName.gameObject, "Screen").gameObject;
            Build.Label(screen, "Title", "What is your name?");
            InputField field = Build.Add<InputField>(screen, "Name");
            field.textComponent = Build.Label(field.gameObject, "Text");
            Button ok = Build.Button(screen, "OK");
            ok.interactable = false;
            Sprite gray = Build.Sprite("Gray button");
            ((Image)ok.targetGraphic).sprite = gray;
            Build.Set(enterName, ("m_background", Build.Add<Image>(enterName.gameObject, "Background")), ("m_screen", screen.GetComponent<Image>()),
                ("m_inputField", field), ("m_inputText", field.textComponent), ("m_okButton", ok.targetGraphic),
                ("m_normalButton", Build.Sprite("Button")), ("m_grayButton", gray));
        }

        private static void StoryTutorial(GameObject canvas)
        {
            TutorialManager tutorial = Build.Add<TutorialManager>(canvas, "Tutorial");
            tutorial.m_taskManagerDialogueText = "Tap the task to do it.";
            tutorial.m_decorationDialogueText = "Choose how it looks.";
            tutorial.m_decorationChangeDialogueText = "Hold a decoration to change it.";
            tutorial.m_rewardDialogueText = "Open your present!";
            tutorial.m_newsFeedDialogueText = "See what your friends are up to.";
            tutorial.m_letterDialogueText = "You have a letter.";
            GameObject bubble = Build.Child(tutorial.gameObject, "Bubble");
            // The bubble's label starts with its own opening line, which differs from the step
            // texts set above. The three cutouts are passed in the order HUD, Task, Present.
            Build.Set(tutorial,
                ("m_dialogueTransform", bubble.transform), ("m_dialogueText", Build.Label(bubble, "Text", "Tap the task button to see your tasks.")),
                ("m_cutOut", new[] { "HUD", "Task", "Present" }.Select(n => Build.Child(tutorial.gameObject, "CutOut" + n).transform).ToArray()));
        }

        private static void StoryConesInfo(GameObject canvas)
        {
            showCycle info = Build.Add<showCycle>(canvas, "ConesInfo");
            Image background = Build.Add<Image>(info.gameObject, "Background");
            background.color = new Color(0, 0, 0, 0.75f);
            // The info screen is a 75% black backdrop holding three pictures in a fixed order, two
            // arrows, Arrow1 and Arrow2, and a Tap to continue label passed as a GameObject.
            info.images = new[] { "WinLevels", "EarnCones", "DoTasks" }.Select(n => Build.Add<Image>(background.gameObject, n)).ToArray();
            info.arrows = Enumerable.Range(1, 2).Select(i => Build.Add<Image>(background.gameObject, "Arrow" + i)).ToArray();
            Build.Set(info, ("m_background", background), ("m_tapToContinueGameObject", Build.Label(background.gameObject, "Tap", "Tap to continue").gameObject));
        }

        /// <summary>Gives the named fields blank parts under the target, for a component used before it wakes.</summary>
        private static void StoryParts(Component target, params string[] fields)
        {
            // A field typed GameObject receives the new child itself. A field of any other type
            // receives a component of exactly that type, added to the child, so every listed field
            // must be a GameObject or a Component type.
            foreach (string field in fields)
            {
                FieldInfo info = Build.Field(target, field);
                GameObject part = Build.Child(target.gameObject, field);
                info.SetValue(target, info.FieldType == typeof(GameObject) ? part : part.AddComponent(info.FieldType));
            }
        }
    }
}
