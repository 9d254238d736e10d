/*
 * Fades a board-covering sprite overlay in and out through its material's alpha, using a single
 * static instance set in Awake.
 */
using UnityEngine;
using System.Collections;

public class DarkBoard : MonoBehaviour
{
    static DarkBoard instance;
    void Awake()
    {
        instance = this;
        instance.GetComponent<SpriteRenderer>().enabled = true;
        // The sprite is kept enabled but transparent, so later fades only need to change alpha.
        instance.GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0);
    }
    public static void Show()
    {
        if (instance.GetComponent<SpriteRenderer>().material.color.a == 1) return;
        instance.StartCoroutine(instance.FadeTo(1, .3f));
    }
    public static void Hide()
    {
        if (instance.GetComponent<SpriteRenderer>().material.color.a == 0) return;
        instance.StartCoroutine(instance.FadeTo(0, 1f));
    }

    /// <summary>
    /// Lerps from the current alpha to aValue over about aTime seconds, one step per frame, then
    /// writes aValue exactly because the loop stops with t still below 1.
    /// </summary>
    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = transform.GetComponent<SpriteRenderer>().material.color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            transform.GetComponent<SpriteRenderer>().material.color = newColor;
            yield return null;
        }
        transform.GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, aValue);
    }
}
