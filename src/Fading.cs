using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;      // need to  work with levels

public class Fading : MonoBehaviour {

	public Texture2D fadeOutTexture;        // assign a black image
	public float fadeSpeed = 0.8f;          // sets size of fade
	
	private int drawDepth = -1000;          // texture draw order
	private float alpha = 1.0f;             // alpha blending
	private int fadeDir = -1;               // 1 = fade in, -1 = fade out

	void OnGUI(){

        // Alpha moves by fadeSpeed per second, so at 0.8 a full sweep between 0 and 1 takes 1.25
        // s. fadeDir -1 lowers alpha and clears the texture; 1 raises it to cover the screen.
        alpha += fadeDir * fadeSpeed * Time.deltaTime;		// fade from 1 to 0, alpha resembles transparency, 0-1
		
		alpha = Mathf.Clamp01(alpha);                       // keeps value between 0 and 1

		GUI.color = new Color (255,255,255, alpha);         // set our alpha value
		GUI.depth = drawDepth;                              // make black texture render on top (drawn last)
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeOutTexture);     // draw texture on the screen

    }
	
	/// <summary>
	/// Returns fadeSpeed, which callers wait on as a number of seconds.
	/// </summary>
	public float StartFade(){
        fadeDir = -1;
        return fadeSpeed;
	}

    public float EndFade()
    {
        fadeDir = 1;
        return fadeSpeed;

	}
	
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode){
		StartFade();
	}
}
