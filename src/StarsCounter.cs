/*
 * Shows the saved user's star rating in each text object and, when UpdateCounter is called after
 * the rating changes, counts it up by one every 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarsCounter : MonoBehaviour
{
    public GameObject[] texts;
    public static StarsCounter counter;
    private float animValue;

    private int numStars;

    void Awake()
    {
        InitCounter();
    }

    public void InitCounter()
    {

        counter = this;
        numStars = SaveLoad.savedUser.GetRating();
        foreach (GameObject text in texts)
            text.GetComponent<Text>().text = numStars.ToString();
    }

    public void UpdateCounter()
    {
        // Does nothing until some StarsCounter has run InitCounter and set the static counter.
        if (!counter)
            return;
        animValue = SaveLoad.savedUser.GetRating();
        StartCoroutine(CounterAnimation());

    }

    IEnumerator CounterAnimation()
    {
        // Counts upward only, e.g. from 10 to 13 in three steps; text objects without a Text
        // component are skipped.
        while (numStars != animValue)
        {
            numStars++;
            foreach (GameObject text in texts)
            {
                Text textText = text.GetComponent<Text>();
                if (textText)
                    textText.text = numStars.ToString();
            }
            yield return new WaitForSeconds(0.1f);

        }
    }


}
