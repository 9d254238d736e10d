/*
 * A star row for time trials: the static numStars counts successes and picks the next star to
 * light, and Reset dims every star and restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeTrialStars : MonoBehaviour {

    public static TimeTrialStars timeTrialStars;
    public static int numStars;
    public GameObject[] stars;
    public Sprite activeStar;
    public Sprite inActiveStar;

    void Awake()
    {
        timeTrialStars = this;
        numStars = 0;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public static void AddStar()
    {
        // numStars must be below stars.Length; the star is lit before the increment, so the first
        // success lights stars[0].
        timeTrialStars.stars[numStars].GetComponent<Image>().sprite = timeTrialStars.activeStar;
        numStars++;
    }

    public static void Reset()
    {
        for (int i = 0; i < timeTrialStars.stars.Length; i++)
        {
            timeTrialStars.stars[i].GetComponent<Image>().sprite = timeTrialStars.inActiveStar;
        }
        numStars = 0;
    }
}
