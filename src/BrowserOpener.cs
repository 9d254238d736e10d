/*
 * Opens the configured page in an in-app browser, showing a fixed title instead of the URL, and
 * clears that browser's cache from button handlers.
 */
using UnityEngine;

public class BrowserOpener : MonoBehaviour
{
    public string pageToOpen = "http://www.google.com";

    public void OnButtonClicked()
    {
        InAppBrowser.DisplayOptions displayOptions = new InAppBrowser.DisplayOptions();
        displayOptions.displayURLAsPageTitle = false;
        displayOptions.pageTitle = "InAppBrowser example";

        InAppBrowser.OpenURL(pageToOpen, displayOptions);
    }

    public void OnClearCacheClicked()
    {
        InAppBrowser.ClearCache();
    }
}
