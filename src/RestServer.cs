using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends form requests to the school's server. POST returns the request at once; the callback
/// runs in a later frame, when the request is done.
/// </summary>
public class RestServer : MonoBehaviour
{
    public static RestServer instance;

    void Awake()
    {
        instance = this;
    }

    public WWW POST(string url, Dictionary<string, string> fields, System.Action callback)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> field in fields)
        {
            form.AddField(field.Key, field.Value);
        }
        WWW www = new WWW(url, form);
        StartCoroutine(WaitForRequest(www, callback));
        return www;
    }

    IEnumerator WaitForRequest(WWW www, System.Action callback)
    {
        yield return www;
        callback();
    }
}
