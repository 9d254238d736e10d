/*
 * Shows progress toward the next piece as a slider, with the current piece's sprite on the handle
 * and the next one on a target image. UpdateSlider reads the saved percentage, swaps sprites when
 * the saved piece number has changed, and animates the slider toward the new value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PieceSlider : MonoBehaviour
{

    public GameObject sliderObject;
    public GameObject handle;
    public GameObject target;

    public Sprite[] pieces;

    public static PieceSlider slider;
    private float animValue;

    private int numPiece;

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

    public void UpdateSlider()
    {
        animValue = SaveLoad.savedUser.GetPercentToNextPiece();
        UpdateSprites();
        StartCoroutine(SliderAnimation());
    }

    public void UpdateSprites()
    {
        // numPiece starts at 0, so if the saved piece is 0 the sprites are not set here.
        if (numPiece != SaveLoad.savedUser.GetNumPiece())
        {
            sliderObject.GetComponent<Slider>().value = 0;
            numPiece = SaveLoad.savedUser.GetNumPiece();
            handle.GetComponent<Image>().sprite = pieces[numPiece];

            // Piece 5 has no next sprite, so the target is hidden.
            if (numPiece != 5)
            {
                target.SetActive(true);
                target.GetComponent<Image>().sprite = pieces[numPiece + 1];
            }
            else
            {
                target.SetActive(false);
            }
        }
    }

    IEnumerator SliderAnimation()
    {
        // MoveTowards lands exactly on animValue, so the exact comparison ends the loop.
        while (sliderObject.GetComponent<Slider>().value != animValue)
        {
            // At 0.1 per second, a change of 0.5 takes 5 seconds.
            float speed = 0.1f;

            float step = speed * Time.deltaTime;
            sliderObject.GetComponent<Slider>().value = Mathf.MoveTowards(sliderObject.GetComponent<Slider>().value, animValue, step);

            yield return null;
        }
    }

}
