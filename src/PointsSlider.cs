/*
 * Animates a points slider toward a target and lights star images as the filled share crosses the
 * thresholds of Globals.CalculateStars. Reset sets speed, maximum, value and stars at once with no
 * animation; UpdateSlider and UpdateMaxSlider change the target or the maximum and animate toward
 * the target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PointsSlider : MonoBehaviour
{

    public GameObject sliderObject;
    public GameObject handle;

    public static PointsSlider slider;
    /// <summary>
    /// Target the animation moves toward; Reset does not change it.
    /// </summary>
    private float value;
    public float maxValue;
    public GameObject[] stars;

    public Sprite activeStar;
    public Sprite inActiveStar;

    /// <summary>
    /// Slider units per second, set only by Reset.
    /// </summary>
    private float speed;

    private int numStars;

    private void Awake()
    {
        InitSlider();
    }

    private void InitSlider()
    {
        slider = this;
        UpdateSprites();
        sliderObject.GetComponent<Slider>().value = SaveLoad.savedUser.GetPercentToNextPiece();
    }

    public void UpdateSlider(int num)
    {
        value = num;
        UpdateSprites();
        StartCoroutine(SliderAnimation());
    }

    public void UpdateMaxSlider(int num)
    {
        maxValue = num;
        sliderObject.GetComponent<Slider>().maxValue = maxValue;

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].GetComponent<Image>().sprite = inActiveStar;
        }

        // Stars are lit at once for the target share, so the animation adds none beyond this
        // count.
        numStars = Globals.CalculateStars(value / maxValue);

        for (int i = 0; i < numStars; i++)
        {
            AddStar(i);
        }

        StartCoroutine(SliderAnimation());
    }

    public void AddStar(int numStar)
    {
        
        stars[numStar].GetComponent<Image>().sprite = activeStar;
    }

    public void UpdateSprites()
    {

    }

    IEnumerator SliderAnimation()
    {
        while (sliderObject.GetComponent<Slider>().value != value)
        {            
            // At the default speed 5, moving from 0 to 20 takes 4 seconds.
            float step = speed * Time.deltaTime;
            sliderObject.GetComponent<Slider>().value = Mathf.MoveTowards(sliderObject.GetComponent<Slider>().value, value, step);

            int newNumStars = Globals.CalculateStars(sliderObject.GetComponent<Slider>().value / maxValue);

            // Lights only the stars above the count already lit, once the current share passes
            // them.
            for (int i = numStars; i < newNumStars; i++)
            {
                AddStar(i);
                numStars = newNumStars;
            }

            yield return null;
        }
    }

    public void Reset(int value, int maxValue, float speed = 5f)
    {
        this.speed = speed;

        numStars = 0;

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].GetComponent<Image>().sprite = inActiveStar;
        }

        // The cast keeps the share fractional: 7 of 10 gives 0.7, where integer division would
        // give 0.
        int starsReached = Globals.CalculateStars((float)value / maxValue);

        for (int i = 0; i < starsReached; i++)
        {
            AddStar(i);
        }

        this.maxValue = maxValue;

        // The maximum goes first, or the slider clamps the value to the old one.
        sliderObject.GetComponent<Slider>().maxValue = maxValue;
        sliderObject.GetComponent<Slider>().value = value;
    }
}
