/*
 * Runs the main menu: it keeps itself in a static instance, shows the current user's name,
 * switches worlds and plays a click before each button action. SignOut is static so other screens
 * can call it; it clears the stored user id and, for saml sessions, also opens the logout page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour
{
    public static MenuScript instance;
    public GameObject currentUserButtonText;
    public Sprite[] pieces;
    public GameObject manageAccountButton;
    public GameObject manageSubscriptionButton;
    public GameObject grownUpsPanel;

    private void Awake()
    {
        instance = this;

        // The user named Free Version gets no account button.
        if (SaveLoad.savedUser.name == "Free Version")
        {
            manageAccountButton.SetActive(false);
        }
        else
        {
            manageAccountButton.SetActive(true);
        }
    }

    void Start()
    {
        LoadCurrentUserButtonText();
        Globals.LoadAllText();
    }

    private void Update()
    {
    }

    public void LoadCurrentUserButtonText()
    {
        string userName = SaveLoad.savedUser.GetName();
		Text textText = currentUserButtonText.GetComponent<Text>();
		// Right-to-left names use Fonts.fonts[0]; any other name uses Fonts.fonts[1].
		if (User.IsAnyCharacterRightToLeft(userName))
		{
			textText.font = Fonts.fonts[0];
		}
		else
		{
			textText.font = Fonts.fonts[1];
		}
		textText.text = userName;
    }

    public void PlayButton()
    {
        Sounds.UIClick();
        SceneManager.LoadScene("SpaceMap");
    }

    public void FacebookButton()
    {
        Sounds.UIClick();
        Application.OpenURL("https://www.facebook.com/SampleGameApp");
    }

    public static void SignOut()
    {
        SaveLoad.ClearUserId();

        // Only saml sessions need the logout page. On WebGL the page opens by URL and no scene is
        // loaded here; on phones the in-app browser opens and the Login scene loads straight away.
        if (SplashScreen.loginType == "saml")
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                Application.OpenURL(SplashScreen._samlLogoutURL);
            }
            else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                InAppBrowser.DisplayOptions options = new InAppBrowser.DisplayOptions();
                options.pageTitle = "Logging Out";

                InAppBrowser.OpenURL(SplashScreen._samlLogoutURL, options);
                SceneManager.LoadScene("Login");
            }
            else
            {
                SceneManager.LoadScene("Login");
            }
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }

    public void SignOutButton()
    {
        Sounds.UIClick();
        SignOut();
    }

    public void ManageAccountButton()
    {
        Sounds.UIClick();
        // On iPhone the grown-ups panel is shown instead of opening the account page.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            grownUpsPanel.SetActive(true);
        } else
        {
            Application.OpenURL(Globals.serverURL);
        }
    }

    public void ManageSubscriptionButton()
    {
        Sounds.UIClick();
        Application.OpenURL("https://play.google.com/store/account/subscriptions");
    }

    public void ChangeWorld(int num)
    {
        Sounds.UIClick();
        // The world number is stored globally and the text reloaded so that labels match the new
        // world.
        Globals.numWorld = num;
        Globals.LoadAllText();
    }
}
