// The scenes of the game, built in code as the engine would load them from its scene files (see
// shared/SCENES.md). Each builder creates the objects, hierarchy, components and field values; the
// engine stand-in then wakes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Actions a wired button runs before its method (Type.Method → action), for the loaded scene.</summary>
    public static readonly Dictionary<string, Action> ButtonWiring = new Dictionary<string, Action>();

    /// <summary>
    /// Holds one entry per tile template, where index i gives template i's element types. The first
    /// six are None and the five plain shapes; the last five pair Seed with each of those shapes,
    /// eleven in all. BuildTemplates makes a tile and a sprite for each index, and SkinsManager
    /// receives both arrays in that order.
    /// </summary>
    static readonly List<PuzzleElementType>[] TileTags =
    {
        new List<PuzzleElementType> { PuzzleElementType.None },
        new List<PuzzleElementType> { PuzzleElementType.X_type },
        new List<PuzzleElementType> { PuzzleElementType.T_type },
        new List<PuzzleElementType> { PuzzleElementType.I_type },
        new List<PuzzleElementType> { PuzzleElementType.L_type },
        new List<PuzzleElementType> { PuzzleElementType.DeadEnd_type },
        new List<PuzzleElementType> { PuzzleElementType.Seed, PuzzleElementType.X_type },
        new List<PuzzleElementType> { PuzzleElementType.Seed, PuzzleElementType.T_type },
        new List<PuzzleElementType> { PuzzleElementType.Seed, PuzzleElementType.I_type },
        new List<PuzzleElementType> { PuzzleElementType.Seed, PuzzleElementType.L_type },
        new List<PuzzleElementType> { PuzzleElementType.Seed, PuzzleElementType.DeadEnd_type },
    };

    /// <summary>The host's Assets folder in the repository, holding Resources/Levels.</summary>
    public static string DefaultAssetsPath { get { return Path.Combine(HostFolder(), "Assets"); } }

    /// <summary>
    /// CallerFilePath supplies this source file's path as it was at compile time. The default
    /// assets folder is therefore the Assets folder beside it.
    /// </summary>
    static string HostFolder([CallerFilePath] string path = "") { return Path.GetDirectoryName(path); }

    public static void Register()
    {
        // These are the same names BuildStart gives ScenesManager, and "Start" is the one
        // HostConsole.Start loads. A renamed scene must change in every one of those places.
        Scene("Start", BuildStart);
        Scene("Random Single", () => BuildSingle(false));
        Scene("Custom Single", () => BuildSingle(true));
        Scene("Tutorial", BuildTutorial);
        Scene("Level Selection", BuildLevelSelection);
        Scene("Level Play", BuildLevelPlay);
        Scene("Level Edit", BuildLevelEdit);
        Scene("Room Selection", BuildRoomSelection);
        Scene("Random Online", BuildRandomOnline);
        Scene("Shop", BuildShop);
    }

    /// <summary>Each scene starts with no button wiring of the scene before.</summary>
    static void Scene(string name, Action builder)
    {
        EngineLoop.RegisterScene(name, () =>
        {
            // Clearing before the builder runs keeps a wired action from the scene being left from
            // firing in the new one.
            ButtonWiring.Clear();
            builder();
        });
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local position, rotation and scale as set, rather than
        // preserving the world pose across the reparent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // An inactive object hides its whole subtree from the host's commands, which walk only
        // objects active in the hierarchy.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Label(GameObject parent, string name)
    {
        return Add<Text>(parent, name);
    }

    /// <summary>A screen: inactive at start, with a CanvasGroup and its SceneElementShadow.</summary>
    static GameObject Screen(GameObject parent, string name, bool active = false)
    {
        // The CanvasGroup is handed to the SceneElementShadow. Show lists an active screen by the
        // name of the object that carries this shadow.
        GameObject go = Obj(name, parent, active);
        SceneElementShadow shadow = go.AddComponent<SceneElementShadow>();
        shadow.canvasGroup = go.AddComponent<CanvasGroup>();
        return go;
    }

    static Image FilledImage(GameObject parent, string name)
    {
        Image image = Add<Image>(parent, name);
        image.type = Image.Type.Filled;
        // A Filled image is what Show reports as a bar, so it starts out as 0.00.
        image.fillAmount = 0;
        return image;
    }

    /// <summary>
    /// Every scene's scripts hang under a root object named SCENE SCRIPTS.
    /// </summary>
    static GameObject SceneScripts() { return Obj("SCENE SCRIPTS", null); }

    static Camera MainCamera()
    {
        GameObject go = Obj("Main Camera", null);
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = 5;
        return cam;
    }

    static GameObject Canvas()
    {
        return Obj("Canvas", null);
    }

    /// <summary>The fade overlay every scene has: a black image and a CanvasGroup that block nothing.</summary>
    static void Overlay(GameObject canvas)
    {
        GameObject go = Obj("Overlay", canvas);
        Image image = go.AddComponent<Image>();
        image.color = Color.black;
        // Neither the image nor its group takes raycasts, so the overlay never catches clicks
        // meant for elements beneath it.
        image.raycastTarget = false;
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        group.blocksRaycasts = false;
        IntersceneShadow shadow = go.AddComponent<IntersceneShadow>();
        shadow.shadowImage = image;
        shadow.canvasGroup = group;
    }

    /// <summary>
    /// Holds references to one scene's templates and hands them to the scene scripts and
    /// SkinsManager.
    /// </summary>
    class Templates
    {
        public GameObject[] tiles;
        public Sprite[] sprites;
        public GameObject slot;
        public GameObject block;
    }

    /// <summary>The prefab templates under an inactive root; each template is itself active.</summary>
    static Templates BuildTemplates()
    {
        // The root is inactive, so every template under it is inactive in the hierarchy. The
        // host's show, tap, press and set commands never reach the templates themselves. Each
        // scene calls this anew and gets its own set.
        GameObject root = Obj("TEMPLATES", null, false);
        Templates t = new Templates { tiles = new GameObject[TileTags.Length], sprites = new Sprite[TileTags.Length] };
        // This curve has the constant value 1 from time 0 to 0.5, and every tile's BubbleAppear
        // shares it.
        AnimationCurve constant = AnimationCurve.Constant(0, 0.5f, 1);
        for (int i = 0; i < TileTags.Length; i++)
        {
            GameObject tile = Obj("Tile " + string.Join("+", TileTags[i]), root);
            GameObject movable = Obj("Movable", tile);
            SpriteRenderer renderer = movable.AddComponent<SpriteRenderer>();
            // Blank placeholder art: the shape at 0 degrees, side 0 up, clockwise.
            t.sprites[i] = new Sprite { name = "blank " + string.Join("+", TileTags[i]) };
            renderer.sprite = t.sprites[i];

            PuzzleElement element = tile.AddComponent<PuzzleElement>();
            // The list is copied, so no template shares a list with TileTags.
            element._elementType = new List<PuzzleElementType>(TileTags[i]);
            element._elementSpec = "default";
            element._cTransform = tile.transform;
            element.movableparts = movable.transform;
            element._elData = new PuzzleElementData();

            RotationFunc rotation = tile.AddComponent<RotationFunc>();
            rotation.movablePart = movable.transform;
            rotation._processTimeType = ProcessTimeType.Update;

            tile.AddComponent<ChargeRepresentation>().spriteRenderer = renderer;
            // The collider's side of 1.27 matches the generator's side size and the edit
            // controller's step.
            tile.AddComponent<BoxCollider>().size = new Vector3(1.27f, 1.27f, 0.2f);

            BubbleAppear bubble = tile.AddComponent<BubbleAppear>();
            bubble.sizeDynamics = constant;
            bubble.waveLength = 0.5f;
            bubble.delayRange = new Vector2(0, 0.2f);
            t.tiles[i] = tile;
        }

        t.slot = Obj("Slot", root);
        UniversalSlotComponent slot = t.slot.AddComponent<UniversalSlotComponent>();
        slot.image = t.slot.AddComponent<Image>();
        // Show reads this text for the slot's name and checks its alpha to mark the slot locked.
        slot.nameText = Label(t.slot, "Label Text");

        t.block = Obj("Block", root);
        t.block.AddComponent<GridLayoutGroup>();
        return t;
    }

    /// <summary>
    /// Gives SkinsManager the tile templates and the sprites as two arrays indexed like TileTags.
    /// </summary>
    static void Skins(GameObject ss, Templates t)
    {
        SkinsManager skins = Add<SkinsManager>(ss, "Skins");
        skins._prefabs = t.tiles;
        skins._sprites = t.sprites;
    }

    /// <summary>
    /// Every generator runs 5 iterations with a side of 1.27. With mixer, a PuzzleMixer joins it on
    /// the same object; Random Single, Custom Single, Tutorial and Random Online ask for one, Level
    /// Edit does not.
    /// </summary>
    static RandomPuzzleCreator Generator(GameObject ss, bool mixer)
    {
        GameObject go = Obj("Generator", ss);
        RandomPuzzleCreator creator = go.AddComponent<RandomPuzzleCreator>();
        creator.readyElements = new List<NonMonoSquarePuzzleElement>();
        creator.iterationNum = 5;
        creator.sidesize = 1.27f;
        if (mixer) go.AddComponent<PuzzleMixer>();
        return creator;
    }

    static void Controller(GameObject ss)
    {
        // Uses the same 1.27 step as the generator's side size.
        Add<LevelEditController>(ss, "Controller").step = 1.27f;
    }

    /// <summary>
    /// Holds references into a scene's Finish screen. Finish fills them and FinishScripts hands
    /// them to the finish script.
    /// </summary>
    class FinishBlock
    {
        public GameObject proceed, finish, next;
        public Text upperLabel, points, tierName;
        public Image expLine;
    }

    /// <summary>Canvas/Proceed (its button calls ShowFinalResults) and the sibling Canvas/Finish screen.</summary>
    static FinishBlock Finish(GameObject canvas, bool withProceed = true)
    {
        FinishBlock f = new FinishBlock();
        // Without a proceed screen the field stays null, and FinishScripts then sets proceedButton
        // to null. Only Tutorial builds a finish block that way.
        if (withProceed) f.proceed = Screen(canvas, "Proceed");
        f.finish = Screen(canvas, "Finish");
        f.upperLabel = Label(f.finish, "Upper Label");
        f.points = Label(f.finish, "Points");
        f.points.gameObject.AddComponent<GradualDigitCounter>();
        f.tierName = Label(f.finish, "Tier Name");
        f.expLine = FilledImage(f.finish, "Exp Line");
        f.expLine.gameObject.AddComponent<GradualImageFiller>();
        f.next = Obj("Next", f.finish);
        return f;
    }

    static T FinishScripts<T>(GameObject ss, FinishBlock f) where T : Component
    {
        GameObject go = Obj("Finish", ss);
        T screen = go.AddComponent<T>();
        // Fields are assigned by name through Set, because the three finish script types do not
        // all have the same fields. A name the type lacks is skipped, so names must be spelled as
        // the fields are, fifshScreenGO included.
        Set(screen, "fifshScreenGO", f.finish);
        Set(screen, "nextLevelGO", f.next);
        Set(screen, "proceedButton", f.proceed);
        Set(screen, "UpperLabelText", f.upperLabel);
        Set(screen, "pointsText", f.points);
        Set(screen, "levelNameText", f.tierName);
        Set(screen, "expLineImg", f.expLine);
        Set(screen, "delayAfterEnd", 0.5f);
        return screen;
    }

    /// <summary>Sets a field the component has, as the inspector would (the finish scripts differ in fields).</summary>
    static void Set(object target, string field, object value)
    {
        // GetField with a name alone finds public fields only. A field not found is left unset
        // without any error.
        var f = target.GetType().GetField(field);
        if (f != null) f.SetValue(target, value);
    }

    // ---------------------------------------------------------------- Start

    static void BuildStart()
    {
        // The global objects are built only while IntersceneData.inst is null. Otherwise this load
        // adds just the scene's own objects below.
        if (IntersceneData.inst == null)
        {
            GameObject global = Obj("GLOBAL SCRIPTS", null);
            global.AddComponent<IntersceneData>();
            global.AddComponent<MainGameManager>();
            ScenesManager scenes = global.AddComponent<ScenesManager>();
            scenes.introSceneName = "";
            scenes.startSceneName = "Start";
            scenes.levelSelectionSceneName = "Level Selection";
            scenes.levelPlaySceneName = "Level Play";
            scenes.tutorialSceneName = "Tutorial";
            scenes.freeLevelEditSceneName = "Level Edit";
            scenes.shopSceneName = "Shop";
            scenes.roomSelectionSceneName = "Room Selection";
            scenes.randomOnlineSceneName = "Random Online";
            scenes.randomSingleSceneName = "Random Single";
            scenes.customSingleSceneName = "Custom Single";

            GameObject user = Obj("User", global);
            user.AddComponent<HubUserInfoManager>()._userData = new HubPlayerData();
            // Tier thresholds rise from 100 to 1500 experience across five tiers in order.
            user.AddComponent<UserTierInfoManager>().tierDataArray = new[]
            {
                new TierData { upperExp = 100, description = "Novice" },
                new TierData { upperExp = 300, description = "Apprentice" },
                new TierData { upperExp = 600, description = "Technician" },
                new TierData { upperExp = 1000, description = "Engineer" },
                new TierData { upperExp = 1500, description = "Master" },
            };
            // Sets one puzzle config per tier, 0 to 4. Boards grow from 4 by 4 to 8 by 8 while the
            // time per element falls from 15 to 6.
            user.AddComponent<TierLevelsConfig>().puzzleConfigs = new[]
            {
                Config(0, 4, 1, 15, 10, 1),
                Config(1, 5, 1, 12, 15, 1),
                Config(2, 6, 2, 10, 20, 2),
                Config(3, 7, 2, 8, 25, 2),
                Config(4, 8, 3, 6, 30, 3),
            };
            Obj("Progress", global).AddComponent<UserInfoManager>().userData = new UserData();
            GameObject services = Obj("Services", global);
            services.AddComponent<GameCenterManager>();
            services.AddComponent<ChartboostManager>();
            services.AddComponent<HubGoogleBillingManager>();
            services.AddComponent<GlobalPluginStates>();
            services.AddComponent<AdManager>();
            services.AddComponent<UpsightServices>();
        }

        Templates t = BuildTemplates();
        MainCamera();
        GameObject canvas = Canvas();
        GameObject logo = Screen(canvas, "Logo");
        GameObject menu = Screen(canvas, "Menu");
        GameObject online = Obj("Online", menu);
        GameObject custom = Obj("Custom", menu);
        Image expLine = FilledImage(menu, "Exp Line");
        GradualImageFiller filler = expLine.gameObject.AddComponent<GradualImageFiller>();
        Text tierName = Label(menu, "Tier Name");
        // A second object named Custom sits directly under the canvas and starts inactive; it
        // holds the list. The Custom under Menu is the button.
        GameObject customScreen = Obj("Custom", canvas, false);
        GameObject list = Obj("List", customScreen);
        list.AddComponent<UniversalList>();
        GameObject nameOffer = Screen(canvas, "Name Offer");
        // The name input's Text is at Canvas/Name Offer/Input/Text.
        Text nameInput = Label(Obj("Input", nameOffer), "Text");
        GameObject friendsOffer = Screen(canvas, "Friends Offer");
        Overlay(canvas);

        GameObject ss = SceneScripts();
        StartSceneManager start = Add<StartSceneManager>(ss, "Start");
        start.logoGO = logo;
        start.startGO = menu;
        start.onlinePuzzleButton = online;
        NameSubmitReminderController name = Add<NameSubmitReminderController>(ss, "Name");
        name.offerScreen = nameOffer;
        name.inputField = nameInput;
        CustomScreenSelectionController customSelection = Add<CustomScreenSelectionController>(ss, "Custom");
        customSelection.customGameButton = custom;
        customSelection.ListGO = list;
        customSelection.grid = list.transform;
        customSelection.slotGO = t.slot;
        GameObject friends = Obj("Friends", ss);
        FriendsInviteOfferController offer = friends.AddComponent<FriendsInviteOfferController>();
        offer.OfferScreenGO = friendsOffer;
        // Both offer fields point at the same Friends Offer screen.
        offer.friendsInviteScreen = friendsOffer;
        offer.levelLimit = 2;
        friends.AddComponent<FriendInvitation>();
        GameObject info = Obj("Info", ss);
        ExpProgressLine line = info.AddComponent<ExpProgressLine>();
        line.filler = filler;
        line.fillTime = 1;
        info.AddComponent<TierNameUI>().levelText = tierName;
        info.AddComponent<SocialPlugin>();
        info.AddComponent<BillingAdapter>();

        // The Custom button opens the list screen, then asks for the size buttons.
        ButtonWiring["CustomScreenSelectionController.ShowCustomPuzzleButtons"] = () => customScreen.SetActive(true);
    }

    static HubPuzzleConfig Config(int tier, int size, int hubs, int time, int points, int pointsPerLeftTime)
    {
        // Boards are square, with width and height both equal to size. Config(2, 6, 2, 10, 20, 2)
        // is tier 2, 6 by 6, 2 starting hubs, 10 time per element, 20 points per element and 2
        // points per unit of time left.
        return new HubPuzzleConfig { tier = tier, width = size, height = size, startHubsCount = hubs, timePerElement = time, pointsPerElement = points, pointPerLeftTime = pointsPerLeftTime };
    }

    // ---------------------------------------------------------------- Random Single / Custom Single

    static void BuildSingle(bool custom)
    {
        // Random Single and Custom Single share this layout. Custom picks the custom manager and
        // statistics and adds MoveToCustomPuzzleLevel beside the finish script.
        Templates t = BuildTemplates();
        Camera cam = MainCamera();
        SmoothCameraControl smooth = cam.gameObject.AddComponent<SmoothCameraControl>();
        smooth.cam = cam;
        smooth.minScroll = 2;
        smooth.maxScroll = 8;
        smooth.scrollSpeed = 0.3f;
        smooth.scrollDunping = 0.1f;

        GameObject canvas = Canvas();
        GameObject hud = Obj("HUD", canvas);
        Text timer = Label(hud, "Timer");
        timer.gameObject.AddComponent<TimerUIController>().timerLabel = timer;
        Text message = Label(hud, "Message");
        ShortMessageController messages = message.gameObject.AddComponent<ShortMessageController>();
        messages.label = message;
        messages.liveTime = 2;
        Add<LevelPlayScreenManager>(hud, "Menu");
        Obj("Solve", hud);
        FinishBlock f = Finish(canvas);
        GameObject funding = Screen(canvas, "Funding");
        Text offerTitle = Label(funding, "Title");
        Text offerText = Label(funding, "Text");
        GameObject timeOver = Screen(canvas, "Time Over");
        Text timeOverText = Label(timeOver, "Text");
        // Unlike Obj, this object is created with a RectTransform and parented without keeping
        // world values. Its Thumb child starts inactive.
        GameObject thumbFrame = new GameObject("Thumb Frame", typeof(RectTransform));
        thumbFrame.transform.SetParent(canvas.transform, false);
        GameObject thumb = Obj("Thumb", thumbFrame, false);
        RawImage thumbImage = thumb.AddComponent<RawImage>();
        GameObject screenshotQuad = Obj("Screenshot", canvas);
        Overlay(canvas);

        GameObject ss = SceneScripts();
        if (custom) Add<PuzzleCustomSingle>(ss, "Manager");
        else Add<PuzzleRandomSingleManager>(ss, "Manager");
        Skins(ss, t);
        Add<PaidAtomicSolver>(ss, "Solver");
        Generator(ss, true);
        Controller(ss);
        if (custom) Add<CustomLevelCountDownStatistics>(ss, "Statistics")._maxProlong = 2;
        else Add<LevelCountDownStatistics>(ss, "Statistics")._maxProlong = 2;
        Add<SingleGameShop>(ss, "Shop");
        Add<InputManager>(ss, "Input");
        FinishLevelScreenManager finish = FinishScripts<FinishLevelScreenManager>(ss, f);
        if (custom) finish.gameObject.AddComponent<MoveToCustomPuzzleLevel>();

        PlayerAtionManager actions = Add<PlayerAtionManager>(ss, "Actions");
        // rootGO is the SCENE SCRIPTS object, which is also the root given to the ad and analytics
        // scripts below.
        actions.rootGO = ss;
        actions.solverPrice = 20;
        actions.prolongationPrice = 30;
        actions.videoRewardAmount = 50;
        actions.prolongAmount = 30;
        actions.offerScreenTitleText = offerTitle;
        actions.offerScreenText = offerText;
        actions.fundingOfferScreen = funding;
        actions.timeOverScreen = timeOver;
        actions.timeOverText = timeOverText;

        GameObject svc = Obj("Svc", ss);
        Add<LevelAdController>(svc, "Ads").root = ss;
        Add<AnaliticsLevelPlay>(svc, "Analytics").root = ss;
        EveryPlayLevel everyplay = Add<EveryPlayLevel>(svc, "Everyplay");
        everyplay.afterFinishDelay = 2;
        everyplay.thumbImage = thumbImage;
        ScreenShot screenshot = Add<ScreenShot>(svc, "ScreenShot");
        screenshot.screenShotMat = new Material();
        screenshot.screensshotQuad = screenshotQuad;
    }

    // ---------------------------------------------------------------- Tutorial

    static void BuildTutorial()
    {
        Templates t = BuildTemplates();
        MainCamera();
        GameObject canvas = Canvas();
        // This scene has no Proceed screen; the finish screen gets a Replay child instead.
        FinishBlock f = Finish(canvas, false);
        Obj("Replay", f.finish);
        Overlay(canvas);

        GameObject ss = SceneScripts();
        PuzzleTutorialManager manager = Add<PuzzleTutorialManager>(ss, "Manager");
        // The tutorial uses a fixed 4 by 4 board.
        manager.boardWidth = 4;
        manager.boardHeight = 4;
        Skins(ss, t);
        Generator(ss, true);
        Controller(ss);
        Add<LevelStatistics>(ss, "Statistics");
        Add<PuzzleTutorialSolver>(ss, "Solver");
        FinishScripts<FinishTutorialScreen>(ss, f);
        Add<InputManager>(ss, "Input");
        Add<AnalyticsTutorial>(Obj("Svc", ss), "Analytics");
    }

    // ---------------------------------------------------------------- Level Selection

    static void BuildLevelSelection()
    {
        Templates t = BuildTemplates();
        MainCamera();
        GameObject canvas = Canvas();
        CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
        // The scaler with its 1280 by 720 reference resolution is also handed to BlocksList.
        scaler.referenceResolution = new Vector2(1280, 720);
        Add<LevelPlayScreenManager>(canvas, "Menu");
        GameObject levels = new GameObject("Levels", typeof(RectTransform));
        levels.transform.SetParent(canvas.transform, false);
        BlocksList blocks = levels.AddComponent<BlocksList>();
        blocks.blockPrefab = t.block;
        // Level slots are grouped six to a block.
        blocks.elementsPerBlock = 6;
        blocks.mainGridLayout = levels.AddComponent<GridLayoutGroup>();
        blocks.scaler = scaler;
        Overlay(canvas);

        GameObject ss = SceneScripts();
        LevelSelectionManager select = Add<LevelSelectionManager>(ss, "Select");
        select.listGO = levels;
        select.slotPrefab = t.slot;
        // Counted once while the scene is built, from the Application.dataPath that Main set.
        select.levelsCount = StoredLevelsCount();
    }

    /// <summary>The number of Level_N.ab files in the assets' Resources/Levels folder.</summary>
    static int StoredLevelsCount()
    {
        string folder = Path.Combine(Application.dataPath, "Resources", "Levels");
        // Counts names matching Level_*.ab in Application.dataPath/Resources/Levels, so Level_1.ab
        // to Level_12.ab give 12. A missing folder gives 0.
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "Level_*.ab").Length : 0;
    }

    // ---------------------------------------------------------------- Level Play

    static void BuildLevelPlay()
    {
        Templates t = BuildTemplates();
        Camera cam = MainCamera();
        // The sound manager gets this AudioSource, which sits on the camera.
        AudioSource audio = cam.gameObject.AddComponent<AudioSource>();
        GameObject canvas = Canvas();
        GameObject hud = Obj("HUD", canvas);
        Add<LevelPlayScreenManager>(hud, "Menu");
        Slider sound = Add<Slider>(hud, "Sound");
        FinishBlock f = Finish(canvas);
        Overlay(canvas);

        GameObject ss = SceneScripts();
        Add<PuzzlePlayManager>(ss, "Manager").finishDelay = 1;
        Add<LevelLoader_Files>(ss, "Loader");
        Skins(ss, t);
        Add<LevelPlayController>(ss, "Controller");
        Add<LevelStatistics>(ss, "Statistics");
        Add<PuzzleMixer>(ss, "Mixer");
        // The destroyer's curve falls from 1 at time 0 to 0 at time 0.5.
        Add<PuzzleDestroyer>(ss, "Destroyer").sizeDynamics = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0));
        FinishScripts<FinishLevelScreenManager>(ss, f);
        Add<InputManager>(ss, "Input");
        Add<CameraControl>(ss, "Camera").cam = cam;
        LevelSoundManager soundManager = Add<LevelSoundManager>(ss, "Sound");
        soundManager.audioSource = audio;
        // There is a single clip, named click.
        soundManager.audioClips = new[] { new AudioClip { name = "click" } };
        soundManager.soundSlider = sound;
    }

    // ---------------------------------------------------------------- Level Edit

    static void BuildLevelEdit()
    {
        Templates t = BuildTemplates();
        MainCamera();
        GameObject canvas = Canvas();
        GameObject palette = Obj("Palette", canvas);
        GameObject content = Obj("Content", palette);
        palette.AddComponent<ElementsVisualList>().contentTransform = content.transform;
        Overlay(canvas);

        GameObject ss = SceneScripts();
        PuzzleEditManager manager = Add<PuzzleEditManager>(ss, "Manager");
        // The editor uses a 6 by 6 board for level number 0, and its generator has no mixer.
        manager.boardWidth = 6;
        manager.boardHeight = 6;
        manager.levelNum = 0;
        Skins(ss, t);
        Generator(ss, false);
        Controller(ss);
        Add<LevelLoader_Files>(ss, "Loader");
        Add<InputManager>(ss, "Input");
        EditorGUIManager editor = Add<EditorGUIManager>(ss, "Editor");
        editor.slotPrefab = t.slot;
        // The editor's slots are listed under the palette.
        editor.listPlace = palette.transform;
    }

    // ---------------------------------------------------------------- Room Selection

    static void BuildRoomSelection()
    {
        Templates t = BuildTemplates();
        MainCamera();
        GameObject canvas = Canvas();
        Text infoLog = Label(canvas, "Info Log");
        GameObject nameScreen = Screen(canvas, "Name Screen");
        Obj("Input", nameScreen);
        GameObject lobby = Screen(canvas, "Lobby Screen");
        Text playerNum = Label(lobby, "Players");
        Text rooms = Label(lobby, "Rooms");
        Text playerName = Label(lobby, "Name");
        GameObject list = Obj("List", lobby);
        list.AddComponent<UniversalList>();
        Overlay(canvas);

        GameObject ss = SceneScripts();
        Add<PUNGamePlayer>(ss, "PUN");
        RoomSelectionManager manager = Add<RoomSelectionManager>(ss, "Lobby");
        manager.infoLog = infoLog;
        manager.playerNumText = playerNum;
        manager.numberOfRoomsText = rooms;
        manager.submitFormName = playerName;
        manager.ListGO = list;
        manager.slotGO = t.slot;
        manager.settingGO = nameScreen;
        // settingGO is the Name Screen and lobbyGO the Lobby Screen. Both start inactive, being
        // built as screens.
        manager.lobbyGO = lobby;
    }

    // ---------------------------------------------------------------- Random Online

    static void BuildRandomOnline()
    {
        Templates t = BuildTemplates();
        MainCamera();
        GameObject canvas = Canvas();
        GameObject waiting = Obj("Waiting", canvas);
        // Waiting gets a CanvasGroup but no SceneElementShadow, so Show does not list it among
        // screens.
        waiting.AddComponent<CanvasGroup>();
        Text waitingText = Label(waiting, "Text");
        Image progress = FilledImage(waiting, "Progress");
        Text roomState = Label(canvas, "Room State");
        GP_RTM_RoomState_Text state = roomState.gameObject.AddComponent<GP_RTM_RoomState_Text>();
        state.infoText = roomState;
        // The room state text is given an update rate of 1 and its four state texts below.
        state.updateRate = 1;
        state.connectingToRoomText = "Connecting to the room";
        state.invitingText = "Inviting";
        state.automatchingText = "Looking for an opponent";
        state.activeText = "Opponent found";
        Image playerLine = FilledImage(canvas, "Player Line");
        Image opponentLine = FilledImage(canvas, "Opponent Line");
        FinishBlock f = Finish(canvas);
        Obj("Lobby", f.finish);
        Overlay(canvas);

        GameObject ss = SceneScripts();
        Add<PuzzleMulyplayerManager>(ss, "Manager");
        Skins(ss, t);
        Add<InputManager>(ss, "Input");
        OnlineLevelManager_GP network = Add<OnlineLevelManager_GP>(ss, "Network");
        network.roomStatusText = roomState;
        network.usersStatusText = waitingText;
        network.maxPackageSize = 1400;
        Generator(ss, true);
        Controller(ss);
        FinishScripts<FinishOnlineScreenManager>(ss, f);
        Add<OnlineLevelStatistics>(ss, "Statistics");
        GameObject svc = Obj("Svc", ss);
        OnlineLevelGUIController gui = Add<OnlineLevelGUIController>(svc, "GUI");
        gui.waitingText = waitingText;
        gui.waitingGO = waiting;
        gui.loadingProgressImage = progress;
        // The GUI script refers to the network component directly.
        gui.gp_Online = network;
        OnlineLevelStateUI lines = Add<OnlineLevelStateUI>(svc, "State");
        lines.playerPointLine = playerLine;
        lines.opponentPointLine = opponentLine;
        Add<OnlineLevelAdController>(svc, "Ads").root = ss;
        Add<AnaliticsOnlineLevelPlay>(svc, "Analytics");
    }

    // ---------------------------------------------------------------- Shop

    static void BuildShop()
    {
        // Shop builds no templates, so its scene has no tiles or slots for the host to show or
        // tap.
        MainCamera();
        GameObject canvas = Canvas();
        Overlay(canvas);
        GameObject ss = SceneScripts();
        GameObject shop = Obj("Shop", ss);
        shop.AddComponent<BillingAdapter>();
        shop.AddComponent<LevelPlayScreenManager>();
    }
}
