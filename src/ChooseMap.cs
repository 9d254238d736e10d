/*
 * Shows the world chooser with star and cup totals for each world, and loads the chosen Map scene
 * after storing the world index in Levels.numWorld.
 */
using UnityEngine;using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChooseMap : MonoBehaviour {

	// Use this for initialization
	void Start () {
		LoadStats ();
		Globals.LoadAllText();
	}

	void LoadStats() {
		for (int i = 0; i < Globals.numWorlds; i++) {
			GameObject stats = GameObject.Find ("StatsMap"+i);
			GameObject numStarsText = stats.transform.Find ("numStars").gameObject;
			GameObject numCupsText = stats.transform.Find ("numCups").gameObject;
			User user = SaveLoad.savedUser;
			// Stars are shown out of three per problem, so a world with 40 problems shows a total
			// like 12/120.
			numStarsText.GetComponent<Text> ().text = user.GetNumStarsInMap (i) + "/" + Files.GetNumProblemsInMap(i)*3;
			numCupsText.GetComponent<Text> ().text = user.GetNumCupsInMap (i) + "/" + Files.GetNumCupsInMap(i);
		}
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape is left to the settings panel while it is open.
			if (SettingsPanel.isActive) {
				return;
			}
			BackButton ();
		}
	}

	public void ChooseMapButton(int num) {
		Levels.numWorld = num;
		// World 0 loads Map1.
		SceneManager.LoadScene ("Map" + (num + 1));
	}

	public void BackButton() {
		SceneManager.LoadScene ("Menu");
	}

	public void ChangeWorld(int num) {
		Globals.numWorld = num;
		Globals.LoadAllText ();
	}
	
}
