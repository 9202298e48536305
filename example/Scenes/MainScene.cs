/*
 * Registers the main scene builder and builds the scene's core. It first makes a World root with
 * two character models and a talk bubble, then a Canvas carrying GameManager, LifeManager, the
 * HUD, the intro video, the start screen and several popups. Create then hands the canvas to
 * BuildStory and BuildServices, which add their own parts, and only afterwards activates World and
 * then Canvas. Popup gives each window a dimmed background and a Window panel, and Highlight adds
 * a shine to a start-screen button and leaves that button hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>
    /// The main scene's core: the camera, the home with its models, the start screen, the intro video, the HUD,
    /// lives and the level window. The story's parts are built in MainScene.Story.cs, the services' in MainScene.Services.cs.
    /// </summary>
    public static partial class MainScene
    {
        private static readonly string[] IceCreams = { "Vanilla", "Chocolate", "Caramel", "Mint", "Pistachio", "Lemon", "Cherry", "Sherbet" };

        public static void Register()
        {
            // Host runs Create whenever the MainScene name is built; calling this again only
            // replaces the same entry.
            Host.Builders["MainScene"] = Create;
        }

        static partial void BuildStory(GameObject canvas);

        static partial void BuildServices(GameObject canvas);

        private static void Create()
        {
            GameObject world = Build.Root("World");
            ModelsSceneManager models = world.AddComponent<ModelsSceneManager>();
            // Two models, Grandpa and then Lucy, each an object with a disabled Animator. The talk
            // bubble follows index 0, Grandpa.
            models.m_models = new[] { Model(world, "Grandpa"), Model(world, "Lucy") };
            models.m_talkBubble = Build.Add<TalkBubbleBehaviour>(world, "TalkBubble");
            Build.Set(models.m_talkBubble, ("_follow", models.m_models[0]));
            models.m_constructionEffect = Engine.Prefab("ConstructionEffect");

            GameObject canvas = Build.Root("Canvas");
            GameManager game = canvas.AddComponent<GameManager>();
            // There is one config per ice cream name, eight in the array's order, and each icon
            // sprite is looked up by the flavor's name.
            game.m_icecreams = IceCreams.Select(n => new IceCreamsConfig { m_name = n, m_icon = Build.Sprite(n) }).ToArray();
            canvas.AddComponent<LifeManager>();

            GameObject hud = Build.Child(canvas, "HUD");
            HUDManager hudManager = hud.AddComponent<HUDManager>();
            GameObject lives = Build.Child(hud, "Lives"), coins = Build.Child(hud, "Coins"), cones = Build.Child(hud, "Cones");
            // On the HUD the lives counter starts showing 5 and Full, while the coin and cone
            // labels start empty until something sets them.
            Build.Set(hudManager,
                ("m_heartIcon", lives.transform),
                ("m_heartNumberText", Build.Label(lives, "Number", "5")),
                ("m_heartTimerText", Build.Label(lives, "Timer", "Full")),
                ("m_coinIcon", coins.transform),
                ("m_coinText", Build.Label(coins, "Number")),
                ("m_coneIcon", cones.transform),
                ("m_coneText", Build.Label(cones, "Number")),
                ("m_taskButton", Build.Button(hud, "TaskButton").targetGraphic));
            Button play = Build.Button(hud, "PlayButton");
            Build.Set(hudManager, ("m_playButton", play.targetGraphic), ("m_playButtonText", Build.Label(play.gameObject, "Level")));

            VideoManager video = Build.Add<VideoManager>(canvas, "Video");
            // The intro's cut-out grows to a size of 3000 over 1 second. The first sequence comes
            // from Resources and is null if that asset is absent.
            video.m_cutOutFinalSize = 3000;
            video.m_cutOutAnimationTime = 1;
            video.m_firstSequence = Resources.Load<AnimationSequence>("Sequences/Intro");

            StartScreenController start = Build.Add<StartScreenController>(canvas, "StartScreen");
            // The start screen loads MainScene, the same name this builder is registered under.
            start.m_sceneToLoad = "MainScene";
            start.play_button = Build.Button(start.gameObject, "PlayButton");
            // Highlight hides the button it decorates, so both start-screen buttons begin
            // inactive.
            start.m_playHighlight = Highlight(start.play_button);
            start.fb_button = Build.Button(start.gameObject, "FacebookButton");
            start.m_facebookHighlight = Highlight(start.fb_button);
            start.id = Build.Label(start.gameObject, "Id");
            Build.Add<NoConnectionDialogue>(start.gameObject, "NoConnection").m_window = Build.Label(start.gameObject, "NoConnectionWindow", "No connection").gameObject;

            NoMoreLivesWindow livesWindow = Popup<NoMoreLivesWindow>(canvas, "LivesWindow", out GameObject livesPanel);
            // There are three sprites, for no lives, some lives and full lives, and the refill
            // price label starts at 100.
            Build.Set(livesWindow,
                ("m_window1", Build.Sprite("NoLives")),
                ("m_window2", Build.Sprite("SomeLives")),
                ("m_window3", Build.Sprite("FullLives")),
                ("m_windowImage", Build.Add<Image>(livesPanel, "Picture")),
                ("m_nextLifeText", Build.Label(livesPanel, "NextLife")),
                ("m_replenishText", Build.Label(livesPanel, "RefillPrice", "100")));

            PlayLevel level = Popup<PlayLevel>(canvas, "PlayLevel", out GameObject levelPanel);
            Build.Set(level,
                ("m_levelNumber", Build.Label(levelPanel, "Level")),
                ("m_objectivesIcons", Enumerable.Range(1, 2).Select(i => Build.Add<Image>(levelPanel, "Goal" + i + "Icon", false)).ToArray()),
                ("m_objectivesText", Enumerable.Range(1, 2).Select(i => Build.Add<Text>(levelPanel, "Goal" + i, false)).ToArray()));

            Popup<UpdateGameWindow>(canvas, "UpdateGame", out GameObject updatePanel);
            Build.Label(updatePanel, "Text", "A new update is ready");

            NewDay day = Build.Add<NewDay>(canvas, "NewDay");
            day.m_background = Build.Add<Image>(day.gameObject, "Background");
            GameObject dayText = Build.Label(day.gameObject, "Text", "A new day").gameObject;
            dayText.AddComponent<Animator>();
            dayText.AddComponent<AudioSource>();
            day.m_textAnim = dayText.AddComponent<newAreaScreen>();

            SomeTimeLater later = Build.Add<SomeTimeLater>(canvas, "SomeTimeLater");
            later.m_background = Build.Add<Image>(later.gameObject, "Background");
            later.m_text = Build.Label(later.gameObject, "Text", "Some time later...");

            // The camera with CameraTouchManager and the SoundManager are built in MainScene.Services.cs; DialogueManager,
            // TaskWindow and TutorialManager in MainScene.Story.cs.
            BuildStory(canvas);
            // Both calls add their parts to this canvas. BuildStory reads the GameManager added
            // above, so both must run before the canvas is finished.
            BuildServices(canvas);
            // The canvas becomes the last root, as in the scene: GameManager's Start reads CameraTouchManager.instance,
            // which that manager sets in its own Start.
            canvas.transform.SetParent(null);
            // World switches on before Canvas, and only after every part of both is wired.
            world.SetActive(true);
            canvas.SetActive(true);
        }

        private static Transform Model(GameObject world, string name)
        {
            // The Animator is disabled, so the model does not animate; only its transform is
            // returned, for m_models.
            Animator animator = Build.Add<Animator>(world, name);
            animator.enabled = false;
            return animator.transform;
        }

        private static HighlightAnimation Highlight(Button button)
        {
            HighlightAnimation highlight = Build.Add<HighlightAnimation>(button.gameObject, "Highlight");
            Build.Set(highlight, ("m_highlight", Build.Add<Image>(highlight.gameObject, "Shine").rectTransform));
            // Every caller of Highlight therefore gets back a button that is inactive.
            button.gameObject.SetActive(false);
            return highlight;
        }

        /// <summary>A window: its dimmed background and the panel that scales in, under one object.</summary>
        private static T Popup<T>(GameObject canvas, string name, out GameObject panel) where T : Window
        {
            // The window object goes on the canvas. Its background and its panel are both children
            // of it, and the panel is also kept as m_window.
            T window = Build.Add<T>(canvas, name);
            window.m_background = Build.Add<Image>(window.gameObject, "Background");
            // Black at 0.6 alpha dims whatever lies behind the panel.
            window.m_background.color = new Color(0, 0, 0, 0.6f);
            panel = Build.Child(window.gameObject, "Window");
            Build.Set(window, ("m_window", panel.transform));
            return window;
        }
    }
}
