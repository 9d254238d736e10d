/*
 * Shows three puzzle stars: Reset lights all and sets numStars to 3, and each RemoveStar dims the
 * highest lit one. Both static methods use the instance stored in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzlesStars : MonoBehaviour {

    public static PuzzlesStars puzzlesStars;

    public GameObject[] stars;
    public Sprite activeStar;
    public Sprite inActiveStar;

    public static int numStars = 3;

    private void Awake() {
        puzzlesStars = this;
    }

    /// <summary>
    /// From 3, successive calls dim stars 2, 1 and 0.
    /// </summary>
    public static void RemoveStar () {       
        numStars--;
        puzzlesStars.stars [numStars].GetComponent<Image> ().sprite = puzzlesStars.inActiveStar;
    }

    public static void Reset () {
        for (int i = 0; i < puzzlesStars.stars.Length; i++) {
            puzzlesStars.stars [i].GetComponent<Image> ().sprite = puzzlesStars.activeStar;
        }

        numStars = 3;
    }
}
