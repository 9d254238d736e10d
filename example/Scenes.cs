// The start's scenes: Unity's part that the scene files would hold. Each builder makes, in code,
// the objects, children, names, tags and inspector fields that the scene's scripts look up or
// bind, with blank placeholder art and sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>SplashScreen's debug start: a save file, and world, package and level from 1.</summary>
    public static string debugSave;
    /// <summary>
    /// Counted from 1. BuildSplash subtracts one from the world and package numbers for its
    /// purchase check.
    /// </summary>
    public static int debugWorld = 1, debugPackage = 1, debugLevel = 1;

    /// <summary>The panels of the loaded scenes, for `show`.</summary>
    public static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// The buttons, toggles and pointer targets of the loaded scenes, each with the handler that the
    /// inspector wires its click to ("Type.Method") and its argument, for `call` and `show`.
    /// </summary>
    public static readonly List<(GameObject button, string handler, string arg)> wires = new List<(GameObject, string, string)>();

    public static void Register()
    {
        // Each scene is registered by name, build index and builder. Program loads index 0, the
        // splash, at start.
        SceneManager.Register("SplashScreen", 0, BuildSplash);
        SceneManager.Register("Login", 1, BuildLogin);
        SceneManager.Register("SignUp", 2, BuildSignUp);
        SceneManager.Register("BuyFullVersion", 3, BuildBuyFullVersion);
        SceneManager.Register("Menu", 4, BuildMenu);
        SceneManager.Register("SpaceMap", 5, BuildSpaceMap);
        // Map1 to Map8 take build indexes 6 to 13, so Game comes at 14 and Browser at 15.
        for (int w = 0; w < 8; w++)
        {
            // The loop variable is copied so each lambda keeps its own world; "Map3" builds world
            // 2.
            int world = w;
            SceneManager.Register("Map" + (w + 1), 6 + w, () => BuildMap(world));
        }
        SceneManager.Register("Game", 14, BuildGame);
        SceneManager.Register("Browser", 15, BuildBrowser);
    }

    static string DataPath(string name)
    {
        // Data files are read from a "Data" folder beside the program's base directory.
        return Path.Combine(AppContext.BaseDirectory, "Data", name);
    }

    static TextAsset Asset(string name)
    {
        // A missing file gives null. A found file's asset is named without its extension, so
        // "World0/Package0.json" becomes "Package0".
        return File.Exists(DataPath(name)) ? new TextAsset(File.ReadAllText(DataPath(name))) { name = Path.GetFileNameWithoutExtension(name) } : null;
    }

    static TextAsset[] Packages(int world)
    {
        List<TextAsset> packages = new List<TextAsset>();
        // Packages are counted from Package0 up to the first missing number, so a gap ends the
        // list: Package0, Package1 and Package3 give two.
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
        // The parent is set first, so an inactive child still hangs under its panel.
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        // Every component made through Add passes through Fill and gets blank assets in its empty
        // fields.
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
        // Every panel is recorded, so show can list the active ones.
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
            // Only null public instance fields are filled; fields set already, and fields of other
            // types, stay as they are.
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

    /// <summary>
    /// Wires the object's click to handler ("Type.Method") with arg, as the inspector wires onClick; a
    /// toggle runs it when it changes. The object becomes a button unless it is a toggle already.
    /// </summary>
    static GameObject Wire(GameObject o, string handler, object arg = null)
    {
        // The argument is stored as text, so an int 3 becomes "3"; Run converts it back to the
        // parameter's type.
        string argument = arg == null ? null : arg.ToString();
        // The wire is recorded for toggles too, which is how Commands.Call finds a toggle to flip.
        wires.Add((o, handler, argument));
        if (o.GetComponent<Toggle>() != null)
            o.GetComponent<Toggle>().onValueChanged.AddListener(on => Run(handler, argument));
        else if (o.GetComponent<Selectable>() == null)
            o.AddComponent<Button>();
        return o;
    }

    /// <summary>A button on that parent named after its handler and argument.</summary>
    static GameObject Button(GameObject parent, string handler, object arg = null)
    {
        // The object is named after handler and argument, e.g. "MenuScript.ChangeWorld 2".
        return Wire(Obj(handler + (arg == null ? "" : " " + arg), parent), handler, arg);
    }

    static void Buttons(GameObject parent, params string[] handlers)
    {
        foreach (string handler in handlers)
            Button(parent, handler);
    }

    /// <summary>
    /// Runs a wired handler as Unity runs the inspector's call: the method of the scene's component of
    /// that type, with the wired argument; a pointer handler gets the click's event.
    /// </summary>
    public static void Run(string handler, string arg)
    {
        int dot = handler.LastIndexOf('.');
        // "Map.LevelClick" with "3" finds the scene's Map component and its public method
        // LevelClick.
        Component component = Commands.Find(handler.Substring(0, dot));
        MethodInfo method = component.GetType().GetMethod(handler.Substring(dot + 1));
        // A PointerEventData parameter gets a new event for the current EventSystem. Each other
        // parameter gets the argument text converted with the invariant culture, and a method
        // without parameters ignores the argument.
        object[] parameters = Array.ConvertAll(method.GetParameters(), p => p.ParameterType == typeof(PointerEventData) ? new PointerEventData(EventSystem.current) : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture));
        // Only exceptions raised inside the handler are caught here. A missing component or an
        // argument that won't convert fails before the call and reaches the command's caller.
        try
        {
            method.Invoke(component, parameters);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, an exception in a click handler is logged and the game goes on.
            Debug.LogError(e.InnerException);
        }
    }

    /// <summary>A toggle of a group: turning one on turns the others off, as a ToggleGroup does.</summary>
    static GameObject[] ToggleGroup(string prefix, int count, GameObject parent, string handler)
    {
        Toggle[] toggles = new Toggle[count];
        for (int i = 0; i < count; i++)
        {
            // The index is copied for the lambda, as with world in Register.
            int num = i;
            toggles[i] = Add<Toggle>(prefix + i, parent);
            // The group's listener is added before Wire adds the handler's, so when one toggle
            // turns on, the others are set off first.
            toggles[i].onValueChanged.AddListener(on =>
            {
                if (on)
                    foreach (Toggle other in toggles)
                        if (other != toggles[num])
                            other.isOn = false;
            });
            // Each toggle is wired with its index, so "call SettingsPanel.PiecesToggle 2" flips
            // the third of the group.
            Wire(toggles[i].gameObject, handler, num);
        }
        return Objects(toggles);
    }

    static GameObject Toggle(string name, GameObject parent, string handler)
    {
        return Wire(Add<Toggle>(name, parent).gameObject, handler);
    }

    /// <summary>The eye beside a password field: pressed, it shows the password, and let go, hides it.</summary>
    static void Eye(GameObject parent, InputField password)
    {
        ViewPassword eye = Add<ViewPassword>("ViewPassword", parent);
        eye.password = password;
        // Two wires on one object: "call ViewPassword.OnPointerDown" presses the eye and "call
        // ViewPassword.OnPointerExit" lets go. Each handler gets its own PointerEventData from
        // Run.
        Wire(eye.gameObject, "ViewPassword.OnPointerDown");
        Wire(eye.gameObject, "ViewPassword.OnPointerExit");
    }

    /// <summary>Camera and the theme objects that Globals.ChangeWorld shows for the space and water worlds.</summary>
    static void Common()
    {
        // Every builder starts here, so objects of earlier scenes that now compare equal to null
        // leave the panels and wires lists.
        panels.RemoveAll(p => p == null);
        wires.RemoveAll(w => w.button == null);
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Add<Image>("SpaceBackground").gameObject.tag = "Space World";
        Add<Image>("WaterBackground").gameObject.tag = "Water World";
        // Run makes pointer events for EventSystem.current, so each scene gets one of these.
        Obj("EventSystem").AddComponent<EventSystem>();
    }

    static ParentalGate Gate(string name, string continueHandler)
    {
        // The gate starts hidden, with its labels, question text and answer field inside it.
        ParentalGate gate = Panel(name, null, false, "parental gate", "continue", "close").AddComponent<ParentalGate>();
        gate.questionText = TextObj("QuestionText", gate.gameObject);
        gate.answerText = Field("AnswerText", gate.gameObject);
        // The continue handler differs by gate; the close handler is shared.
        Buttons(gate.gameObject, continueHandler, "ParentalGate.CloseParentalGate");
        return gate;
    }

    static SettingsPanel Settings()
    {
        GameObject panel = Panel("SettingsPanel", null, false, "settings", "pieces", "language", "sound", "music", "auto next level", "sign out");
        SettingsPanel settings = panel.AddComponent<SettingsPanel>();
        // Three piece toggles and ten language toggles, each group wired with the toggle's index.
        settings.piecesToggles = ToggleGroup("PiecesToggle", 3, panel, "SettingsPanel.PiecesToggle");
        settings.languageToggles = ToggleGroup("LanguageToggle", 10, panel, "SettingsPanel.LanguagesToggle");
        settings.soundToggle = Toggle("SoundToggle", panel, "SettingsPanel.SoundToggle");
        settings.musicToggle = Toggle("MusicToggle", panel, "SettingsPanel.MusicToggle");
        settings.autoToggle = Toggle("AutoToggle", panel, "SettingsPanel.AutoToggle");
        Buttons(panel, "SettingsPanel.SettingsClose", "SettingsPanel.SignOutButton");
        // SettingsLoad has no parent, so it stays shown while the settings panel is hidden.
        Buttons(null, "SettingsPanel.SettingsLoad");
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
        // The renderer, animator and collider each board cell object needs; the builders add the
        // script.
        GameObject o = Obj(name, prefabs);
        o.AddComponent<SpriteRenderer>();
        o.AddComponent<Animator>();
        o.AddComponent<BoxCollider2D>();
        return o;
    }

    static GameObject Effect(string name, bool loop = false, GameObject parent = null)
    {
        GameObject o = Obj(name, parent);
        // Only the loop flag is set; everything else on the particle system keeps its defaults.
        o.AddComponent<ParticleSystem>().loop = loop;
        return o;
    }

    // ---- the scenes ----

    static void BuildSplash()
    {
        Common();
        GameObject fade = Obj("Fade");
        // AddComponent bypasses Add, so Fill is called by hand to give the fader its blank assets.
        Fill(fade.AddComponent<Fading>());

        Files files = Obj("Files").AddComponent<Files>();
        // filesLoader1 to filesLoader8 take worlds 0 to 7 from Data/World0 to Data/World7.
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
        // Eight slots each; a missing instructions or play-chess file leaves its slot null.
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
        // These four values are set after Fill, which only fills asset fields.
        sounds.GetComponent<Sounds>().jetPitchMultiplier = 1;
        sounds.GetComponent<Sounds>().jetLerp = 1;
        sounds.GetComponent<Sounds>().jetVolumeMultiplier = 1;
        sounds.GetComponent<Sounds>().jetMaxVolume = 1;

        GameObject music = Obj("BackgroundMusic");
        // The music object carries two AudioSources before its script is added.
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
            // The debug start keeps the purchase lock, as Map.LevelClick does (not the progress lock).
            string save = File.ReadAllText(debugSave).Trim();
            // The save file holds a Base64 string of an XML-serialized User.
            User user = (User)new XmlSerializer(typeof(User)).Deserialize(new MemoryStream(Convert.FromBase64String(save)));
            // With "--debug save.txt 2 3 1", world index 1 and package index 2 are checked. When
            // neither is bought nor free, isDebug stays unset and the splash opens no game.
            if (!user.isFullVersion(debugWorld - 1) && !Globals.IsPackageFree(debugWorld - 1, debugPackage - 1))
            {
                Console.WriteLine("world " + debugWorld + ", package " + debugPackage + " is not bought in that profile: the debug start opens no game");
                return;
            }
            splash.isDebug = true;
            splash.userSave = new TextAsset(save);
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
        // The password content type makes show print asterisks for this field.
        login.passwordField.contentType = InputField.ContentType.Password;
        Eye(noSavedUser, login.passwordField);
        login.rememberMeToggle = Toggle("RememberMeToggle", noSavedUser, "Login.RememberMeToggleChanged").GetComponent<Toggle>();
        // Add<Button> comes before Wire, so Wire keeps this Button; while it is not interactable,
        // call finds no shown button for Login.LoginButtonClicked.
        login.loginButton = Add<Button>("LoginButton", noSavedUser);
        Wire(login.loginButton.gameObject, "Login.LoginButtonClicked");
        Buttons(noSavedUser, "Login.TryNowFreeButtonClicked", "Login.LoginEducationButtonClicked", "Login.ForgotPasswordButton");
        login.panelNoSavedUser = noSavedUser;
        // The saved-user panel starts hidden and the no-saved-user panel shown.
        login.panelWithSavedUser = Panel("PanelWithSavedUser", null, false, "forget user");
        Buttons(login.panelWithSavedUser, "Login.LoginAsButton", "Login.ForgetUserButton");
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
        Eye(panel, signUp.passwordField);
        Buttons(panel, "SignUp.SignUpButtonClick", "SignUp.BackButtonClick", "SignUp.ClickToLoginButtonClick");
        signUp.errorText = TextObj("ErrorText");
        signUp.proLoader = Add<bl_Loading>("ProLoader").gameObject;
    }

    static void BuildBuyFullVersion()
    {
        Common();
        BuyFullVersion buy = Obj("BuyFullVersion").AddComponent<BuyFullVersion>();
        RuntimePlatform platform = Application.platform;
        // Only one platform panel starts active, chosen by Application.platform, which Program's
        // --platform option sets. Every platform other than Android and iPhone gets the WebGL
        // panel.
        buy.androidPanel = Panel("AndroidPanel", null, platform == RuntimePlatform.Android, "buy full version");
        buy.iosPanel = Panel("IosPanel", null, platform == RuntimePlatform.IPhonePlayer, "buy full version");
        buy.webglPanel = Panel("WebglPanel", null, platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer, "buy full version");
        buy.proLoader = Add<bl_Loading>("ProLoader").gameObject;
        buy.errorText = TextObj("ErrorText");
    }

    static void BuildMenu()
    {
        Common();
        GameObject menuPanel = Panel("MenuPanel", null, true, "play", "sign out", "settings");
        Buttons(menuPanel, "MenuScript.PlayButton", "MenuScript.SignOutButton", "MenuScript.FacebookButton");
        // The two ChangeWorld buttons differ only by argument, so a call must name it: "call
        // MenuScript.ChangeWorld 2".
        Button(menuPanel, "MenuScript.ChangeWorld", 1);
        Button(menuPanel, "MenuScript.ChangeWorld", 2);
        Settings();
        MenuScript menu = Obj("MenuScript").AddComponent<MenuScript>();
        menu.currentUserButtonText = TextObj("CurrentUserButtonText").gameObject;
        menu.pieces = Blanks("piece", 6);
        // A panel can be wired as well; Wire gives it a Button, and its label stays inside it.
        menu.manageAccountButton = Wire(Panel("ManageAccountButton", null, true, "manage account"), "MenuScript.ManageAccountButton");
        menu.manageSubscriptionButton = Wire(Panel("ManageSubscriptionButton", null, true, "manage subscription"), "MenuScript.ManageSubscriptionButton");
        menu.grownUpsPanel = Gate("GrownUpsPanel", "ParentalGate.ContinueButtonManageAccount").gameObject;
    }

    static void BuildSpaceMap()
    {
        Common();
        GameObject spaceMapPanel = Panel("SpaceMapPanel", null, true, "choose world", "world0", "world1", "world2", "world3", "world4", "world5", "world6", "world7");
        Buttons(spaceMapPanel, "ChooseMap.BackButton");
        Button(spaceMapPanel, "ChooseMap.ChangeWorld", 1);
        Button(spaceMapPanel, "ChooseMap.ChangeWorld", 2);
        for (int i = 0; i < Globals.numWorlds; i++)
        {
            // Each world gets a ChooseMap button with its index, and a StatsMap object with
            // numStars and numCups texts that is not listed among the panels.
            Button(spaceMapPanel, "ChooseMap.ChooseMapButton", i);
            GameObject stats = Obj("StatsMap" + i);
            TextObj("numStars", stats);
            TextObj("numCups", stats);
        }
        GameObject infoPanel = Panel("InfoPanel", null, true);
        infoPanel.AddComponent<InfoPanel>();
        Buttons(infoPanel, "InfoPanel.InfoPanelClose");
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
        GameObject mapPanel = Panel("MapPanel", null, true, "app");
        Buttons(mapPanel, "Map.ExitButton", "Map.BelteVikApp");
        // Back and next only where a map lies that way.
        if (world > 0)
            Buttons(mapPanel, "Map.BackButton");
        // World 0 gets no back button and the last world, Files.files.Length - 1, gets no next
        // button.
        if (world < Files.files.Length - 1)
            Buttons(mapPanel, "Map.NextButton");

        for (int i = 0; i < Files.files[world].Length; i++)
        {
            // One Level_i button per package of the world, each with a hidden LockNew, three stars
            // and the two cup objects. Show counts each Level_i's stars by their "Star" names.
            GameObject level = Wire(Add<Image>("Level_" + i).gameObject, "Map.LevelClick", i);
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
        Buttons(map.fullVersionPanel, "Map.SignUpButton", "Map.CloseFullVersionPanel");
        map.parentalGatePanel = Gate("ParentalGatePanel", "ParentalGate.ContinueButtonAppstore").gameObject;

        Levels levels = Add<Levels>("Levels");
        levels.Panel = Panel("LevelsPanel", null, false, "time trial", "bonus");
        Buttons(levels.Panel, "Levels.PanelExit");
        // A level button for each level of the world's longest package; Levels shows a package's own.
        for (int i = 0; i < Enumerable.Range(0, Files.files[world].Length).Max(p => Files.GetNumProblemsInPackage(world, p)); i++)
            Wire(Obj("PanelLevel_" + i, levels.Panel), "Levels.PanelLevelClick", i);
        // The level-name label starts with the key of the world's first level.
        levels.levelNameObject = Label("level" + world + "-0", levels.Panel);
        levels.placeImage = Add<Image>("PlaceImage", levels.Panel).gameObject;
        levels.bonusPanel = Obj("BonusPanel", levels.Panel);
        levels.bonusText = TextObj("BonusText", levels.bonusPanel);
        levels.timeTrialButton = Wire(Obj("TimeTrialButton", levels.Panel), "Levels.PanelTimeTrialClick");
        // The time trial button gets one star image per time-trial problem, named star0 onward.
        Images("star", Globals.TimeTrialNumProblems, levels.timeTrialButton);
        // As Unity's maps: play chess only in the worlds that have it.
        if (Files.IsPlayChessPackage(world, 0))
        {
            levels.playChessButton = Wire(Obj("PlayChessButton", levels.Panel), "Levels.PanelPlayChessClick");
            Label("play chess", levels.playChessButton);
        }
        // Add<Button> comes before Wire, so each of these keeps its Button, and an Image is added
        // beside it.
        levels.panelNextButton = Add<Button>("PanelNextButton", levels.Panel);
        levels.panelNextButton.gameObject.AddComponent<Image>();
        Wire(levels.panelNextButton.gameObject, "Levels.PanelNextButton");
        levels.panelPrevButton = Add<Button>("PanelPrevButton", levels.Panel);
        levels.panelPrevButton.gameObject.AddComponent<Image>();
        Wire(levels.panelPrevButton.gameObject, "Levels.PanelPrevButton");

        Settings();
    }

    static void BuildGame()
    {
        Common();
        // All prefabs hang under one Prefabs object, which is marked by Prefab only after every
        // child is built.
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
        // Items carry the cup particle prefab.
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
        // Four fires and the explosion are built active, then switched off so the game starts with
        // them hidden.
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
        // Ten stars for the time trial, and three each for the puzzle and points displays.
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
        // Disabled, so show leaves the coordinates out.
        coordinates.enabled = false;
        coordinates.gameObject.AddComponent<CoordinatesText>();

        GameButtons buttons = Obj("GameButtons").AddComponent<GameButtons>();
        // The result panels (cleared, failed, paused, time trial finished, promotion) all start
        // hidden.
        buttons.levelCleared = Panel("LevelCleared", null, false, "next", "replay", "menu");
        Buttons(buttons.levelCleared, "GameButtons.CompleteNextButton", "GameButtons.CompleteReplayButton", "GameButtons.CompleteMenuButton");
        Images("Star", 3, Obj("Container", buttons.levelCleared));
        buttons.levelClearedText = Label("level cleared", buttons.levelCleared).GetComponent<Text>();
        buttons.levelFailed = Panel("LevelFailed", null, false, "level failed", "replay", "menu");
        Buttons(buttons.levelFailed, "GameButtons.LoseReplayButton", "GameButtons.LoseMenuButton");
        buttons.FailedMonster = Add<Image>("FailedMonster", buttons.levelFailed).gameObject;
        buttons.levelPaused = Panel("LevelPaused", null, false, "pause", "continue", "replay", "levels", "menu", "sign out");
        Buttons(buttons.levelPaused, "GameButtons.PauseContinueButton", "GameButtons.PauseReplayButton", "GameButtons.PauseLevelsButton", "GameButtons.PauseMenuButton", "GameButtons.PauseSignOutButton");
        buttons.timeTrialFinished = Panel("TimeTrialFinished", null, false, "menu");
        Buttons(buttons.timeTrialFinished, "GameButtons.TimeTrialFinishedMenuButton");
        Images("star", 10, Obj("TimeTrialStars", Obj("Container", buttons.timeTrialFinished)));
        buttons.timeTrialFinishedText = Label("time trial finished try again", buttons.timeTrialFinished);
        buttons.timeTrialFinishedReplayButton = Wire(Panel("TimeTrialFinishedReplayButton", buttons.timeTrialFinished, true, "replay"), "GameButtons.TimeTrialFinishedReplayButton");
        buttons.promotionPanel = Panel("PromotionPanel", null, false, "promotion");
        GameObject container = Obj("Container", buttons.promotionPanel);
        foreach (string name in new[] { "Knight", "Bishop", "Queen", "Rook" })
            Wire(Add<Image>(name, container).gameObject, "GameButtons.PromotionChoose", name == "Knight" ? "n" : name.Substring(0, 1).ToLower());
        Wire(Panel("ExitButton", null, true, "exit"), "GameButtons.ExitButton");

        Settings();

        Game game = Obj("Game").AddComponent<Game>();
        game.gameObject.AddComponent<AudioSource>();
        game.numLevelText = TextObj("NumLevelText", game.gameObject);
        game.countdown = getReady.countdown;
        // One blank monster sprite per package in a world.
        game.monstersSprites = Blanks("monster", Globals.numPackagesInWorld);
        game.piecesSprites = Blanks("piece", 6);
        game.helpButton = Wire(Panel("HelpButton", null, true, "help"), "GameButtons.HelpButton");
        game.retryButton = Wire(Panel("RetryButton", null, true, "retry"), "GameButtons.GameReplayButton");
        game.backButton = Wire(Panel("BackButton", null, false, "back"), "GameButtons.BackButton");
        game.instructionsPanel2 = Panel("InstructionsPanel2", null, false);
        // The instructions board starts inactive inside the hidden second panel, placed 20 units
        // along x from the guide's origin.
        GameObject instructionsBoard = Obj("InstructionsBoard", game.instructionsPanel2, false);
        instructionsBoard.transform.position = new Vector3(Globals.guideX + 20, Globals.guideY, 0);
        game.instructionsPanel1 = Panel("InstructionsPanel1", null, false, "instructions play");
        // The first instructions panel gets the Instructions script, which the board and text
        // below feed.
        Buttons(game.instructionsPanel1, "Instructions.PlayButton");
        Instructions instructions = game.instructionsPanel1.AddComponent<Instructions>();
        instructions.instructionsBoard = instructionsBoard;
        instructions.instructionsText = Label("instructions", game.instructionsPanel1);
    }

    static void BuildBrowser()
    {
        Common();
        Obj("InAppBrowserBridge").AddComponent<InAppBrowserBridge>();
        GameObject opener = Obj("BrowserOpener");
        opener.AddComponent<BrowserOpener>();
        // The browser opener gets two buttons, one to open the browser and one to clear its cache.
        Buttons(opener, "BrowserOpener.OnButtonClicked", "BrowserOpener.OnClearCacheClicked");
        Obj("JSExecute").AddComponent<JSExecute>();
    }
}
