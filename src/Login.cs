/*
 * Drives the login screen. Typed credentials are posted to the server and the reply is parsed into
 * LoginResponseClass, while the education login opens a browser whose JS callback returns a user
 * id. Each successful path ends in SaveLoad.Load with a user id and a remember flag. The
 * PlayerPrefs key userID2 decides whether the saved-user panel or the empty form is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class LoginResponseClass
{
    public bool success;
    public string userId;
    public string error;

    /// <summary>
    /// JsonUtility fills the public fields by matching JSON keys to field names; keys missing from
    /// the reply leave the defaults, false and null.
    /// </summary>
    public static LoginResponseClass CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<LoginResponseClass>(jsonString);
    }
}

public class Login : MonoBehaviour
{
    public InputField usernameField;
    public InputField passwordField;
    public Text errorText;
    /// <summary>
    /// Static so that the POST callback in LoginResponse can read the request that
    /// LoginButtonClicked started.
    /// </summary>
    public static WWW response;
    public GameObject loadingPanel;
    public GameObject proLoader;
    public Toggle rememberMeToggle;
    public Button loginButton;
    public GameObject panelNoSavedUser;
    public GameObject panelWithSavedUser;
    public Text loginAsText;

    // Use this for initialization
    void Start()
    {
        UpdatePanels();
        SplashScreen.loginType = "login";

        InAppBrowserBridge bridge = FindObjectOfType<InAppBrowserBridge>();
        // LoginEducationFinish receives each message the in-app browser page sends back, either a
        // user id or the word logout.
        bridge.onJSCallback.AddListener(LoginEducationFinish);
    }

    void Update()
    {
        if (usernameField.isFocused && Input.GetKey(KeyCode.Tab))
        {
            passwordField.Select();
            passwordField.ActivateInputField();
        }

        if (passwordField.text != string.Empty && usernameField.text != string.Empty)
            if (Input.GetKeyDown(KeyCode.Return))
            {
                LoginButtonClicked();
            }
    }

    public void UpdatePanels()
    {
        // A stored userID2 means a remembered user exists, so the panel offering login under that
        // saved name replaces the empty form.
        if (PlayerPrefs.HasKey("userID2"))
        {
            loginAsText.text = "Login as\n" + PlayerPrefs.GetString("userID2name");
            panelNoSavedUser.SetActive(false);
            panelWithSavedUser.SetActive(true);
        }
        else
        {
            panelNoSavedUser.SetActive(true);
            panelWithSavedUser.SetActive(false);
        }
    }

    public void LoginAsButton()
    {
        var savedUserID = PlayerPrefs.GetString("userID2");
        // Copies the remembered id into the active userID key, then loads with remember set to
        // false.
        PlayerPrefs.SetString("userID", savedUserID);

        SaveLoad.Load(savedUserID, false);
    }

    public void ForgetUserButton()
    {
        SaveLoad.ClearUserId2();
        UpdatePanels();
    }

    public void LoginButtonClicked()
    {
        bl_Loading.Loading = true;
        proLoader.GetComponent<bl_Loading>().color.a = 1;
        string username = usernameField.text;
        string password = passwordField.text;
        RestServer server = RestServer.instance;

        try
        {
            Dictionary<string, string> loginBody = new Dictionary<string, string>();
            loginBody["username"] = username;
            loginBody["password"] = password;
            loginBody["space"] = "true";

            response = server.POST(Globals.serverURL + "student/api/v3/login", loginBody, () =>
            {
                LoginResponse();
            });
        }
        catch (System.Exception e)
        {
            Debug.Log("METEOR SERVER " + e.Message);
        }
    }

    public void LoginEducationButtonClicked()
    {
		
        // Web and Windows builds open the login page by URL; phones use the in-app browser so its
        // callback reaches LoginEducationFinish. Other platforms do nothing.
        if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            Application.OpenURL(SplashScreen._samlLoginURL);
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            InAppBrowser.DisplayOptions options = new InAppBrowser.DisplayOptions();
            options.pageTitle = "Login";

            InAppBrowser.OpenURL(SplashScreen._samlLoginURL, options);
        }
    }

    public void LoginEducationFinish(string userId) {
        InAppBrowser.CloseBrowser();
        // The literal logout is a sign-out notice, not an id, so it is only logged.
        if (userId == "logout")
        {
            Debug.Log("SIGNOUT GOT MESSAGE: " + userId);
        }
        else
        {
            Debug.Log("LOGIN GOT MESSAGE: " + userId);
            // Marks the session as saml so that MenuScript.SignOut later opens the matching logout
            // page; this path loads with remember set to true.
            SplashScreen.loginType = "saml";
            SaveLoad.Load(userId, true);
        }
    }

    public void TryNowFreeButtonClicked()
    {
        SaveLoad.LoadDemoVersion();
    }

    public void RememberMeToggleChanged()
    {
        UnityEngine.EventSystems.EventSystem.current.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(null);
    }

    public void LoginResponse()
    {
        bl_Loading.Loading = false;
        // Any transport error, whatever its text, is shown as a connection problem; only an empty
        // error goes on to parse the body.
        if (response.error == null || response.error == string.Empty)
        {
            if (response.isDone)
            {
                LoginResponseClass loginResponse = LoginResponseClass.CreateFromJSON(response.text);
                // A success of false shows the server's own error text; a success of true clears
                // it and loads the returned userId, remembering it only if the toggle is on.
                if (!loginResponse.success)
                {
                    errorText.text = loginResponse.error;
                }
                else
                {
                    errorText.text = string.Empty;
                    SaveLoad.Load(loginResponse.userId, rememberMeToggle.isOn);

                }

            }
        }
        else
        {
            errorText.text = "No internet connection";
        }
    }

    public void ForgotPasswordButton()
    {
        Application.OpenURL(Globals.serverURL);
    }

}
