/*
 * Runs the package panel on a map scene. It lists the package's levels and shows its image,
 * time-trial stars and play-chess bonus, then launches the Game scene in the mode that the clicked
 * button picks. State passes through statics: numWorld and numPackage select the package, and the
 * click handlers fill Game.numLevel, Game.numLevelPackage and Game.mode before loading. PanelInit
 * must run before PanelLoad so that panelLevels is filled.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class Levels : MonoBehaviour {

	public static Levels instance;
	/// <summary>
	/// This is -1 while no panel is open, and PanelExit restores it.
	/// </summary>
	public static int numPackage = -1;
	public GameObject Panel;
	public static List<GameObject> panelLevels;
	public GameObject timeTrialButton;
	public GameObject playChessButton;
	public Button panelNextButton;
	public Button panelPrevButton;

	public GameObject levelNameObject;
	public static int numWorld;
	public Sprite spriteStarActive;
	public Sprite spriteStarInActive;
	public Sprite spriteLargeStarActive;
	public Sprite spriteLargeStarInActive;
	public GameObject placeImage;

	public GameObject bonusPanel;
	public Text bonusText;

	void Awake(){
		instance = this;
	}

	void Start () {
		PanelInit ();
	}

	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			PanelExit ();
		}
	}

	/// <summary>
	/// Activating the panel once runs Awake on its components before it is hidden, so they are
	/// ready when PanelStart first shows it. While it is active, its level buttons are found by name.
	/// </summary>
	public void PanelInit(){
		Panel.SetActive (true);
		panelLevels = new List<GameObject> ();
		// The loop stops at the first missing index, so the PanelLevel_ names must run 0, 1, 2 and
		// on without gaps.
		for (int i = 0; GameObject.Find ("PanelLevel_" + i) != null; i++) {
			panelLevels.Add (GameObject.Find ("PanelLevel_" + i));
		}
		Panel.SetActive (false);
	}

	public void PanelStart (int num) {
		numPackage = num;
		Panel.SetActive (true);
		PanelLoad ();
	}

	public void PanelLoad(){
		// For example, world 1 and package 3 give the name Text_level1-3, and LoadAllText runs
		// after this rename.
		levelNameObject.name = "Text_level"+numWorld+"-"+numPackage;
		placeImage.GetComponent<Image> ().sprite = Map.backgroundLevels [numPackage].GetComponent<Image> ().sprite;

		int playChess = SaveLoad.savedUser.worlds [numWorld].packages [numPackage].playChess;
		// The bonus badge shows the saved play-chess count only when it is above zero.
		if (playChess > 0) {
			bonusText.text = playChess.ToString();
			bonusPanel.SetActive (true);
		} else {
			bonusPanel.SetActive (false);
		}

		Globals.LoadAllText ();

		Files.ReadFile (Files.files [numWorld] [numPackage]);

		// Next is enabled only if another package exists, that package is unlocked through the
		// full version or as a free package, and this package's test value is 10. With 5 packages,
		// numPackage 4 fails the first check because 5 > 5 is false.
		panelNextButton.interactable = Files.GetNumPackagesInMap (numWorld) > (numPackage+1) &&
			(SaveLoad.savedUser.isFullVersion (numWorld) || Globals.IsPackageFree (numWorld, numPackage+1)) &&
			(SaveLoad.savedUser.worlds [numWorld].packages [numPackage].test == 10);
		// Turning off the Image hides a disabled arrow instead of just greying it out.
		panelNextButton.gameObject.GetComponent<Image> ().enabled = panelNextButton.interactable;
		panelPrevButton.interactable = (numPackage>0);
		panelPrevButton.gameObject.GetComponent<Image> ().enabled = panelPrevButton.interactable;

		int numLevels = Files.GetNumProblems ();
		for (int i = 0; i < panelLevels.Count; i++) {
			// Level buttons beyond the package's problem count are hidden.
			panelLevels [i].SetActive (i < numLevels);
		}
		Dictionary<string, Color> colorPuzzle = new Dictionary<string, Color> ();
		colorPuzzle ["Puzzles"] = new Color (1f, 1f, 1f, 1f);
		colorPuzzle ["EatAll"] = new Color (1f, 0.2f, 0f, 1f);
		colorPuzzle ["CollectPoints"] = new Color (1f, 0.2f, 0f, 1f);
		colorPuzzle ["HitAllTargets"] = new Color (1f, 0.2f, 0f, 1f);
		colorPuzzle ["PlayChess"] = new Color (1f, 0.2f, 0f, 1f);
		colorPuzzle ["Maze"] = new Color (1f, 0.2f, 0f, 1f);

		timeTrialButton.SetActive (true);

		int test = SaveLoad.savedUser.worlds [numWorld].packages [numPackage].test;

		for (int i = 0; i < Globals.TimeTrialNumProblems; i++) {
			// Large star i is lit when test > i, so a test value of 3 lights stars 0 to 2.
			if (test > i) {
				timeTrialButton.transform.Find ("star" + i).gameObject.GetComponent<Image> ().sprite = spriteLargeStarActive;
			} else {
				timeTrialButton.transform.Find ("star" + i).gameObject.GetComponent<Image> ().sprite = spriteLargeStarInActive;
			}
		}
	}

	public void PanelLevelClick(int num) {
		Sounds.UIClick ();
		Game.numLevel = num;
		Game.numLevelPackage = numPackage;
		Game.mode = "Puzzles";
		SceneManager.LoadScene ("Game");
	}

	public void PanelTimeTrialClick() {
		Sounds.UIClick ();
		Game.numLevelPackage = numPackage;
		Game.numLevel = 0;
		// The time-trial button starts a different mode for packages 0, 1, 5, 8 and 9; every other
		// package runs TimeTrial.
		if (numPackage == 0) {
			Game.mode = "EatAll";
		} else if (numPackage == 1) {
			Game.mode = "ArrangePieces";
		} else if (numPackage == 5) {
			Game.mode = "SpecialAgent";
		} else if (numPackage == 8) {
			Game.mode = "Coordinates";
		} else if (numPackage == 9) {
			Game.mode = "DarkMaze";
		} else {
			Game.mode = "TimeTrial";
		}
		SceneManager.LoadScene ("Game");
	}
	public void PanelPlayChessClick() {
		Sounds.UIClick ();
		Game.numLevelPackage = numPackage;
		// PlayChess uses -1 as the level index.
		Game.numLevel = -1;
		Game.mode = "PlayChess";
		SceneManager.LoadScene ("Game");
	}

	public void PanelNextButton() {
		Sounds.UIClick ();
		// Next and Prev rely on the buttons' interactable state to keep numPackage in range.
		numPackage++;
		PanelLoad ();
	}

	public void PanelPrevButton() {
		Sounds.UIClick ();
		numPackage--;
		PanelLoad ();
	}

	public void PanelExit() {
		Sounds.UIClick ();
		Panel.SetActive (false);
		numPackage = -1;
	}

}
