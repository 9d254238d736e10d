/*
 * Runs a countdown clock shown with two decimals, lowered by frame time only while Game.paused is
 * false, and calls Game.instance.Lose at zero. Reset sets the time and uses the countDown set in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownTime : MonoBehaviour
{
    public static CountDownTime countDown;

    public static float timer;

    public static int ticked;

    public GameObject text;

    private void Start()
    {
        countDown = this;

        Reset(60f);
    }

    private void Update()
    {
        if (!Game.paused)
        {
            timer -= Time.deltaTime;
            text.GetComponent<Text>().text = timer.ToString("0.00");

            // From ticked 10, the first frame at or under each whole second from 10 down ticks
            // once, and under 1 second a second sound joins it.
            if (timer <= ticked && timer >= 0) {
                
                ticked--;
                Sounds.instance.Play(Sounds.instance.soundTick);

                if (timer <= 1f) {
                    Sounds.instance.Play (Sounds.instance.soundLastSecond);
                }
            }

            if (timer <= 0)
            {
                text.GetComponent<Text>().text = "0.00";

                Game.instance.Lose();
            }
        }
    }

    public static void Reset(float time = 60f) {
        
        timer = time;

        ticked = 10;

        countDown.text.GetComponent<Text>().text = timer.ToString("0.00");
    }

}
