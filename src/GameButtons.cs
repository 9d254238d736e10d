/*
 * Drives the in-game overlay panels for a cleared level, a failed level, pause, time-trial results
 * and promotion, and routes their buttons into Game, PlayChess and scene loads. The static
 * instance is set in Start. Each panel that renames or shows a Text_ object calls
 * Globals.LoadAllText after doing so. The pause exits record the time trial through SaveLoad
 * before leaving, and ExitToMap stores the current package in Levels.numPackage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameButtons : MonoBehaviour {

	public static GameButtons instance;
	public GameObject levelCleared;
	public Text levelClearedText;
	public GameObject levelFailed;
	public GameObject levelPaused;
	public GameObject timeTrialFinished;
	public GameObject promotionPanel;
	public GameObject FailedMonster;

	public GameObject timeTrialFinishedText;
	public GameObject timeTrialFinishedReplayButton;

	void Start() {
		instance = this;
	}

	void Update() {
		// Escape toggles the pause panel, but does nothing while the settings panel is open.
		if (Input.GetKeyDown (KeyCode.Escape) && !SettingsPanel.isActive) {
			if (Game.paused) {
				PauseClose ();
			} else {
				PauseLoad ();
			}
		}
	}

	public void CompleteLoad() {
		int numStars = Game.numStars;
		// The cleared panel is shown unless auto-next is on, and PlayChess and TimeTrial always
		// show it; in other modes with auto-next on, the next level starts at once through
		// CompleteNextButton.
		if (!SaveLoad.savedUser.autoNextLevelOn || Game.mode == "PlayChess" || Game.mode == "TimeTrial") {
			levelCleared.SetActive (true);
			CompleteStars (numStars);
			PieceSlider.slider.UpdateSlider ();
			if (Game.mode == "PlayChess") {
				string[] results = new string[]{ "lose", "draw", "win" };
				// Game.numStars 1, 2 or 3 picks lose, draw or win, so 3 gives the name Text_win; a
				// value outside 1..3 throws on the array index.
				levelClearedText.name = "Text_" + results [numStars - 1];
			}
			Globals.LoadAllText ();
		} else {
			CompleteNextButton ();
		}
	}

	public void CompleteClose() {
		levelCleared.SetActive (false);
	}

	public void CompleteStars(int numStars) {
		// Star0 to Star2 are switched so that exactly the first numStars are lit; for example, 2
		// lights Star0 and Star1.
		for (int i = 0; i < 3; i++) {
			if (i < numStars) {
				levelCleared.transform.Find ("Container").gameObject.transform.Find ("Star"+i).gameObject.SetActive (true);
			} else {
				levelCleared.transform.Find ("Container").gameObject.transform.Find ("Star"+i).gameObject.SetActive (false);
			}
		}
	}

	public void CompleteNextButton() {
		Sounds.UIClick ();
		// With 10 problems the last index is 9, so numLevel 9 returns to the map instead of
		// advancing; PlayChess has no next level and always exits.
		if (Files.GetNumProblems () - 1 == Game.numLevel || Game.mode == "PlayChess") {
			ExitToMap ();
		} else {
			Game.numLevel++;
			Game.instance.CreateProblem ();
		}
		// This still runs after ExitToMap, because LoadScene only switches scenes at the end of
		// the frame.
		CompleteClose ();
	}

	public void CompleteReplayButton() {
		Sounds.UIClick ();
		Game.instance.CreateProblem ();
		CompleteClose ();
	}

	public void CompleteMenuButton() {
		Sounds.UIClick ();
		ExitToMap ();
	}

	public void LoseLoad() {
		levelFailed.SetActive (true);
		FailedMonster.GetComponent<Image> ().sprite = Game.instance.monstersSprites [Game.numLevelPackage];
		Globals.LoadAllText ();
	}

	public void LoseClose() {
		levelFailed.SetActive (false);
	}

	public void LoseReplayButton() {
		Sounds.UIClick ();
		Game.instance.CreateProblem ();
		LoseClose ();
	}

	public void LoseMenuButton() {
		Sounds.UIClick ();
		ExitToMap ();
	}

	public void PauseLoad() {
		Sounds.UIClick ();
		levelPaused.SetActive (true);
		// While Game.paused is set, HelpButton and BackButton ignore clicks until PauseClose
		// clears it.
		Game.paused = true;
		Globals.LoadAllText ();
	}

	public void PauseClose() {
		Game.paused = false;
		levelPaused.SetActive (false);
	}

	public void PauseContinueButton() {
		Sounds.UIClick ();
		PauseClose ();
	}

	public void GameReplayButton() {
		Sounds.UIClick ();
		// DarkMaze builds a new random problem instead of recreating the current one.
		if (Game.mode == "DarkMaze") {
			DarkMaze.CreateRandomProblem ();
		} else {
			Game.instance.CreateProblem ();
		}
	}

	public void PauseReplayButton() {
		Sounds.UIClick ();
		// The time-trial result is saved with the current star count before the replay, whatever
		// the current mode is.
		SaveLoad.savedUser.CompletedTimeTrial (Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
		PauseClose ();
		Game.instance.CreateProblem ();
	}

	public void PauseLevelsButton() {
		Sounds.UIClick ();
		SaveLoad.savedUser.CompletedTimeTrial (Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
		ExitToMap ();
	}

	public void PauseMenuButton() {
		Sounds.UIClick ();
		SaveLoad.savedUser.CompletedTimeTrial (Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
		Levels.numPackage = -1;
		SceneManager.LoadScene ("Menu");
	}
	
	public void PauseSignOutButton() {
		Sounds.UIClick ();
		MenuScript.SignOut();
	}

	public void TimeTrialFinishedLoad() {
		timeTrialFinished.SetActive (true);
		TimeTrialFinishedStars ();

		int numStars = TimeTrialStars.numStars;
		// Only a full score, where the stars equal TimeTrialNumProblems, plays the win sound and
		// hides the replay button.
		if (numStars == Globals.TimeTrialNumProblems) {
			Sounds.instance.Play (Sounds.instance.winTestSound);
			timeTrialFinishedText.name = "Text_time trial finished great";
			timeTrialFinishedReplayButton.SetActive (false);
		} else {
			timeTrialFinishedText.name = "Text_time trial finished try again";
		}
		Globals.LoadAllText ();
	}

	public void TimeTrialFinishedClose() {
		timeTrialFinished.SetActive (false);
	}

	public void TimeTrialFinishedReplayButton() {
		Sounds.UIClick ();
		Game.instance.CreateProblem ();
		TimeTrialFinishedClose ();
	}

	public void TimeTrialFinishedMenuButton() {
		Sounds.UIClick ();
		ExitToMap ();
	}

	void TimeTrialFinishedStars() {
		int numStars = TimeTrialStars.numStars;
		for (int i = 0; i < Globals.TimeTrialNumProblems; i++) {
			GameObject star = timeTrialFinished.transform.Find ("Container").gameObject.transform.Find("TimeTrialStars").gameObject.transform.Find ("star"+i).gameObject;
			if (i < numStars) {
				star.SetActive (true);
			} else {
				star.SetActive (false);
			}
		}
	}

	public void PromotionLoad() {
		promotionPanel.SetActive (true);
		Globals.LoadAllText ();
		Transform container = promotionPanel.transform.Find ("Container").transform;
		container.Find ("Knight").GetComponent<Image> ().sprite = Sprites.GetPiece ("White", "Knight");
		container.Find ("Bishop").GetComponent<Image> ().sprite = Sprites.GetPiece ("White", "Bishop");
		container.Find ("Queen").GetComponent<Image> ().sprite = Sprites.GetPiece ("White", "Queen");
		container.Find ("Rook").GetComponent<Image> ().sprite = Sprites.GetPiece ("White", "Rook");
	}

	public void PromotionClose() {
		promotionPanel.SetActive (false);
	}

	/// <summary>
	/// The piece is read by its first character, so an empty string throws; in Puzzles and
	/// TimeTrial only n, b, r or q is accepted, and anything else throws.
	/// </summary>
	public void PromotionChoose(string piece) {
		Sounds.UIClick ();
		PromotionClose ();
		if (Game.mode == "PlayChess") {
			// In PlayChess the promotion is applied and any check is drawn as rays. The piece
			// string is then appended to the last recorded move, and the computer replies.
			PlayChess.PromotePiece (PlayChess.pieceToPromote, piece[0]);
			if (Guide.IsCheck ()) {
				List<int[]> checks = Guide.GetCheck();
				ParticleManager.particleManager.CreateChecks(checks, false);
			}
			PlayChess.moves [PlayChess.moves.Count - 1] += piece;
			PlayChess.playChess.RunComputer ();
			return;
		}
		if (Game.mode == "Puzzles" || Game.mode == "TimeTrial") {
			string thePiece;
			switch (piece[0]) {
			case 'n':
				thePiece = "Knight";
				break;
			case 'b':
				thePiece = "Bishop";
				break;
			case 'r':
				thePiece = "Rook";
				break;
			case 'q':
				thePiece = "Queen";
				break;
			default:
				throw new Exception ();
			}
			// The puzzle modes store the full piece name and let the game mode finish the move.
			Game.piecePromotted = thePiece;
			Game.gameMode.FinishPieceMoved ();
			return;
		}
		// Any other mode promotes through PlayChess by letter and then finishes the move.
		PlayChess.PromotePiece (PlayChess.pieceToPromote, piece[0]);
		Game.gameMode.FinishPieceMoved ();

	}

	public void HelpButton() {
		if (!Game.paused) {
			Sounds.UIClick ();
			Game.instance.LoadInstructions ();
		}
	}

	public void ExitButton() {
		Sounds.UIClick ();
		ExitToMap ();
	}

	public void BackButton() {
		if(!Game.paused) {
			Sounds.UIClick ();
			PlayChess.BackButton ();
		}
	}

	public void ExitToMap() {
		// Levels.numPackage is set after LoadScene but still before the map scene starts, because
		// the load completes at the end of the frame.
		SceneManager.LoadScene ("SpaceMap");
		Levels.numPackage = Game.numLevelPackage;
	}
}
