// Start-up, log in, school login, try free, sign up, show the password, the
// BuyFullVersion screen; through the example's scenes with the player's commands.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    [Fact]
    public void StartUp_LoginWithoutSavedUser_MenuWithOne_DebugStartOpensTheLevel()
    {
        // With a new prefs file and no "userID" key stored, the splash ends on the Login scene.
        Harness.Start();
        Assert.Equal("Login", Harness.Scene);

        // NewPrefs points PlayerPrefs at a new file before anything is written, so the profile and
        // "userID" stored next land in the same file that Start(prefs:) then keeps rather than
        // replacing it with an empty one.
        string prefs = Harness.NewPrefs();
        // StoreProfile returns the text it stored, which is reused below as the content of the
        // debug save file.
        string save = Harness.StoreProfile("anna", new User("Anna"));
        PlayerPrefs.SetString("userID", "anna");
        Harness.Start(prefs: prefs);
        // A stored "userID" that names a stored profile takes the start straight past Login to the
        // Menu.
        Assert.Equal("Menu", Harness.Scene);
        Assert.Equal("Anna", Harness.TextOf("CurrentUserButtonText"));

        // The debug start: a profile saved as PlayerPrefs holds it, world 1, package 1, level 7
        // (an EatAll board of that pack, past the last pack's 6 entries).
        Scenes.debugSave = Path.GetTempFileName();
        // The debug fields are static, and Harness.Start sets debugSave back to null, so later
        // tests start without this debug path.
        File.WriteAllText(Scenes.debugSave, save);
        Scenes.debugWorld = 1;
        Scenes.debugPackage = 1;
        Scenes.debugLevel = 7;
        // The debug numbers are counted from 1, while the asserts read 0-based values: world 1
        // gives Levels.numWorld 0, package 1 gives Game.numLevelPackage 0, and level 7 appears in
        // `show` as "level 6".
        Harness.Open("SplashScreen");
        Harness.Do("wait 1");
        Assert.Equal("Game", Harness.Scene);
        Assert.Equal(0, Levels.numWorld);
        Assert.Equal(0, Game.numLevelPackage);
        Assert.Equal("Anna", SaveLoad.savedUser.name);
        Assert.Contains("mode EatAll, level 6", Commands.Show());
        // Across the whole run, including the debug start, Frames.Exceptions must stay empty.
        Assert.Empty(Frames.Exceptions);
    }

    [Fact]
    public void LogIn_ErrorsThenReturnLogsInAndRemembersTheUser()
    {
        string id = Harness.Account("lena", "secret1");
        string prefs = Harness.NewPrefs();
        Harness.StoreProfile(id, new User("Lena"));
        Harness.Start(prefs: prefs);
        Login login = (Login)Commands.Find("Login");

        // FreePort opens a loopback listener on port 0 and stops it at once, so this URL names a
        // port where nothing answers, and the login reports "No internet connection".
        Globals.serverURL = "http://127.0.0.1:" + Harness.FreePort() + "/";
        Harness.Do("set Login.usernameField lena", "set Login.passwordField secret1", "call Login.LoginButtonClicked", "wait 1");
        Assert.Equal("No internet connection", login.errorText.text);
        Globals.serverURL = Harness.ServerUrl;
        Harness.Do("set Login.passwordField wrong", "call Login.LoginButtonClicked", "wait 1");
        Assert.Equal("Wrong password [401]", login.errorText.text);
        Assert.Equal("Login", Harness.Scene);
        // Do captures what the commands print to the console. That is how the OpenURL line of the
        // forgot-password button is checked.
        Assert.Contains("OpenURL: " + Harness.ServerUrl, Harness.Do("call Login.ForgotPasswordButton"));

        Harness.Do("set Login.usernameField lena", "key Tab");
        Assert.True(login.passwordField.isFocused);
        // Return submits the form just as the login button does. With the remember-me toggle on,
        // the user's id is kept under "userID2".
        Harness.Do("set Login.passwordField secret1", "set Login.rememberMeToggle on", "key Return", "wait 1");
        Assert.Equal("Menu", Harness.Scene);
        Assert.Equal("Lena", Harness.TextOf("CurrentUserButtonText"));
        Assert.Equal(id, PlayerPrefs.GetString("userID2"));

        // Next start: "Login as" the remembered user, then sign out and forget him.
        Harness.Start(prefs: prefs);
        // Because "userID2" is in the kept prefs file, the Login scene shows the saved-user panel
        // instead of the empty form.
        Assert.True(Harness.Active("PanelWithSavedUser"));
        Assert.Equal("Login as\nLena", Harness.TextOf("LoginAsText"));
        Harness.Do("call Login.LoginAsButton", "wait 1");
        Assert.Equal("Lena", Harness.TextOf("CurrentUserButtonText"));
        // Signing out returns to Login. ForgetUserButton then deletes "userID2" and switches back
        // to the panel with the form.
        Harness.Do("call MenuScript.SignOutButton", "call Login.ForgetUserButton");
        Assert.True(Harness.Active("PanelNoSavedUser"));
        Assert.False(PlayerPrefs.HasKey("userID2"));
        Assert.Empty(Frames.Exceptions);
    }

    [Fact]
    public void SchoolLogin_OpensThePageAndTheMessageLogsIn()
    {
        Harness.Start();
        // On the default Windows platform, the school login opens the SAML page through OpenURL.
        // The start's "js" command then feeds in the page's answer message.
        Assert.Contains("OpenURL: http://localhost:3000/samlLogin?redirect_uri=", Harness.Do("call Login.LoginEducationButtonClicked"));
        // The message "logout" leaves the game on Login. A user id such as "school42" logs in and
        // is remembered under "userID2".
        Harness.Do("js logout", "wait 1");
        Assert.Equal("Login", Harness.Scene);
        Harness.Do("js school42", "wait 1");
        Assert.Equal("Menu", Harness.Scene);
        Assert.Equal("school42", SaveLoad._userId);
        Assert.Equal("school42", PlayerPrefs.GetString("userID2"));

        // Phones: the page opens in the in-app browser, and signing out opens the school's sign-out.
        Harness.Start(RuntimePlatform.Android);
        // On Android, the same page opens in the in-app browser with "mobile" as the redirect.
        Assert.Contains("InAppBrowser: open http://localhost:3000/samlLogin?redirect_uri=mobile", Harness.Do("call Login.LoginEducationButtonClicked"));
        Harness.Do("js school42", "wait 1");
        // Signing out a school user on a phone opens the sign-out page in the in-app browser and
        // also returns to Login.
        Assert.Contains("InAppBrowser: open http://localhost:3000/samlLogout?redirect_uri=mobile", Harness.Do("call MenuScript.SignOutButton"));
        Assert.Equal("Login", Harness.Scene);

        // Desktop has no school sign-out page: signing out returns to Login.
        Harness.Start();
        // This start is a new desktop start, so signing out only changes the scene.
        Harness.Do("js school42", "wait 1", "call MenuScript.SignOutButton");
        Assert.Equal("Login", Harness.Scene);
    }

    [Fact]
    public void TryFree_OpensTheMenuWithTheDemoProfile()
    {
        Harness.Start();
        Harness.Do("call Login.TryNowFreeButtonClicked");
        Assert.Equal("Menu", Harness.Scene);
        // The demo profile shows "Free Version" as its name and hides the account button.
        Assert.Equal("Free Version", Harness.TextOf("CurrentUserButtonText"));
        Assert.False(Harness.Active("ManageAccountButton"));
        // Signing out and trying free again brings back the demo's progress.
        SaveLoad.savedUser.CompletedLevel(0, 0, 0, 2);
        Harness.Do("call MenuScript.SignOutButton", "call Login.TryNowFreeButtonClicked");
        Assert.Equal("Free Version", Harness.TextOf("CurrentUserButtonText"));
        Assert.Equal(2, SaveLoad.savedUser.worlds[0].packages[0].levels[0]);
    }

    [Fact]
    public void SignUp_FromALockedPackage_StoresTheNewProfileAndOpensBuyFullVersion()
    {
        // The "taken" account already exists on the server, so the sign-up attempt with that name
        // fails below.
        Harness.Account("taken", "pw");
        // DemoMap(0) starts, tries free and opens world 0's map. The 3 recorded here must carry
        // over into the profile created by the sign-up.
        Harness.DemoMap(0);
        SaveLoad.savedUser.CompletedLevel(0, 0, 0, 3);
        // For the demo, Level_2 is a locked package, so clicking it offers sign-up instead of the
        // package panel. Back returns to the map.
        Harness.Do("call Map.LevelClick 2", "call Map.SignUpButton");
        Assert.Equal("SignUp", Harness.Scene);
        Harness.Do("call SignUp.BackButtonClick");
        Assert.Equal("Map1", Harness.Scene);

        // With both fields empty, an error appears and the scene stays on SignUp. Both error texts
        // expected here end in a trailing space.
        Harness.Do("call Map.LevelClick 2", "call Map.SignUpButton", "call SignUp.SignUpButtonClick", "wait 1");
        SignUp signUp = (SignUp)Commands.Find("SignUp");
        Assert.Equal("Username and password are required ", signUp.errorText.text);
        Harness.Do("set SignUp.usernameField taken", "set SignUp.passwordField pw", "call SignUp.SignUpButtonClick", "wait 1");
        Assert.Equal("Username already taken ", signUp.errorText.text);
        Assert.Equal("SignUp", Harness.Scene);

        // Tab moves focus from the username field to the email field and then to the password
        // field. Shown returns the line `show` prints for a field: its text (the password as
        // asterisks, two of them for "pw") followed by a "(focused)" mark.
        Harness.Do("set SignUp.usernameField maja", "key Tab");
        Assert.Equal("  (focused)", Harness.Shown("field EmailField"));
        Harness.Do("key Tab");
        Assert.Equal("**  (focused)", Harness.Shown("field PasswordField"));
        // Return submits the form. The new account's id becomes "userID", the stored profile takes
        // the name and the demo's 3, and the "Userdemo" key is removed.
        Harness.Do("key Return", "wait 1");
        Assert.Equal("BuyFullVersion", Harness.Scene);
        string id = PlayerPrefs.GetString("userID");
        Assert.Equal("maja", Harness.SavedProfile(id).name);
        Assert.Equal(3, Harness.SavedProfile(id).worlds[0].packages[0].levels[0]);
        Assert.False(PlayerPrefs.HasKey("Userdemo"));

        // SignUp is opened directly; its link back leads to Login.
        Harness.Open("SignUp");
        Harness.Do("call SignUp.ClickToLoginButtonClick");
        Assert.Equal("Login", Harness.Scene);
        Assert.Empty(Frames.Exceptions);
    }

    [Fact]
    public void ViewPassword_ShowsThePasswordWhilePressed()
    {
        Harness.Start();
        // Pressing the eye button shows the password as plain text, and moving the pointer off it
        // masks it again. The field stays focused throughout.
        Harness.Do("set Login.passwordField secret", "call ViewPassword.OnPointerDown");
        Assert.Equal("secret  (focused)", Harness.Shown("field PasswordField"));
        Harness.Do("call ViewPassword.OnPointerExit");
        Assert.Equal("******  (focused)", Harness.Shown("field PasswordField"));
        // The start calls only methods wired to a button on screen, so calling OnPointerUp prints
        // an error rather than running.
        Assert.Contains("ERROR: call ViewPassword.OnPointerUp: this screen shows no button wired to ViewPassword.OnPointerUp", Harness.Do("call ViewPassword.OnPointerUp"));
        // The SignUp scene's password field reacts to the same eye button.
        Harness.Open("SignUp");
        Harness.Do("set SignUp.passwordField pw", "call ViewPassword.OnPointerDown");
        Assert.Equal("pw  (focused)", Harness.Shown("field PasswordField"));
    }

    [Fact]
    public void BuyFullVersion_OpensAndPaidPackagesStayLocked()
    {
        Harness.Start(RuntimePlatform.Android);
        Harness.Do("call Login.TryNowFreeButtonClicked");
        Harness.Open("BuyFullVersion");
        // On Android, only the Android purchase panel is active.
        Assert.True(Harness.Active("AndroidPanel"));
        Assert.False(Harness.Active("WebglPanel"));
        Assert.False(SaveLoad.savedUser.isFullVersion(0));

        // SpaceMap is opened directly, because the scene was not reached through a button.
        Harness.Open("SpaceMap");
        Harness.Do("call ChooseMap.ChooseMapButton 0", "call Map.LevelClick 2");
        // The lock marker on Level_2 is visible, and clicking it opens the full-version panel
        // instead of the package panel.
        Assert.True(GameObject.Find("Level_2").transform.Find("LockNew").gameObject.activeSelf);
        Assert.True(Harness.Active("FullVersionPanel"));
        Assert.False(Harness.Active("LevelsPanel"));

        // The start's commands reach only the buttons shown: no PanelStart, no arrow that isn't
        // interactable, no scene by name.
        Assert.Contains("ERROR: call Levels.PanelStart 2: this screen shows no button", Harness.Do("call Levels.PanelStart 2"));
        // With test at 10 on packages 0 and 1, clicking Level_1 opens its panel. Its next button
        // is not interactable, so the call errors and numPackage stays at 1.
        SaveLoad.savedUser.worlds[0].packages[0].test = 10;
        SaveLoad.savedUser.worlds[0].packages[1].test = 10;
        Assert.Contains("no button wired to Levels.PanelNextButton", Harness.Do("call Map.CloseFullVersionPanel", "call Map.LevelClick 1", "call Levels.PanelNextButton"));
        Assert.Equal(1, Levels.numPackage);
        // Scenes can't be loaded by name from the start's commands; the map stays open.
        Assert.Contains("ERROR: scene Game", Harness.Do("scene Game"));
        Assert.Equal("Map1", Harness.Scene);

        // The debug start opens a paid package only for a profile that was bought.
        User user = new User("Anna");
        // A debug start into world 2, package 2 on a profile that was not bought prints a refusal.
        // After the wait it ends on Login.
        Scenes.debugSave = Path.GetTempFileName();
        File.WriteAllText(Scenes.debugSave, Harness.StoreProfile("anna", user));
        Scenes.debugWorld = 2;
        Scenes.debugPackage = 2;
        Scenes.debugLevel = 1;
        Assert.Contains("world 2, package 2 is not bought in that profile", Harness.Open("SplashScreen"));
        Harness.Do("wait 5");
        Assert.Equal("Login", Harness.Scene);
        // With fullVersionNew set, the same debug start opens Game on package index 1.
        user.fullVersionNew = true;
        File.WriteAllText(Scenes.debugSave, Harness.StoreProfile("anna", user));
        Harness.Open("SplashScreen");
        Assert.Equal("Game", Harness.Scene);
        Assert.Equal(1, Game.numLevelPackage);
    }
}
