// Menu, world selection, map, parental gate, package panel, instructions,
// settings, translations, music and sound, the in-app browser samples; through the example's
// scenes with the player's commands.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads a text child of the world's stats panel, "StatsMap" plus the world index.
    /// </summary>
    static string Stat(int world, string name)
    {
        return GameObject.Find("StatsMap" + world).transform.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Reads the child's own activeSelf flag, so the result holds even when the parent is hidden.
    /// </summary>
    static bool Shown(string child, string parent = null)
    {
        return GameObject.Find(parent).transform.Find(child).gameObject.activeSelf;
    }

    /// <summary>Which theme the tagged backgrounds show: "Space", "Water" or "".</summary>
    static string Theme()
    {
        // Reports "" when neither background is enabled, and "SpaceWater" if both are. The tests
        // expect exactly one.
        return (GameObject.Find("SpaceBackground").GetComponent<Image>().enabled ? "Space" : "") +
            (GameObject.Find("WaterBackground").GetComponent<Image>().enabled ? "Water" : "");
    }

    static string Piece(string square)
    {
        // boardArray is indexed by file and by row from the top: "e1" gives [4, 7]. An empty
        // square gives null, and an object without a Piece component counts as "Monster".
        GameObject o = Board.boardArray[square[0] - 'a', 8 - (square[1] - '0')];
        return o == null ? null : o.GetComponent<Piece>() != null ? o.GetComponent<Piece>().piece : "Monster";
    }

    static void TryFree()
    {
        Harness.Start();
        Harness.Do("call Login.TryNowFreeButtonClicked");
    }

    [Fact]
    public void Menu_ShowsTheNameRightToLeftAndItsButtonsWork()
    {
        // The profile's name is stored in Hebrew, to check the right-to-left display.
        string prefs = Harness.NewPrefs();
        Harness.StoreProfile("dana", new User("דנה"));
        PlayerPrefs.SetString("userID", "dana");
        Harness.Start(prefs: prefs);
        Text name = GameObject.Find("CurrentUserButtonText").GetComponent<Text>();
        // The menu shows the name's characters in reverse order, using the first font of
        // Fonts.fonts.
        Assert.Equal("הנד", name.text);
        Assert.Same(Fonts.fonts[0], name.font);
        Assert.True(Harness.Active("ManageAccountButton"));
        Assert.Contains("OpenURL: " + Harness.ServerUrl, Harness.Do("call MenuScript.ManageAccountButton"));
        Assert.Contains("OpenURL: https://play.google.com/store/account/subscriptions", Harness.Do("call MenuScript.ManageSubscriptionButton"));
        Assert.Contains("OpenURL: https://www.facebook.com/", Harness.Do("call MenuScript.FacebookButton"));
        // ChangeWorld 2 switches the tagged backgrounds to the water theme, yet PlayButton still
        // opens SpaceMap.
        Harness.Do("call MenuScript.ChangeWorld 2");
        Assert.Equal("Water", Theme());
        Harness.Do("call MenuScript.PlayButton");
        Assert.Equal("SpaceMap", Harness.Scene);
        Harness.Do("call ChooseMap.BackButton", "call MenuScript.SignOutButton");
        Assert.Equal("Login", Harness.Scene);
        // Signing out removes "userID", so the next start goes to Login.
        Assert.False(PlayerPrefs.HasKey("userID"));
    }

    [Fact]
    public void WorldSelection_ShowsStarsAndCupsPerWorldAndOpensAMap()
    {
        TryFree();
        // One level is completed with 3 and test is set to 10 on package 0. World 0 then shows 3
        // stars and 1 cup against the totals the asserts expect, and world 1 shows none.
        SaveLoad.savedUser.CompletedLevel(0, 0, 0, 3);
        SaveLoad.savedUser.worlds[0].packages[0].test = 10;
        Harness.Do("call MenuScript.PlayButton");
        Assert.Equal("3/279", Stat(0, "numStars"));
        Assert.Equal("1/5", Stat(0, "numCups"));
        Assert.Equal("0/75", Stat(1, "numStars"));
        Harness.Do("call ChooseMap.ChangeWorld 2");
        Assert.Equal("Water", Theme());
        // Escape on the world selection returns to the Menu.
        Harness.Do("key Escape");
        Assert.Equal("Menu", Harness.Scene);
        Harness.Do("call MenuScript.PlayButton", "call ChooseMap.ChooseMapButton 1");
        // ChooseMapButton takes a 0-based index, while map scenes are numbered from 1: index 1
        // opens Map2 and sets Levels.numWorld to 1.
        Assert.Equal("Map2", Harness.Scene);
        Assert.Equal(1, Levels.numWorld);
    }

    [Fact]
    public void Map_LocksStarsCupsAndNavigation()
    {
        // DemoMap(3) opens Map4. Next leads to Map5 with the water theme, and Back returns to Map4
        // with the space theme.
        Harness.DemoMap(3);
        Harness.Do("call Map.NextButton");
        Assert.Equal("Map5", Harness.Scene);
        Assert.Equal("Water", Theme());
        Harness.Do("call Map.BackButton");
        Assert.Equal("Map4", Harness.Scene);
        Assert.Equal("Space", Theme());
        Harness.Do("call Map.ExitButton");
        Assert.Equal("Menu", Harness.Scene);

        // For a new demo profile, Level_1 opens no panel and Level_2 offers the full version. The
        // map's name is stored as "lastLoadedScene".
        Harness.Do("call MenuScript.PlayButton", "call ChooseMap.ChooseMapButton 0", "call Map.LevelClick 1");
        Assert.False(Harness.Active("LevelsPanel"));
        Harness.Do("call Map.LevelClick 2");
        Assert.True(Harness.Active("FullVersionPanel"));
        Assert.Equal("Map1", PlayerPrefs.GetString("lastLoadedScene"));
        Harness.Do("call Map.CloseFullVersionPanel");
        Assert.Contains("OpenURL: https://www.chess-app.example/", Harness.Do("call Map.BelteVikApp"));

        PackageSave package = SaveLoad.savedUser.worlds[0].packages[0];
        // Every level of package 0, up to its count from GetNumProblemsInPackage, is set to 2,
        // along with test and playChess. Next then Back reloads Map1, so its markers are drawn
        // from the changed profile.
        for (int i = 0; i < Files.GetNumProblemsInPackage(0, 0); i++)
            package.levels[i] = 2;
        package.test = 10;
        package.playChess = 3;
        Harness.Do("call Map.NextButton", "call Map.BackButton");
        // With 2 on each level, two stars are shown but not three, and both cups appear.
        Assert.True(Shown("Star2", "Level_0"));
        Assert.False(Shown("Star3", "Level_0"));
        Assert.True(Shown("CupTimeTrial", "Level_0") && Shown("CupPlayChess", "Level_0"));
        // Level_1 is now unlocked, and Level_2 stays locked.
        Assert.False(Shown("LockNew", "Level_1"));
        Assert.True(Shown("LockNew", "Level_2"));
        Harness.Do("call Map.LevelClick 1");
        Assert.True(Harness.Active("LevelsPanel"));
        Assert.Empty(Frames.Exceptions);

        // Escape closes the open package panel only; with none open it leaves the map.
        Harness.Do("key Escape");
        Assert.False(Harness.Active("LevelsPanel"));
        Assert.Equal("Map1", Harness.Scene);
        Harness.Do("key Escape");
        Assert.Equal("Menu", Harness.Scene);
    }

    [Fact]
    public void ParentalGate_OnIPhoneOnlyTheRightSumOpensTheAppStore()
    {
        // The parental gate appears only on iPhone, before the store link opens.
        Harness.Start(RuntimePlatform.IPhonePlayer);
        Harness.Do("call Login.TryNowFreeButtonClicked", "call MenuScript.PlayButton", "call ChooseMap.ChooseMapButton 0", "call Map.BelteVikApp");
        Assert.True(Harness.Active("ParentalGatePanel"));
        ParentalGate gate = (ParentalGate)Commands.Find("ParentalGate");
        // The sum's two numbers and its sign are parsed from the question, so the test finds the
        // answer whatever the seeded Random chose.
        Match sum = Regex.Match(gate.questionText.text, @"(\d+) ([+-]) (\d+)");
        int a = int.Parse(sum.Groups[1].Value), b = int.Parse(sum.Groups[3].Value);
        int answer = sum.Groups[2].Value == "+" ? a + b : a - b;

        // A wrong answer (one more than the right one) opens nothing and leaves the gate open.
        Assert.DoesNotContain("OpenURL", Harness.Do("set ParentalGate.answerText " + (answer + 1), "call ParentalGate.ContinueButtonAppstore"));
        Assert.True(Harness.Active("ParentalGatePanel"));
        Assert.Contains("OpenURL: https://itunes.apple.com/", Harness.Do("set ParentalGate.answerText " + answer, "call ParentalGate.ContinueButtonAppstore"));
        Assert.False(Harness.Active("ParentalGatePanel"));
    }

    [Fact]
    public void PackagePanel_ShowsThePackageAndStartsItsGames()
    {
        TryFree();
        User user = SaveLoad.savedUser;
        // Package 0 gets test 10 and playChess 2, and package 1 gets test 3. The assertions below
        // read these values back from the panel.
        user.worlds[0].packages[0].test = 10;
        user.worlds[0].packages[0].playChess = 2;
        user.worlds[0].packages[1].test = 3;
        Harness.Do("call MenuScript.PlayButton", "call ChooseMap.ChooseMapButton 0", "call Map.LevelClick 0");
        Levels levels = Levels.instance;
        Assert.Equal("Meet the pieces", levels.levelNameObject.GetComponent<Text>().text);
        Assert.Equal("2", Harness.TextOf("BonusText"));
        // The first package's previous button is not interactable.
        Assert.False(levels.panelPrevButton.interactable);
        Assert.True(levels.panelNextButton.interactable);
        // The panel offers only the package's own levels: 10 here, 12 in the next.
        Assert.Contains("PanelLevelClick 9, Levels.PanelTimeTrialClick", Harness.Do("show"));
        Assert.Contains("no button wired to Levels.PanelLevelClick 10", Harness.Do("call Levels.PanelLevelClick 10"));
        Assert.Equal("Map1", Harness.Scene);

        // In the next package, the last level button is 11. Its bonus panel is hidden, and test 3
        // lights star2 but not star3 on the time-trial button.
        Assert.Contains("PanelLevelClick 11, Levels.PanelTimeTrialClick", Harness.Do("call Levels.PanelNextButton", "show"));
        Assert.Equal("Set up the board", levels.levelNameObject.GetComponent<Text>().text);
        Assert.False(Harness.Active("BonusPanel"));
        Assert.Equal("spriteLargeStarActive", levels.timeTrialButton.transform.Find("star2").GetComponent<Image>().sprite.name);
        Assert.Equal("spriteLargeStarInActive", levels.timeTrialButton.transform.Find("star3").GetComponent<Image>().sprite.name);
        Assert.True(levels.panelPrevButton.interactable);
        Assert.False(levels.panelNextButton.interactable);
        // Raising test to 10 takes effect once Prev redraws the panel, where level button 9 is
        // again the last.
        user.worlds[0].packages[1].test = 10;
        Assert.Contains("PanelLevelClick 9, Levels.PanelTimeTrialClick", Harness.Do("call Levels.PanelPrevButton", "show"));
        Harness.Do("call Levels.PanelNextButton");
        Assert.False(levels.panelNextButton.interactable); // package 2 is paid
        Harness.Do("call Levels.PanelExit");
        Assert.False(Harness.Active("LevelsPanel"));

        // A level button opens Game on that level number. The time-trial button opens Game in
        // EatAll mode.
        Harness.Do("call Map.LevelClick 0", "call Levels.PanelLevelClick 3");
        Assert.Equal("Game", Harness.Scene);
        Assert.Equal(3, Game.numLevel);
        Harness.Do("call GameButtons.ExitButton", "call ChooseMap.ChooseMapButton 0", "call Map.LevelClick 0", "call Levels.PanelTimeTrialClick");
        Assert.Equal("Game", Harness.Scene);
        Assert.Equal("EatAll", Game.mode);

        // Play chess is offered from the third world on (here, for a full-version profile).
        Harness.Do("call GameButtons.ExitButton", "call ChooseMap.ChooseMapButton 1", "call Map.LevelClick 0");
        // Shown returns null because `show` prints no line for that text on Map2's panel.
        Assert.Null(Harness.Shown("Text_play chess"));
        user.fullVersionNew = true;
        // With fullVersionNew set, Map3's panel offers play chess. After the instructions are
        // closed, White's king stands on e1.
        Harness.Do("call Levels.PanelExit", "call Map.NextButton", "call Map.LevelClick 0");
        Assert.Equal("Play chess", Harness.Shown("Text_play chess"));
        Harness.Do("call Levels.PanelPlayChessClick", "call Instructions.PlayButton");
        Assert.Equal("PlayChess", Game.mode);
        Assert.Equal("K", Harness.At("e1"));
        Assert.Empty(Frames.Exceptions);
    }

    [Fact]
    public void Instructions_ShowTheDemoBeforeTheLevelAndOnHelp()
    {
        // keepInstructions leaves the instructions panel open. Its demo shows a bishop on d1 that
        // stands on a4 after two seconds.
        Harness.OpenLevel(1, 1, 0, "Puzzles", keepInstructions: true);
        Assert.True(Harness.Active("InstructionsPanel1"));
        Assert.StartsWith("Special moves: castling", Instructions.instructions.instructionsText.GetComponent<Text>().text);
        Assert.Equal("Bishop", Piece("d1"));
        Harness.Do("wait 2");
        Assert.Equal("Bishop", Piece("a4"));

        // Closing the instructions sets up the level's own position and clears the demo's bishop.
        Harness.Do("call Instructions.PlayButton", "wait 1");
        Assert.False(Harness.Active("InstructionsPanel1"));
        Assert.Equal("King", Piece("e1"));
        Assert.Equal("Rook", Piece("h1"));
        Assert.Null(Piece("a4"));

        // The help button reopens the panel and replays the demo; closing it restores the level's
        // position.
        Harness.Do("call GameButtons.HelpButton", "wait 2");
        Assert.True(Harness.Active("InstructionsPanel1"));
        Assert.Equal("Bishop", Piece("a4"));
        Harness.Do("call Instructions.PlayButton", "wait 1");
        Assert.Equal("King", Piece("e1"));
        Assert.Null(Piece("a4"));
        Assert.Empty(Frames.Exceptions);
    }

    [Fact]
    public void Settings_EachChoiceIsSavedAndSignOutLeaves()
    {
        TryFree();
        Harness.Do("call SettingsPanel.SettingsLoad");
        SettingsPanel settings = (SettingsPanel)Commands.Find("SettingsPanel");
        // The demo profile starts with language toggle 1 and sound on.
        Assert.True(settings.languageToggles[1].GetComponent<Toggle>().isOn);
        Assert.True(settings.soundToggle.GetComponent<Toggle>().isOn);
        // Setting a toggle applies its choice at once: language 2 turns the play button into
        // Spanish. The profile stored under "demo" holds every choice before the panel is closed.
        Harness.Do("set SettingsPanel.languageToggles[2] on", "set SettingsPanel.piecesToggles[1] on", "set SettingsPanel.soundToggle off",
            "set SettingsPanel.musicToggle off", "set SettingsPanel.autoToggle on");
        Assert.Equal("Jugar", Harness.TextOf("Text_play"));
        User saved = Harness.SavedProfile("demo");
        Assert.Equal(2, saved.language);
        Assert.Equal(1, saved.pieces);
        Assert.False(saved.soundOn);
        Assert.False(saved.musicOn);
        Assert.True(saved.autoNextLevelOn);
        // Escape closes the settings panel. Opening it again reaches its sign-out button, which
        // leads to Login.
        Harness.Do("key Escape");
        Assert.False(Harness.Active("SettingsPanel"));
        Harness.Do("call SettingsPanel.SettingsLoad", "call SettingsPanel.SignOutButton");
        Assert.Equal("Login", Harness.Scene);
    }

    [Fact]
    public void Translations_ChosenLanguageWithEnglishFallbackAndTheme()
    {
        TryFree();
        Harness.Do("call SettingsPanel.SettingsLoad", "set SettingsPanel.languageToggles[2] on", "call MenuScript.PlayButton");
        Assert.Equal("Primeros pasos", Harness.TextOf("Text_world0"));
        // Language 3 has no text for Text_world0, so the English text is used and the fallback is
        // logged.
        string log = Harness.Do("call SettingsPanel.SettingsLoad", "set SettingsPanel.languageToggles[3] on");
        Assert.Contains("No translation in current language, taking English text: Text_world0", log);
        Assert.Equal("First steps", Harness.TextOf("Text_world0"));
        // Changing the language leaves the theme as it was.
        Assert.Equal("Space", Theme());
        Harness.Do("call ChooseMap.ChangeWorld 2");
        Assert.Equal("Water", Theme());
    }

    [Fact]
    public void MusicAndSound_FadeByScenePauseWithOverlaysAndEffectsOnlyWithSoundOn()
    {
        Harness.Start();
        // BackgroundMusic holds two sources. The first plays at full volume from the start, and
        // the second is silent.
        AudioSource[] music = GameObject.Find("BackgroundMusic").GetComponents<AudioSource>();
        Assert.True(music[0].isPlaying);
        Assert.Equal(1f, music[0].volume);
        Assert.False(music[1].isPlaying);

        Harness.Do("call Login.TryNowFreeButtonClicked", "call MenuScript.PlayButton");
        // Each of the two button commands records one click sound in AudioSource.played.
        Assert.Equal(2, AudioSource.played.Count(clip => clip == "clickSound"));
        Assert.Contains("jetSound", AudioSource.played);
        AudioSource jet = GameObject.Find("Rocket").GetComponent<AudioSource>();
        // After the rocket is moved five units and a tenth of a second passes, its jet sound has a
        // volume above zero.
        GameObject.Find("Rocket").transform.position += new Vector3(5, 0, 0);
        Harness.Do("wait 0.1");
        Assert.True(jet.volume > 0);

        // Entering a level stops the menu music. The game music starts only after the instructions
        // are closed and some seconds have passed, then plays at full volume.
        Harness.Do("call ChooseMap.ChooseMapButton 0", "call Map.LevelClick 0", "call Levels.PanelLevelClick 0", "wait 2");
        Assert.False(music[0].isPlaying);
        Assert.False(music[1].isPlaying);
        Harness.Do("call Instructions.PlayButton", "wait 1");
        Assert.False(music[1].isPlaying);
        Harness.Do("wait 4");
        Assert.True(music[1].isPlaying);
        Assert.Equal(1f, music[1].volume);

        // Turning the music off and on again within half a second ends with the game music still
        // playing at full volume.
        Harness.Do("call SettingsPanel.SettingsLoad", "set SettingsPanel.musicToggle off", "wait 0.5", "set SettingsPanel.musicToggle on", "wait 2");
        Assert.True(music[1].isPlaying);
        Assert.Equal(1f, music[1].volume);
        // With sound and music off, the music stops, buttons record no click, and after moving the
        // rocket its jet stays at zero volume.
        Harness.Do("set SettingsPanel.soundToggle off", "set SettingsPanel.musicToggle off", "wait 2");
        Assert.False(music[1].isPlaying);
        AudioSource.played.Clear();
        Harness.Do("call SettingsPanel.SettingsClose", "call GameButtons.ExitButton");
        Assert.DoesNotContain("clickSound", AudioSource.played);
        jet = GameObject.Find("Rocket").GetComponent<AudioSource>();
        GameObject.Find("Rocket").transform.position += new Vector3(5, 0, 0);
        Harness.Do("wait 0.1");
        Assert.Equal(0f, jet.volume);
    }

    [Fact]
    public void TheStart_EachMistypedCommandPrintsAnErrorAndTheRunGoesOn()
    {
        Harness.Start();
        // Seven of the eight commands are malformed, and each prints one line starting with
        // "ERROR: ". The run still goes on to the final `show`, which prints the scene name.
        string log = Harness.Do("set Login.nothing x", "set Menu.x y", "drag e2", "wait abc", "tap z9", "key Spacebar", "call Login", "show");
        Assert.Equal(7, Regex.Matches(log, "^ERROR: ", RegexOptions.Multiline).Count);
        Assert.Contains("scene Login", log);
    }

    [Fact]
    public void BrowserSamples_OpenClearAndAnswerPing()
    {
        Harness.Start();
        Harness.Do("scene Browser");
        Assert.Contains("InAppBrowser: open http://www.google.com (InAppBrowser example)", Harness.Do("call BrowserOpener.OnButtonClicked"));
        Assert.Contains("InAppBrowser: clear cache", Harness.Do("call BrowserOpener.OnClearCacheClicked"));
        // The message "pong" runs no JavaScript, while "ping" answers with an alert.
        Assert.DoesNotContain("run JS", Harness.Do("js pong"));
        Assert.Contains("InAppBrowser: run JS alert('pong!')", Harness.Do("js ping"));
    }
}
