/*
 * Sets up a world map scene and moves between maps. Awake fills the static backgroundLevels list
 * with the Level_ objects, marks locks, stars and cups from the saved user, and refreshes the star
 * counter. Clicking an open package opens the Levels panel; a locked package opens the
 * full-version panel and stores the scene name for the sign-up back button.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class Map : MonoBehaviour {

	/// <summary>
	/// The list is indexed by package, and Levels.PanelLoad reads its images.
	/// </summary>
	public static List<GameObject> backgroundLevels;

	public GameObject fullVersionPanel;

	public GameObject parentalGatePanel;


	void Awake () {

		LevelsInit ();
		StarsCounter.counter.UpdateCounter ();
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape is left to the levels panel or settings panel while either is open.
			if (Levels.instance.Panel.activeSelf || SettingsPanel.isActive) {
				return;
			}
			ExitButton ();
		}
	}

	public void ExitButton() {
		Sounds.UIClick ();
		SceneManager.LoadScene ("Menu");
	}

	public void NextButton() {
		Sounds.UIClick ();
		Levels.numWorld++;
		// Globals.numWorld changes once every four maps: going from numWorld 3 to 4 sets it to 2
		// and loads Map5.
		if (Levels.numWorld % 4 == 0) {
			Globals.numWorld = Levels.numWorld/4 + 1;
		}
		SceneManager.LoadScene ("Map" + (1+Levels.numWorld));
	}

	public void BackButton() {
		Sounds.UIClick ();
		// The check runs before the decrement, so numWorld 4 sets Globals.numWorld to 1 and then
		// loads Map4 for world 3.
		if (Levels.numWorld % 4 == 0) {
			Globals.numWorld = Levels.numWorld/4;
		}
		Levels.numWorld--;
		SceneManager.LoadScene ("Map" + (1+Levels.numWorld));
	}

	public void LevelsInit() {

		int numLevels = Files.files [Levels.numWorld].Length;
		backgroundLevels = new List<GameObject> ();
		for (int i = 0; i < numLevels; i++) {
			backgroundLevels.Add(GameObject.Find ("Level_"+i));
		}

		for (int i = 0; i < numLevels; i++) {
				// A lock is shown if the package is neither bought nor free, or if the previous
				// package's test value is not 10; this loop only turns locks on.
				if (!SaveLoad.savedUser.isFullVersion(Levels.numWorld) && !Globals.IsPackageFree(Levels.numWorld, i)) {
					backgroundLevels [i].transform.Find ("LockNew").gameObject.SetActive (true);
				}
				if (i > 0 && (SaveLoad.savedUser.worlds [Levels.numWorld].packages [i - 1].test != 10)) {
					backgroundLevels [i].transform.Find ("LockNew").gameObject.SetActive (true);
				}
				GameObject packageButton = backgroundLevels [i];
				User user = SaveLoad.savedUser;
				// This is an integer average per problem: 25 stars over 10 problems gives 2, which
				// lights Star1 and Star2.
				int numStars = user.GetNumStarsInPackage (Levels.numWorld, i)/Files.GetNumProblemsInPackage(Levels.numWorld,i);
				for (int j = 0; j < 3; j++) {
					packageButton.transform.Find ("Star" + (j + 1)).gameObject.SetActive (numStars >= (j + 1));
				}
				// The cups need a play-chess value of 3 and a test value of 10.
				bool hasPlayChessCup = user.worlds[Levels.numWorld].packages[i].playChess == 3;
				packageButton.transform.Find ("CupPlayChess").gameObject.SetActive (hasPlayChessCup);
				bool hasTimeTrialCup = user.worlds[Levels.numWorld].packages[i].test == 10;
				packageButton.transform.Find ("CupTimeTrial").gameObject.SetActive (hasTimeTrialCup);

				Globals.LoadAllText ();
		}
		if (SaveLoad.savedUser.firstTime) {
			SaveLoad.savedUser.firstTime = false;
		}
	}

	public void LevelClick(int num) {
		Sounds.UIClick ();
		if (SaveLoad.savedUser.isFullVersion(Levels.numWorld) || Globals.IsPackageFree(Levels.numWorld,num)) {
			// An open package still stays closed until the previous package reaches a test value
			// of 10.
			if (num > 0 && SaveLoad.savedUser.worlds [Levels.numWorld].packages [num - 1].test != 10) {
				return;
			}
			Levels.instance.PanelStart (num);
		} else {
			if (SaveLoad._userId == "demo") {
				// The SignUp scene's back button reloads the scene stored under this key.
				PlayerPrefs.SetString ("lastLoadedScene", SceneManager.GetActiveScene ().name);
				OpenFullVersionPanel ();
			} else {
				PlayerPrefs.SetString ("lastLoadedScene", SceneManager.GetActiveScene ().name);
				OpenFullVersionPanel ();
			}
		}
	}

	public void BelteVikApp() {
		// On iPhone a parental gate panel is shown instead of opening a link.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			parentalGatePanel.SetActive (true);
		} else if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.chessedu");
		} else {
			Application.OpenURL ("https://www.chess-app.example/");
		}
	}

	public static void BelteVikAppIphone() {
		Application.OpenURL ("https://itunes.apple.com/us/app/chess-educational/idAPP_STORE_ID?mt=8");

  }
	

	public void OpenFullVersionPanel(){
		fullVersionPanel.SetActive (true);
		} 

	public void SignUpButton(){
		Sounds.UIClick ();
		SceneManager.LoadScene ("SignUp");
	}

	public void CloseFullVersionPanel(){
		fullVersionPanel.SetActive (false);
		parentalGatePanel.SetActive (false);
	}


}
