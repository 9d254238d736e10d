// Stand-in for the InAppBrowser plug-in (InAppBrowser and InAppBrowserBridge): no browser is shown;
// each call logs what it was asked, and a page's message reaches the game when the start invokes
// InAppBrowserBridge.onJSCallback.
using UnityEngine;
using UnityEngine.Events;

public static class InAppBrowser
{
    public class DisplayOptions
    {
        public string pageTitle;
        public bool displayURLAsPageTitle = true;
    }

    public static void OpenURL(string url)
    {
        OpenURL(url, new DisplayOptions());
    }

    /// <summary>Logs "InAppBrowser: open url (title)"; the title is pageTitle if set, else the URL when
    /// displayURLAsPageTitle.</summary>
    public static void OpenURL(string url, DisplayOptions displayOptions)
    {
        string title = !string.IsNullOrEmpty(displayOptions.pageTitle) ? displayOptions.pageTitle
            : displayOptions.displayURLAsPageTitle ? url : "";
        Debug.Log("InAppBrowser: open " + url + " (" + title + ")");
    }

    public static void CloseBrowser() { Debug.Log("InAppBrowser: close"); }

    public static void ClearCache() { Debug.Log("InAppBrowser: clear cache"); }

    public static void ExecuteJS(string JSCommand) { Debug.Log("InAppBrowser: run JS " + JSCommand); }
}

public class InAppBrowserBridge : MonoBehaviour
{
    [System.Serializable]
    public class BrowserJSCallback : UnityEvent<string> { }

    /// <summary>Messages that the page's JavaScript sends to the game.</summary>
    public BrowserJSCallback onJSCallback = new BrowserJSCallback();
}
