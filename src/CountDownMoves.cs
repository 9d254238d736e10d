/*
 * Counts down a move budget in a text label: Reset sets it, and each Moved call lowers it and
 * calls Game.instance.Lose at zero. Reset uses the countDown set in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownMoves : MonoBehaviour {

    public static CountDownMoves countDown;

    public static int numMoves;

    public AudioClip soundTick;

    public static int ticked;

    public GameObject text;

    private void Start() {

        countDown = this;

        Reset ();
    }

    public static void Reset (int num = 10) {

        numMoves = num;
        ticked = 3;

        countDown.text.GetComponent<Text>().text = numMoves.ToString ();
    }

    public void Moved () {

        numMoves--;
        text.GetComponent<Text> ().text = numMoves.ToString ();

        // From ticked 3, a tick sounds at 3, 2, 1 and 0 moves left.
        if (numMoves <= ticked) {

            ticked--;
            Game.instance.GetComponent<AudioSource> ().PlayOneShot (soundTick);
        }

        if (numMoves <= 0) {
            Game.instance.Lose ();
        }
    }
}
