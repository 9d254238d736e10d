/*
 * Holds the per-platform purchase panels, the loader object and the error text; Awake does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BuyFullVersion : MonoBehaviour {

	public GameObject androidPanel;
	public GameObject iosPanel;
	public GameObject webglPanel;
	public GameObject proLoader;
	public Text errorText;


	public void Awake(){
	}

}
