/*
 * Runs the countdown before a timed round. GetReadyStart freezes play, shows the holder and has
 * the instance registered in Awake call GetReadySecond every second. Each tick sets the label and
 * plays a sound. After "Go!" the next tick calls GetReadyFinish, which stops the repeating call,
 * hides the countdown, reactivates play and asks the current mode for its first problem.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetReady : MonoBehaviour {

    public static GetReady instance;
    public GameObject countdown;
    public GameObject countdownHolder;

    /// <summary>
    /// GetReadySecond reads the count before decrementing it, so ticks see 3, 2, 1, 0 and then -1,
    /// which finishes the countdown.
    /// </summary>
    public static int count;

    void Awake() {
        instance = this;
        countdownHolder.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Advances the countdown by one step; GetReadyStart invokes it once a second. With count 3
    /// it shows "3", then "2", "1", "Go!", and on the fifth call (count -1) it finishes.
    /// </summary>
    public void GetReadySecond()
    {
        switch (count)
        {
            case 3:
                countdown.GetComponent<Text>().text = "3";
                Sounds.instance.Play(Sounds.instance.sound3);
                break;
            case 2:
                countdown.GetComponent<Text>().text = "2";
                Sounds.instance.Play(Sounds.instance.sound2);
                break;
            case 1:
                countdown.GetComponent<Text>().text = "1";
                Sounds.instance.Play(Sounds.instance.sound1);
                break;
            case 0:
                countdown.GetComponent<Text>().text = "Go!";
                Sounds.instance.Play(Sounds.instance.soundGo);
                break;
            case -1:
                GetReadyFinish();
                break;
        }
        count--;
    }

    public static void GetReadyStart()
    {
        Game.piecesActive = false;
        Game.paused = true;
        instance.countdownHolder.SetActive(true);
        count = 3;
        // Cancelling first keeps a countdown that is already running on this instance from ticking
        // alongside the new one.
        instance.CancelInvoke();
        // The zero delay makes the first tick, showing "3", happen at once.
        instance.InvokeRepeating("GetReadySecond", 0f, 1f);
    }

    public static void GetReadyFinish()
    {
        instance.CancelInvoke();
        instance.countdown.GetComponent<Text>().text = string.Empty;
        instance.countdownHolder.SetActive(false);
        Game.paused = false;
        Game.piecesActive = true;
        // A mode name that matches no case starts no problem; EatAll2 uses the EatAll generator.
        switch (Game.mode)
        {
            case "TimeTrial":
                TimeTrial.CreateRandomProblem();
                break;
            case "DarkMaze":
                DarkMaze.CreateRandomProblem();
                break;
            case "ArrangePieces":
                ArrangePieces.CreateRandomProblem();
                break;
            case "Coordinates":
                Coordinates.CreateRandomProblem();
                break;
            case "EatAll":
                EatAll.CreateRandomProblem();
                break;
            case "EatAll2":
                EatAll.CreateRandomProblem();
                break;
            case "SpecialAgent":
                SpecialAgent.CreateRandomProblem();
                break;
        }
    }
}
