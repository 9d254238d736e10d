/*
 * Startup scene logic: it picks the server address, loads translations, builds the saml login and
 * logout URLs for the platform, then chooses the next scene. With isDebug set it builds a user
 * from a base64 XML save given in the inspector and can jump straight into a chosen level.
 * Otherwise it waits, fades, and loads the saved or saml user, or the login scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Xml.Serialization;

public class SplashScreen : MonoBehaviour
{
    public static bool _isDebug = false;
    public bool isDebug;
    public int numWorld;
    public int numPackage;
    public int numLevel;
    public TextAsset userSave;
    public bool fullversiontest;
    public static bool _fullversiontest;
    public static bool _hideTutorial;
    public bool hideTutorial = true;
    public TextAsset translationsFile;
    public bool isBelroNia;
    public string samlLoginURL = "samlLogin";
    public string samlLogoutURL = "samlLogout";
    public static string _samlLoginURL;
    public static string _samlLogoutURL;
    public GameObject fade;
    public static string loginType;

    IEnumerator Start()
    {
        // The URLs built below start from Globals.serverURL, so it is set first.
        Globals.serverURL = isBelroNia ? "https://www.server.example/" : "http://localhost:3000/";
        _fullversiontest = fullversiontest;
        Globals.translationsFile = translationsFile;
        Globals.dic = Globals.CreateDictionary();

        //Samlogin
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // WebGL redirects back to its own page URL after login, phones pass the word mobile,
            // and Windows sets only a login URL that redirects to the server itself.
            _samlLoginURL = Globals.serverURL + samlLoginURL + "?redirect_uri=" + Application.absoluteURL;
            _samlLogoutURL = Globals.serverURL + samlLogoutURL + "?redirect_uri=http://www.school.example";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer) {
            _samlLoginURL = Globals.serverURL + samlLoginURL + "?redirect_uri=" + Globals.serverURL;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _samlLoginURL = Globals.serverURL + samlLoginURL + "?redirect_uri=mobile";
            _samlLogoutURL = Globals.serverURL + samlLogoutURL + "?redirect_uri=mobile";
        }

        if (isDebug)
        {
            _isDebug = isDebug;
            _hideTutorial = hideTutorial;
            if (userSave != null)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(User));


                //Convert the text of the file to bytes
                MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(userSave.text));
                User user = (User)serializer.Deserialize(stream);

                Users users = new Users(true);
                users.isNew = false;

                // reset worlds
                System.Array.Resize<WorldSave>(ref user.worlds, 0);

                if (isDebug)
                {
                    Globals.timeDelayAfterPosition = 0f;
                    Globals.computerPieceAnimationSpeed = 5;
                }

                if (user.worlds.Length < Globals.numWorlds)
                {
                    int worldLength = user.worlds.Length;
                    System.Array.Resize<WorldSave>(ref user.worlds, Globals.numWorlds);

                    for (int j = worldLength; j < Globals.numWorlds; j++)
                    {
                        user.worlds[j] = new WorldSave();
                        WorldSave worldSave = user.worlds[j];
                        for (int i = 0; i < Globals.numPackagesInWorld; i++)
                        {
                            worldSave.packages[i] = new PackageSave();
                            PackageSave packageSave = worldSave.packages[i];
                            int[] levels = packageSave.levels;
                            for (int k = 0; k < levels.Length; k++)
                            {
                                levels[k] = 0;
                            }
                        }
                    }
                }


                // The debug user replaces the current slot of a fresh Users list, which then
                // becomes SaveLoad.savedUsers.
                users.users[users.currentUser] = user;
                users.ChangeCurrentUser(0);

                SaveLoad.savedUsers = users;

                if (isDebug)
                {
                    // Inspector values are 1-based: numWorld 2, numPackage 3 and numLevel 5 read
                    // Files.files[1][2] and start level index 4. Worlds 1 to 4 map to
                    // Globals.numWorld 1, higher ones to 2.
                    Levels.numWorld = numWorld - 1;
                    Game.numLevelPackage = numPackage - 1;
                    Game.numLevel = numLevel - 1;
                    Files.ReadFile(Files.files[numWorld - 1][numPackage - 1]);
                    Game.mode = Files.GetMode(Game.numLevel);
                    Globals.numWorld = numWorld <= 4 ? 1 : 2;

                    SceneManager.LoadScene("Game");
                }
                else
                {
                    SceneManager.LoadScene("Menu");
                }
            }
            else
            {
                // Without a save asset, debug goes straight to the scene at build index 1.
                SceneManager.LoadScene(1);
            }
        }
        else
        {
            yield return new WaitForSeconds(3);
            // After three seconds EndFade turns the fade toward opaque, and its return value is
            // waited out as seconds before the next scene is chosen.
            float fadeTime = fade.GetComponent<Fading>().EndFade();
            yield return new WaitForSeconds(fadeTime);

            var userId = SaveLoad.LoadUserId();

            string samlUserId = string.Empty;

            if (Application.platform == RuntimePlatform.WebGLPlayer && Application.absoluteURL.Contains("=")) {
                // The saml id is the text after the first '=' up to any next one, e.g.
                // page?user=abc gives abc.
                samlUserId = Application.absoluteURL.Split('=')[1];
            }

            // A stored user id wins over a saml id; with neither, build index 1 loads.
            if (userId!=string.Empty)
            {
                loginType = "saved";
                SaveLoad.Load(userId, false);
            }
            else if(samlUserId != string.Empty)
            {
                loginType = "saml";
                SaveLoad.Load(samlUserId, false);
            }
            else
            {
                SceneManager.LoadScene(1);
            }
        }
    }
}
