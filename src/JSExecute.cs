using UnityEngine;

/// <summary>
/// Simple script to demonstrate JS code execution
/// </summary>
public class JSExecute : MonoBehaviour
{
    public string javaScriptCode = "alert('pong!')";
    
    void Start () {
        // we add a listener to the InAppBrowserBridge to catch JS messages coming from our loaded page
        InAppBrowserBridge browserBridge = FindObjectOfType<InAppBrowserBridge>();
        // If no InAppBrowserBridge exists in the scene, FindObjectOfType returns null and this
        // line throws.
        browserBridge.onJSCallback.AddListener(OnMessageFromJS);
    }

    void OnMessageFromJS(string jsMessage)
    {
        // Only the exact message "ping" gets a reply. Any other message is ignored.
        if (jsMessage.Equals("ping"))
        {
            Debug.Log("Ping message received!");
            InAppBrowser.ExecuteJS(javaScriptCode);
        }
    }
}
