/*
 * Builds the four scenes in code. Register maps build indices 0 to 3 to builders that create
 * GameObjects, add components and fill their fields by name through Engine.SetField. Small helpers
 * each create one object: Ui places a RectTransform object at a screen position, World makes a
 * world object with a collider, and Label, Click, Picture and Speaker add a Text with a
 * TextAdapter, a Button, an Image or an AudioSource. Templates sit under an inactive Prefabs
 * object, so they are inactive in the hierarchy and Look and Click pass them over. Button
 * listeners are added here, so a click command reaches its handler.
 */
using System;
using Assets.Core.HyperEngine.Scripts.UnityObjects.UI;
using Assets.Game.Scripts.Entities;
using Assets.Game.Scripts.Logic;
using Assets.Scripts.UI;
using JellyTools.Appsflyer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The four scenes by build index, as the engine's scene files would hold them: objects,
    /// components, serialized fields, prefabs under an inactive parent, and button wiring.
    /// UI objects stand at screen positions, the rest in the world.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Levels by index, each a count of colours, fish per group, black fish and rocks, handed
        /// to FishSpawner as levelsData. The first level has 2 colours of 2 fish each, one black
        /// fish and no rocks.
        /// </summary>
        public static readonly LevelData[] Levels =
        {
            new LevelData { NumberOfColors = 2, NumberOfFishPerGroup = 2, NumberOfBlackFish = 1, NumberOfRocks = 0 },
            new LevelData { NumberOfColors = 2, NumberOfFishPerGroup = 3, NumberOfBlackFish = 1, NumberOfRocks = 0 },
            new LevelData { NumberOfColors = 3, NumberOfFishPerGroup = 3, NumberOfBlackFish = 2, NumberOfRocks = 1 },
        };

        /// <summary>
        /// A builder runs only when its index is loaded; the events URL is captured for scene 3,
        /// where AnalyticsEventSender receives it.
        /// </summary>
        public static void Register(string eventsUrl)
        {
            Engine.RegisterScene(0, () => new GameObject("GameStarter").AddComponent<GameStarter>());
            Engine.RegisterScene(1, BuildCollection);
            Engine.RegisterScene(2, BuildGame);
            Engine.RegisterScene(3, () => BuildSharedUi(eventsUrl));
        }

        /// <summary>
        /// Index 1: the collection screen plus one CollectionItem template, with its avatar image
        /// and selection overlay as children.
        /// </summary>
        static void BuildCollection()
        {
            // The item template goes under a new inactive Prefabs parent, so it is not active in
            // the hierarchy itself.
            var item = Ui("CollectionItem", 540, 1000, Prefabs());
            Add<CollectionItem>(item.gameObject, ("_image", Picture("Avatar", 540, 1000, item)), ("_selectedOverlay", Ui("Selected", 540, 1000, item).gameObject));

            var screen = Ui("CollectionScreen", 540, 960);
            // Each pair gives a field name of CollectionScreen and its value, and Set passes them
            // to Engine.SetField in the order written.
            Add<CollectionScreen>(screen.gameObject,
                ("_collectionItemPrefab", item.GetComponent<CollectionItem>()),
                ("_itemContainer", Ui("Items", 540, 1000, screen)),
                ("_unlockPriceText", Label("UnlockPrice", 540, 400, screen)),
                ("_unlockButton", Click("Unlock", 540, 300, null, screen)),
                ("_unlockButtonText", Label("UnlockLabel", 540, 300, screen, "Unlock random")),
                ("_selectedCollectible", Picture("SelectedAvatar", 540, 1500, screen)),
                ("_collectedCountText", Label("CollectedCount", 540, 1300, screen)));
        }

        /// <summary>
        /// Index 2: camera, templates, the game manager and its screens, fish spawner, shape
        /// drawing, coins, level display, score popups and sounds.
        /// </summary>
        static void BuildGame()
        {
            // The MainCamera tag is what lets Camera.main find it; with orthographic size 10 it
            // sees 10 world units above and below its centre.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 10;

            var prefabs = Prefabs();
            // Fish, rock, corner and coin are templates under one inactive parent, with collider
            // sizes in world units.
            var fish = World("Fish", prefabs, new Vector2(1, 1)).AddComponent<Fish>();
            var rock = World("Rock", prefabs, new Vector2(2, 2));
            rock.tag = "Rock";
            // The rock carries a Fish with isRock set, so Look prints ' rock', and its Rock tag
            // makes Look print its sprite name as well.
            Add<Fish>(rock, ("isRock", true));
            Add<RandomSprite>(rock, ("sprites", new[] { new Sprite { name = "Rock1" }, new Sprite { name = "Rock2" }, new Sprite { name = "Rock3" } }));
            // The corner is built with a collider but no sprite.
            var corner = World("Corner", prefabs, new Vector2(3, 3), false);
            corner.tag = "Corner";
            var coin = World("Coin", prefabs, new Vector2(1.5f, 1.5f)).AddComponent<CurrencyObject>();

            var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            var gameOver = Ui("GameOverScreen", 540, 960).gameObject;
            Add<GameOverScreen>(gameOver, ("_scoreText", Label("GameOverScore", 540, 1200, gameOver.transform)),
                ("_highScoreText", Label("GameOverHighScore", 540, 1100, gameOver.transform)));
            // GameOverScreen is added first so that GetComponent finds it when these buttons are
            // wired.
            Click("PlayAgain", 540, 700, gameOver.GetComponent<GameOverScreen>().OnClickedPlayAgain, gameOver.transform);
            Click("GameOverLobby", 540, 550, gameOver.GetComponent<GameOverScreen>().OnClickedBackToLobby, gameOver.transform);
            var continueScreen = Ui("ContinueScreen", 540, 960).gameObject;
            // Continue gets no listener here; ContinueScreen holds it in RVButton.
            Add<ContinueScreen>(continueScreen, ("RVButton", Click("Continue", 540, 800, null, continueScreen.transform)),
                ("_scoreText", Label("ContinueScore", 540, 1200, continueScreen.transform)),
                ("fillBack", Picture("ContinueFillBack", 540, 1000, continueScreen.transform)),
                ("fillFront", Picture("ContinueFillFront", 540, 1000, continueScreen.transform)));
            var tutorial = Ui("MiniTutorial", 540, 960).gameObject;
            Label("TutorialText", 540, 1000, tutorial.transform, "Draw a loop around fish of one colour");
            Click("TutorialButton", 540, 800, gameManager.TutorialFinished, tutorial.transform);
            // GameManager is wired to its screens while they are still active.
            Set(gameManager, ("_scoresText", Label("Score", 540, 1800)), ("_gameOverScreen", gameOver.GetComponent<GameOverScreen>()),
                ("_continueScreen", continueScreen.GetComponent<ContinueScreen>()),
                ("_levelUpParticles", new GameObject("LevelUpParticles").AddComponent<ParticleSystem>()), ("_miniTutorial", tutorial));
            // The three screens are switched off after wiring, so Look and Click pass them over
            // until something activates them.
            gameOver.SetActive(false);
            continueScreen.SetActive(false);
            tutorial.SetActive(false);

            // Five colours, of which the levels above use at most 3.
            Add<FishSpawner>(new GameObject("FishSpawner"), ("_fishPrefab", fish), ("_rockPrefab", rock), ("_cornerPrefab", corner),
                ("_fishColors", new[] { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.3f), new Color(0.95f, 0.8f, 0.1f), new Color(0.6f, 0.3f, 0.8f) }),
                ("_badFishSprite", new Sprite { name = "BlackFish" }), ("levelsData", Levels));

            // The line starts disabled.
            var line = new GameObject("Line").AddComponent<LineRenderer>();
            line.enabled = false;
            var shape = new GameObject("SelectionShape");
            shape.AddComponent<MeshFilter>();
            shape.AddComponent<MeshRenderer>();
            shape.AddComponent<PolygonCollider2D>();
            Add<ShapeDrawingController>(new GameObject("ShapeDrawing"), ("_lineRenderer", line), ("_shapeCreator", shape.AddComponent<PhysicsShapeCreator>()));

            // One second between coin spawns and one coin per level.
            Add<CurrencySpawner>(new GameObject("CurrencySpawner"), ("_currencyPrefab", coin), ("_delayBetweenSpawns", 1f), ("_currencyPerLevel", 1));
            Add<LevelIndicator>(Ui("LevelIndicator", 540, 1700).gameObject, ("_levelText", Label("Level", 300, 1700)),
                ("_nextLevelText", Label("NextLevel", 780, 1700)), ("progressBar", Picture("LevelProgress", 540, 1700)));

            var fishPopup = Ui("FishScorePopup", 540, 960);
            // The fish score popup uses blinkType 0; the level-up popup uses 1 and also gets an
            // Animation whose clip lasts 1.5 seconds.
            Add<ScoreGainIndicator>(fishPopup.gameObject, ("_text", Label("FishScore", 540, 960, fishPopup)), ("blinkType", 0));
            var levelPopup = Ui("LevelUpPopup", 540, 1200);
            var animation = levelPopup.gameObject.AddComponent<Animation>();
            animation.clip = new AnimationClip { length = 1.5f };
            Add<ScoreGainIndicator>(levelPopup.gameObject, ("_text", Label("LevelUpText", 540, 1200, levelPopup)), ("blinkType", 1), ("animation", animation));

            Add<SoundPlayer>(new GameObject("SoundPlayer"), ("mergeAS", Speaker("MergeSound")), ("fishClearedAS", Speaker("FishClearedSound")),
                ("mismatchAS", Speaker("MismatchSound")), ("badFishAS", Speaker("BadFishSound")));
        }

        /// <summary>
        /// Index 3: lobby and its buttons, shared UI, terms and settings popups, the EventSystem,
        /// and the analytics, ad and attribution objects.
        /// </summary>
        static void BuildSharedUi(string eventsUrl)
        {
            var lobby = Ui("Lobby", 540, 960);
            var buttons = Ui("LobbyButtons", 540, 960, lobby);
            var sound = Click("Sound", 900, 1700, null, buttons);
            // The sound button's Image becomes _buttonImage, with the SoundOff and SoundOn sprites
            // at indices 0 and 1.
            var lobbyButtons = Add<LobbyButtons>(buttons.gameObject, ("_soundBtnStates", new[] { new Sprite { name = "SoundOff" }, new Sprite { name = "SoundOn" } }),
                ("_buttonImage", sound.gameObject.AddComponent<Image>()));
            // The listener is added once LobbyButtons exists, since ToggleSound needs that
            // instance.
            sound.onClick.AddListener(lobbyButtons.ToggleSound);
            var lobbyScreen = Add<Lobby>(lobby.gameObject, ("_highScoreText", Label("HighScore", 540, 1400, lobby)),
                ("_bonusTimeText", Label("BonusTime", 540, 1150, lobby)), ("_claimBonusButton", Click("ClaimBonus", 540, 1050, null, lobby)),
                ("animator", buttons.gameObject.AddComponent<Animator>()));
            // Lobby is added above, so these buttons can call its methods.
            Click("Play", 540, 600, lobbyScreen.OnClickedPlay, buttons);
            Click("Collection", 540, 450, lobbyScreen.OnClickedCollection, buttons);

            Add<SharedUi>(Ui("SharedUi", 540, 960).gameObject, ("_currencyText", Label("Coins", 900, 1850)),
                ("_backToLobbyButton", Click("BackToLobby", 120, 1850)), ("lobby", lobbyScreen));

            var terms = Ui("TermsPopup", 540, 960);
            Label("TermsText", 540, 1100, terms, "Please agree to the terms of service and the privacy policy");
            Add<TermsPopup>(terms.gameObject, ("_privacyPolicy", Click("Privacy", 340, 900, null, terms)),
                ("_termsOfService", Click("Terms", 740, 900, null, terms)), ("_agreeButton", Click("Agree", 540, 700, null, terms)),
                ("TermsOfServiceURL", "https://example.com/terms-of-service"), ("PrivacyPolicyURL", "https://example.com/privacy-policy"));

            // The toggle is its own object at the popup's position, not a child of it.
            Add<SettingsPopup>(Ui("SettingsPopup", 900, 1600).gameObject, ("_soundToggle", Ui("SoundToggle", 900, 1600).gameObject.AddComponent<Toggle>()));
            // Gives Host an EventSystem.current for the PointerEventData it builds on a click.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Add<AnalyticsEventSender>(new GameObject("AnalyticsEventSender"), ("eventsURL", eventsUrl), ("gameID", "fish-loops"));
            new GameObject("IronSourceManager").AddComponent<IronSourceManager>();
            new GameObject("AppsflyerExecuter").AddComponent<AppsflyerExecuter>();
        }

        /// <summary>
        /// Makes a new inactive parent on each call; children keep their own active flag but are
        /// inactive in the hierarchy.
        /// </summary>
        static Transform Prefabs()
        {
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            return prefabs.transform;
        }

        /// <summary>
        /// Parents the object under the given transform, gives it a sprite named after itself
        /// unless sprite is false, and sizes its Collider2D.
        /// </summary>
        static GameObject World(string name, Transform parent, Vector2 colliderSize, bool sprite = true)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            if (sprite)
                gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
            gameObject.AddComponent<Collider2D>().size = colliderSize;
            return gameObject;
        }

        /// <summary>
        /// Position is set before SetParent, which keeps the world position by default, so x and y
        /// stay screen positions whatever the parent.
        /// </summary>
        static Transform Ui(string name, float x, float y, Transform parent = null)
        {
            var gameObject = new GameObject(name, typeof(RectTransform));
            gameObject.transform.position = new Vector3(x, y);
            gameObject.transform.SetParent(parent);
            return gameObject.transform;
        }

        /// <summary>
        /// The Text holds the string that Look prints; the TextAdapter is returned to fill fields.
        /// </summary>
        static TextAdapter Label(string name, float x, float y, Transform parent = null, string text = "")
        {
            var gameObject = Ui(name, x, y, parent).gameObject;
            gameObject.AddComponent<Text>().text = text;
            return gameObject.AddComponent<TextAdapter>();
        }

        /// <summary>
        /// A listener is added only when one is given; without it the button stays unwired here.
        /// </summary>
        static Button Click(string name, float x, float y, UnityAction onClick = null, Transform parent = null)
        {
            var button = Ui(name, x, y, parent).gameObject.AddComponent<Button>();
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        static Image Picture(string name, float x, float y, Transform parent = null) => Ui(name, x, y, parent).gameObject.AddComponent<Image>();

        static AudioSource Speaker(string name) => new GameObject(name).AddComponent<AudioSource>();

        /// <summary>
        /// Adds the component, then fills its fields in argument order.
        /// </summary>
        static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component => Set(gameObject.AddComponent<T>(), fields);

        /// <summary>
        /// Also used on components added earlier, such as GameManager, and returns the component so
        /// it can be passed straight into another field.
        /// </summary>
        static T Set<T>(T component, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
                Engine.SetField(component, field, value);
            return component;
        }
    }
}
