// The start's scenes: Unity's part that the scene files would hold. Each builder makes, in code,
// the objects, children, names, tags and inspector fields that the scene's scripts look up or
// bind, with blank placeholder art and sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>SplashScreen's debug start: a save file, and world, package and level from 1.</summary>
    public static string debugSave;
    public static int debugWorld = 1, debugPackage = 1, debugLevel = 1;

    /// <summary>The panels of the loaded scenes, for `show`.</summary>
    public static readonly List<GameObject> panels = new List<GameObject>();

    public static void Register()
    {
        SceneManager.Register("SplashScreen", 0, BuildSplash);
        SceneManager.Register("Login", 1, BuildLogin);
        SceneManager.Register("SignUp", 2, BuildSignUp);
        SceneManager.Register("BuyFullVersion", 3, BuildBuyFullVersion);
        SceneManager.Register("Menu", 4, BuildMenu);
        SceneManager.Register("SpaceMap", 5, BuildSpaceMap);
        for (int w = 0; w < 8; w++)
        {
            int world = w;
            SceneManager.Register("Map" + (w + 1), 6 + w, () => BuildMap(world));
        }
        SceneManager.Register("Game", 14, BuildGame);
        SceneManager.Register("Browser", 15, BuildBrowser);
    }

    static string DataPath(string name)
    {
        return Path.Combine(AppContext.BaseDirectory, "Data", name);
    }

    static TextAsset Asset(string name)
    {
        return File.Exists(DataPath(name)) ? new TextAsset(File.ReadAllText(DataPath(name))) { name = Path.GetFileNameWithoutExtension(name) } : null;
    }

    static TextAsset[] Packages(int world)
    {
        List<TextAsset> packages = new List<TextAsset>();
        for (int p = 0; Asset("World" + world + "/Package" + p + ".json") != null; p++)
            packages.Add(Asset("World" + world + "/Package" + p + ".json"));
        return packages.ToArray();
    }

    // ---- building blocks ----

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
            o.transform.SetParent(parent.transform);
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Fill(Obj(name, parent).AddComponent<T>());
    }

    static Text TextObj(string name, GameObject parent = null)
    {
        return Add<Text>(name, parent);
    }

    /// <summary>A "Text_key" label tagged "Text", showing its key until Globals.LoadAllText fills it.</summary>
    static GameObject Label(string key, GameObject parent)
    {
        Text text = TextObj("Text_" + key, parent);
        text.gameObject.tag = "Text";
        text.text = key;
        return text.gameObject;
    }

    static GameObject Panel(string name, GameObject parent, bool active, params string[] keys)
    {
        GameObject panel = Obj(name, parent, active);
        foreach (string key in keys)
            Label(key, panel);
        panels.Add(panel);
        return panel;
    }

    static InputField Field(string name, GameObject parent)
    {
        return Add<InputField>(name, parent);
    }

    static Image[] Images(string prefix, int count, GameObject parent)
    {
        Image[] images = new Image[count];
        for (int i = 0; i < count; i++)
            images[i] = Add<Image>(prefix + i, parent);
        return images;
    }

    static GameObject[] Objects(Component[] components)
    {
        return Array.ConvertAll(components, c => c.gameObject);
    }

    static Sprite[] Blanks(string prefix, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite(prefix + i);
        return sprites;
    }

    /// <summary>Blank placeholder art and sound for every empty asset field of a component.</summary>
    static T Fill<T>(T component) where T : Component
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.GetValue(component) != null)
                continue;
            if (field.FieldType == typeof(Sprite))
                field.SetValue(component, new Sprite(field.Name));
            else if (field.FieldType == typeof(Font))
                field.SetValue(component, new Font(field.Name));
            else if (field.FieldType == typeof(AudioClip))
                field.SetValue(component, new AudioClip(field.Name));
            else if (field.FieldType == typeof(Texture) || field.FieldType == typeof(Texture2D))
                field.SetValue(component, new Texture2D(field.Name));
        }
        return component;
    }

    /// <summary>A toggle of a group: turning one on turns the others off, as a ToggleGroup does.</summary>
    static GameObject[] ToggleGroup(string prefix, int count, GameObject parent, Action<int> changed)
    {
        Toggle[] toggles = new Toggle[count];
        for (int i = 0; i < count; i++)
        {
            int num = i;
            toggles[i] = Add<Toggle>(prefix + i, parent);
            toggles[i].onValueChanged.AddListener(on =>
            {
                if (!on)
                    return;
                foreach (Toggle other in toggles)
                    if (other != toggles[num])
                        other.isOn = false;
                changed(num);
            });
        }
        return Objects(toggles);
    }

    static GameObject Toggle(string name, GameObject parent, Action changed)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        toggle.onValueChanged.AddListener(on => changed());
        return toggle.gameObject;
    }

    /// <summary>Camera and the theme objects that Globals.ChangeWorld shows for the space and water worlds.</summary>
    static void Common()
    {
        panels.RemoveAll(p => p == null);
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Add<Image>("SpaceBackground").gameObject.tag = "Space World";
        Add<Image>("WaterBackground").gameObject.tag = "Water World";
        Obj("EventSystem").AddComponent<EventSystem>();
    }

    static ParentalGate Gate(string name, GameObject parent = null)
    {
        ParentalGate gate = Panel(name, parent, false, "parental gate", "continue", "close").AddComponent<ParentalGate>();
        gate.questionText = TextObj("QuestionText", gate.gameObject);
        gate.answerText = Field("AnswerText", gate.gameObject);
        return gate;
    }

    static SettingsPanel Settings()
    {
        GameObject panel = Panel("SettingsPanel", null, false, "settings", "pieces", "language", "sound", "music", "auto next level", "sign out");
        SettingsPanel settings = panel.AddComponent<SettingsPanel>();
        settings.piecesToggles = ToggleGroup("PiecesToggle", 3, panel, num => settings.PiecesToggle(num));
        settings.languageToggles = ToggleGroup("LanguageToggle", 10, panel, num => settings.LanguagesToggle(num));
        settings.soundToggle = Toggle("SoundToggle", panel, () => settings.SoundToggle());
        settings.musicToggle = Toggle("MusicToggle", panel, () => settings.MusicToggle());
        settings.autoToggle = Toggle("AutoToggle", panel, () => settings.AutoToggle());
        return settings;
    }

    static GameObject Prefab(GameObject o)
    {
        UnityEngine.Object.MakePrefab(o);
        return o;
    }

    /// <summary>What a piece, monster or item on the board has besides its script.</summary>
    static GameObject CellPrefab(string name, GameObject prefabs)
    {
        GameObject o = Obj(name, prefabs);
        o.AddComponent<SpriteRenderer>();
        o.AddComponent<Animator>();
        o.AddComponent<BoxCollider2D>();
        return o;
    }

    static GameObject Effect(string name, bool loop = false, GameObject parent = null)
    {
        GameObject o = Obj(name, parent);
        o.AddComponent<ParticleSystem>().loop = loop;
        return o;
    }

    // ---- the scenes ----

    static void BuildSplash()
    {
        Common();
        GameObject fade = Obj("Fade");
        Fill(fade.AddComponent<Fading>());

        Files files = Obj("Files").AddComponent<Files>();
        files.filesLoader1 = Packages(0);
        files.filesLoader2 = Packages(1);
        files.filesLoader3 = Packages(2);
        files.filesLoader4 = Packages(3);
        files.filesLoader5 = Packages(4);
        files.filesLoader6 = Packages(5);
        files.filesLoader7 = Packages(6);
        files.filesLoader8 = Packages(7);
        files.instructionsFilesLoader = new TextAsset[8];
        files.playChessFilesLoader = new TextAsset[8];
        for (int w = 0; w < 8; w++)
        {
            files.instructionsFilesLoader[w] = Asset("Instructions/World" + w + ".json");
            files.playChessFilesLoader[w] = Asset("PlayChess/World" + w + ".json");
        }
        files.instructionsMiniGamesFileLoader = Asset("Instructions/MiniGames.json");

        Add<Fonts>("Fonts");
        Sprites sprites = Add<Sprites>("Sprites");
        sprites.piecesDefault = Blanks("default", 12);
        sprites.piecesVincen = Blanks("vincen", 12);
        sprites.piecesKingdom = Blanks("kingdom", 12);
        sprites.monstersHolder = Blanks("monster", 6);
        sprites.itemsHolder = Blanks("item", 3);

        GameObject sounds = Obj("Sounds");
        sounds.AddComponent<AudioSource>();
        Fill(sounds.AddComponent<Sounds>());
        sounds.GetComponent<Sounds>().jetPitchMultiplier = 1;
        sounds.GetComponent<Sounds>().jetLerp = 1;
        sounds.GetComponent<Sounds>().jetVolumeMultiplier = 1;
        sounds.GetComponent<Sounds>().jetMaxVolume = 1;

        GameObject music = Obj("BackgroundMusic");
        music.AddComponent<AudioSource>();
        music.AddComponent<AudioSource>();
        BackgroundMusic backgroundMusic = Fill(music.AddComponent<BackgroundMusic>());
        backgroundMusic.volume = 1;
        backgroundMusic.fadeSpeed = 1;

        SplashScreen splash = Obj("SplashScreen").AddComponent<SplashScreen>();
        splash.translationsFile = Asset("Translations.tsv");
        splash.fade = fade;
        if (debugSave != null)
        {
            splash.isDebug = true;
            splash.userSave = new TextAsset(File.ReadAllText(debugSave).Trim());
            splash.numWorld = debugWorld;
            splash.numPackage = debugPackage;
            splash.numLevel = debugLevel;
        }
    }

    static void BuildLogin()
    {
        Common();
        Obj("RestServer").AddComponent<RestServer>();
        Obj("InAppBrowserBridge").AddComponent<InAppBrowserBridge>();
        Login login = Obj("Login").AddComponent<Login>();
        GameObject noSavedUser = Panel("PanelNoSavedUser", null, true, "login", "username", "password", "remember me", "try free", "school login", "forgot password");
        login.usernameField = Field("UsernameField", noSavedUser);
        login.passwordField = Field("PasswordField", noSavedUser);
        login.passwordField.contentType = InputField.ContentType.Password;
        Add<ViewPassword>("ViewPassword", noSavedUser).password = login.passwordField;
        login.rememberMeToggle = Add<Toggle>("RememberMeToggle", noSavedUser);
        login.rememberMeToggle.onValueChanged.AddListener(on => login.RememberMeToggleChanged());
        login.loginButton = Add<Button>("LoginButton", noSavedUser);
        login.panelNoSavedUser = noSavedUser;
        login.panelWithSavedUser = Panel("PanelWithSavedUser", null, false, "forget user");
        login.loginAsText = TextObj("LoginAsText", login.panelWithSavedUser);
        login.errorText = TextObj("ErrorText");
        login.loadingPanel = Obj("LoadingPanel", null, false);
        login.proLoader = Add<bl_Loading>("ProLoader").gameObject;
    }

    static void BuildSignUp()
    {
        Common();
        Obj("RestServer").AddComponent<RestServer>();
        SignUp signUp = Obj("SignUp").AddComponent<SignUp>();
        GameObject panel = Panel("SignUpPanel", null, true, "sign up", "username", "email", "password", "back", "have account");
        signUp.usernameField = Field("UsernameField", panel);
        signUp.emailField = Field("EmailField", panel);
        signUp.passwordField = Field("PasswordField", panel);
        signUp.passwordField.contentType = InputField.ContentType.Password;
        Add<ViewPassword>("ViewPassword", panel).password = signUp.passwordField;
        signUp.errorText = TextObj("ErrorText");
        signUp.proLoader = Add<bl_Loading>("ProLoader").gameObject;
    }

    static void BuildBuyFullVersion()
    {
        Common();
        BuyFullVersion buy = Obj("BuyFullVersion").AddComponent<BuyFullVersion>();
        RuntimePlatform platform = Application.platform;
        buy.androidPanel = Panel("AndroidPanel", null, platform == RuntimePlatform.Android, "buy full version");
        buy.iosPanel = Panel("IosPanel", null, platform == RuntimePlatform.IPhonePlayer, "buy full version");
        buy.webglPanel = Panel("WebglPanel", null, platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer, "buy full version");
        buy.proLoader = Add<bl_Loading>("ProLoader").gameObject;
        buy.errorText = TextObj("ErrorText");
    }

    static void BuildMenu()
    {
        Common();
        Panel("MenuPanel", null, true, "play", "sign out", "settings");
        Settings();
        MenuScript menu = Obj("MenuScript").AddComponent<MenuScript>();
        menu.currentUserButtonText = TextObj("CurrentUserButtonText").gameObject;
        menu.pieces = Blanks("piece", 6);
        menu.manageAccountButton = Panel("ManageAccountButton", null, true, "manage account");
        menu.manageSubscriptionButton = Panel("ManageSubscriptionButton", null, true, "manage subscription");
        menu.grownUpsPanel = Gate("GrownUpsPanel").gameObject;
    }

    static void BuildSpaceMap()
    {
        Common();
        Panel("SpaceMapPanel", null, true, "choose world", "world0", "world1", "world2", "world3", "world4", "world5", "world6", "world7");
        for (int i = 0; i < Globals.numWorlds; i++)
        {
            GameObject stats = Obj("StatsMap" + i);
            TextObj("numStars", stats);
            TextObj("numCups", stats);
        }
        Panel("InfoPanel", null, true).AddComponent<InfoPanel>();
        GameObject rocket = Obj("Rocket");
        rocket.AddComponent<AudioSource>();
        rocket.AddComponent<JetSound>();
        // Unity's script execution order: the scene's Escape handler looks at the settings panel
        // before the panel closes itself on the same key.
        Obj("ChooseMap").AddComponent<ChooseMap>();
        Settings();
    }

    static void BuildMap(int world)
    {
        Common();
        StarsCounter counter = Obj("StarsCounter").AddComponent<StarsCounter>();
        counter.texts = new[] { TextObj("Rating", counter.gameObject).gameObject };
        Panel("MapPanel", null, true, "app");

        for (int i = 0; i < Files.files[world].Length; i++)
        {
            GameObject level = Add<Image>("Level_" + i).gameObject;
            Obj("LockNew", level, false);
            for (int j = 1; j <= 3; j++)
                Add<Image>("Star" + j, level);
            Obj("CupPlayChess", level);
            Obj("CupTimeTrial", level);
        }

        // Unity's script execution order: Map's Escape handler looks at the package and settings
        // panels before they close themselves on the same key.
        Map map = Obj("Map").AddComponent<Map>();
        map.fullVersionPanel = Panel("FullVersionPanel", null, false, "full version", "sign up", "close");
        map.parentalGatePanel = Gate("ParentalGatePanel").gameObject;

        Levels levels = Add<Levels>("Levels");
        levels.Panel = Panel("LevelsPanel", null, false, "time trial", "bonus");
        levels.levelNameObject = Label("level" + world + "-0", levels.Panel);
        levels.placeImage = Add<Image>("PlaceImage", levels.Panel).gameObject;
        levels.bonusPanel = Obj("BonusPanel", levels.Panel);
        levels.bonusText = TextObj("BonusText", levels.bonusPanel);
        levels.timeTrialButton = Obj("TimeTrialButton", levels.Panel);
        Images("star", Globals.TimeTrialNumProblems, levels.timeTrialButton);
        // As Unity's maps: play chess only in the worlds that have it.
        if (Files.IsPlayChessPackage(world, 0))
        {
            levels.playChessButton = Obj("PlayChessButton", levels.Panel);
            Label("play chess", levels.playChessButton);
        }
        levels.panelNextButton = Add<Button>("PanelNextButton", levels.Panel);
        levels.panelNextButton.gameObject.AddComponent<Image>();
        levels.panelPrevButton = Add<Button>("PanelPrevButton", levels.Panel);
        levels.panelPrevButton.gameObject.AddComponent<Image>();

        Settings();
    }

    static void BuildGame()
    {
        Common();
        GameObject prefabs = Obj("Prefabs");

        GameObject drag = Effect("DragParticle", true, prefabs);
        drag.AddComponent<SpriteRenderer>();
        drag.AddComponent<ParticleToBack>();
        GameObject dragComputer = Effect("DragParticleComputer", true, prefabs);
        GameObject cup = Effect("CupParticle", true, prefabs);

        GameObject piece = CellPrefab("Piece", prefabs);
        piece.tag = "Piece";
        Piece pieceScript = piece.AddComponent<Piece>();
        pieceScript.dragParticle = drag;
        pieceScript.dragParticleComputer = dragComputer;
        GameObject monster = CellPrefab("Monster", prefabs);
        monster.AddComponent<Monster>();
        GameObject item = CellPrefab("Item", prefabs);
        item.AddComponent<Item>().cupParticle = cup;
        GameObject cage = Obj("Cage", prefabs);
        cage.AddComponent<SpriteRenderer>();
        GameObject guideCell = Obj("GuideCell", prefabs);
        guideCell.AddComponent<SpriteRenderer>();
        guideCell.AddComponent<BoxCollider2D>();
        Fill(guideCell.AddComponent<GuideObject>());

        GameObject check = Effect("CheckParticle", false, prefabs);
        ParticleRayCheck ray = check.AddComponent<ParticleRayCheck>();
        ray.bolt = Effect("Bolt", false, check);
        ray.text = Obj("Text", check);
        GameObject take = Effect("TakePieceParticle", false, prefabs);
        take.AddComponent<Particle>();
        take.AddComponent<SpriteRenderer>();
        take.AddComponent<ParticleToFront>();
        GameObject value = Effect("ValueParticle", false, prefabs);
        value.AddComponent<Particle>();
        Obj("Text PS", value).AddComponent<SpriteRenderer>();
        GameObject promotion = Effect("PromotionParticle", false, prefabs);
        promotion.AddComponent<Particle>();
        GameObject castling = Effect("CastlingParticle", false, prefabs);
        castling.AddComponent<Particle>();
        Prefab(prefabs);

        Board board = Obj("Board").AddComponent<Board>();
        board.pieceObject = piece;
        board.monsterObject = monster;
        board.itemObject = item;
        board.cageObject = cage;
        Obj("Guide").AddComponent<Guide>().guideObject = guideCell;

        ParticleManager particles = Add<ParticleManager>("ParticleManager");
        particles.checkParticle = check;
        particles.takePieceParticle = take;
        particles.promotionParticle = promotion;
        particles.castlingParticle = castling;
        particles.valueParticle = value;
        particles.Fires = new GameObject[4];
        for (int i = 0; i < 4; i++)
            particles.Fires[i] = Effect("Fire" + i, true, particles.gameObject);
        particles.Explosion = Effect("Explosion", false, particles.gameObject);
        foreach (GameObject fire in particles.Fires)
            fire.SetActive(false);
        particles.Explosion.SetActive(false);

        GetReady getReady = Obj("GetReady").AddComponent<GetReady>();
        getReady.countdownHolder = Panel("CountdownHolder", getReady.gameObject, true, "get ready");
        getReady.countdown = TextObj("Countdown", getReady.countdownHolder).gameObject;

        CountDownTime time = Obj("CountDownTime").AddComponent<CountDownTime>();
        time.text = TextObj("Time", time.gameObject).gameObject;
        CountDownMoves moves = Fill(Obj("CountDownMoves").AddComponent<CountDownMoves>());
        moves.text = TextObj("Moves", moves.gameObject).gameObject;

        TimeTrialStars timeTrialStars = Add<TimeTrialStars>("TimeTrialStars");
        timeTrialStars.stars = Objects(Images("Star", 10, timeTrialStars.gameObject));
        PuzzlesStars puzzlesStars = Add<PuzzlesStars>("PuzzlesStars");
        puzzlesStars.stars = Objects(Images("Star", 3, puzzlesStars.gameObject));
        PointsSlider points = Add<PointsSlider>("PointsSlider");
        points.sliderObject = Add<Slider>("Slider", points.gameObject).gameObject;
        points.handle = Obj("Handle", points.gameObject);
        points.stars = Objects(Images("Star", 3, points.gameObject));
        PieceSlider pieceSlider = Add<PieceSlider>("PieceSlider");
        pieceSlider.sliderObject = Add<Slider>("Slider", pieceSlider.gameObject).gameObject;
        pieceSlider.handle = Add<Image>("Handle", pieceSlider.gameObject).gameObject;
        pieceSlider.target = Add<Image>("Target", pieceSlider.gameObject).gameObject;
        pieceSlider.pieces = Blanks("piece", 6);
        StarsCounter counter = Obj("StarsCounter").AddComponent<StarsCounter>();
        counter.texts = new[] { TextObj("Rating", counter.gameObject).gameObject };

        PieceAndMonster pieceAndMonster = Obj("PieceAndMonster").AddComponent<PieceAndMonster>();
        pieceAndMonster.piece = Obj("PlayerPiece", pieceAndMonster.gameObject);
        pieceAndMonster.piece.AddComponent<SpriteRenderer>();
        pieceAndMonster.piece.AddComponent<Animator>();
        pieceAndMonster.monster = Obj("PackageMonster", pieceAndMonster.gameObject);
        pieceAndMonster.monster.AddComponent<SpriteRenderer>();
        pieceAndMonster.monster.AddComponent<Animator>();

        Obj("DarkBoard").AddComponent<SpriteRenderer>().gameObject.AddComponent<DarkBoard>();
        Text coordinates = TextObj("CoordinatesText");
        coordinates.enabled = false;
        coordinates.gameObject.AddComponent<CoordinatesText>();

        GameButtons buttons = Obj("GameButtons").AddComponent<GameButtons>();
        buttons.levelCleared = Panel("LevelCleared", null, false, "next", "replay", "menu");
        Images("Star", 3, Obj("Container", buttons.levelCleared));
        buttons.levelClearedText = Label("level cleared", buttons.levelCleared).GetComponent<Text>();
        buttons.levelFailed = Panel("LevelFailed", null, false, "level failed", "replay", "menu");
        buttons.FailedMonster = Add<Image>("FailedMonster", buttons.levelFailed).gameObject;
        buttons.levelPaused = Panel("LevelPaused", null, false, "pause", "continue", "replay", "levels", "menu", "sign out");
        buttons.timeTrialFinished = Panel("TimeTrialFinished", null, false, "menu");
        Images("star", 10, Obj("TimeTrialStars", Obj("Container", buttons.timeTrialFinished)));
        buttons.timeTrialFinishedText = Label("time trial finished try again", buttons.timeTrialFinished);
        buttons.timeTrialFinishedReplayButton = Panel("TimeTrialFinishedReplayButton", buttons.timeTrialFinished, true, "replay");
        buttons.promotionPanel = Panel("PromotionPanel", null, false, "promotion");
        GameObject container = Obj("Container", buttons.promotionPanel);
        foreach (string name in new[] { "Knight", "Bishop", "Queen", "Rook" })
            Add<Image>(name, container);
        Panel("ExitButton", null, true, "exit");

        Settings();

        Game game = Obj("Game").AddComponent<Game>();
        game.gameObject.AddComponent<AudioSource>();
        game.numLevelText = TextObj("NumLevelText", game.gameObject);
        game.countdown = getReady.countdown;
        game.monstersSprites = Blanks("monster", Globals.numPackagesInWorld);
        game.piecesSprites = Blanks("piece", 6);
        game.helpButton = Panel("HelpButton", null, true, "help");
        game.retryButton = Panel("RetryButton", null, true, "retry");
        game.backButton = Panel("BackButton", null, false, "back");
        game.instructionsPanel2 = Panel("InstructionsPanel2", null, false);
        GameObject instructionsBoard = Obj("InstructionsBoard", game.instructionsPanel2, false);
        instructionsBoard.transform.position = new Vector3(Globals.guideX + 20, Globals.guideY, 0);
        game.instructionsPanel1 = Panel("InstructionsPanel1", null, false, "instructions play");
        Instructions instructions = game.instructionsPanel1.AddComponent<Instructions>();
        instructions.instructionsBoard = instructionsBoard;
        instructions.instructionsText = Label("instructions", game.instructionsPanel1);
    }

    static void BuildBrowser()
    {
        Common();
        Obj("InAppBrowserBridge").AddComponent<InAppBrowserBridge>();
        Obj("BrowserOpener").AddComponent<BrowserOpener>();
        Obj("JSExecute").AddComponent<JSExecute>();
    }
}
