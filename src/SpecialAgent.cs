/*
 * Runs a timed trial of cup-collecting problems: StartMode starts the clock from
 * TimeTrial.timeLimits, resets the stars and picks one problem index per slot. Problems are loaded
 * by CreateRandomProblem, which counts their cups. PieceMoved undoes any move leaving the white
 * king in check and counts a mistake; otherwise it removes a taken item or piece and, once every
 * cup is gone, calls Success. Success adds a star and loads the next problem until
 * Globals.TimeTrialNumProblems stars are reached, then records the result; Lose records the stars
 * gained so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialAgent : GameMode {

    public static string limit;
    public static int timeLimit;
    public static int movesLimit;

    /// <summary>
    /// Cups left on the current problem; PieceMoved calls Success when it reaches 0.
    /// </summary>
    public static int numCups;

    /// <summary>
    /// One problem index per slot, read in order by the star count.
    /// </summary>
    private static List<int> randArr;

    private static int originalX;
    private static int originalY;

    public SpecialAgent () {}

    public override void StartMode() {
        
        Game.instance.helpButton.SetActive (false);
        Game.instance.retryButton.SetActive (false);

        Board.Clean ();
        Game.instance.CleanFire ();

        Game.numStars = 0;

        CountDownTime.countDown.gameObject.SetActive (true);
        CountDownTime.Reset (TimeTrial.timeLimits [Levels.numWorld, Game.numLevelPackage]);

        TimeTrialStars.timeTrialStars.gameObject.SetActive (true);
        TimeTrialStars.Reset ();

        // Must run before CreateRandomProblem, which reads randArr.
        CreateRandomArraySpace ();
        GetReady.GetReadyStart ();
    }

    private void HideGuides () {

        GameObject[,] guideArray = Guide.guideArray;

        for (int y = 0; y < 8; y++) {
            for (int x = 0; x < 8; x++) {
                guideArray [x, y].GetComponent<SpriteRenderer> ().enabled = false;
            }
        }
    }

    public override void Success () {

        Game.paused = true;
        Game.piecesActive = false;

        PieceAndMonster.instance.AnimatePiece ();
        TimeTrialStars.AddStar ();
        Sounds.WinSound ();

        // The star count doubles as the number of problems solved.
        if (TimeTrialStars.numStars == Globals.TimeTrialNumProblems) {
        
            SaveLoad.savedUser.CompletedTimeTrial (Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
            GameButtons.instance.Invoke ("TimeTrialFinishedLoad", 2f);
            Game.instance.UpdateAll ();

        } else {
            CreateRandomProblem ();
        }
    }

    public override void Lose () {
    

        SaveLoad.savedUser.CompletedTimeTrial (Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
        GameButtons.instance.Invoke ("TimeTrialFinishedLoad", 3f);
    }

    public override void PieceMoved(Piece piece, int newX, int newY) {
    
        // Holds the object the piece lands on so it can be put back if the move is undone.
        GameObject cell = null;

        // The square the piece came from, where a move into check sends it back.
        originalX = piece.x;
        originalY = piece.y;

        // Keep the occupant of the target square before MoveCellObject replaces it.
        if (!Board.CellIsFree (newX, newY)) {
            cell = Board.boardArray [newX, newY];
        }

        Board.MoveCellObject (piece, newX, newY);

        // IsCheck reads the board after the move, so a move that leaves the white king in check is
        // caught.
        if (IsCheck()) {
            
            List<int[]> checks = GetCheck ();
            ParticleManager.particleManager.CreateChecks (checks, false);

            Board.boardArray[newX, newY].GetComponent<Piece>().MoveToCellComputer(originalX, originalY, 5f);            

            // MoveCellObject overwrote this square; putting the kept object back restores it,
            // since it was never removed.
            if (cell != null) {
                Board.boardArray [newX, newY] = cell;
            }

            Game.instance.Mistake ();
        } else if (cell != null && cell.GetComponent<Item> () != null) {
            // A cup counts only once the move stands.
            cell.GetComponent<CellObject> ().RemoveThis ();
            ParticleManager.particleManager.CreateTakePieceParticle (newX, newY, true);

            numCups--;

            if (numCups == 0) {
                Success ();
            }
        } else if (cell != null) {
            // A taken piece that stays taken leaves the board.
            cell.GetComponent<CellObject> ().RemoveThis ();
        }
    }
        
    public override void FinishPieceMoved () {
    }

    /// <summary>
    /// Returns one entry {attacker x, attacker y, king x, king y} per black piece whose guide
    /// reaches the white king. Each piece's guide is built alone and cleaned, so none is left
    /// showing; with no white king the king is taken at (0,0).
    /// </summary>
    public static List<int[]> GetCheck () {

        List<int[]> guideCells = new List<int[]> ();

        int whiteKingX = 0;
        int whiteKingY = 0;

        foreach (GameObject cell in Board.boardArray) {
            
            if (cell != null) {

                if (cell.GetComponent<Piece> () != null) {

                    Piece piece = cell.GetComponent<Piece> ();

                    if (piece.piece == "King" && piece.color == "White") {
                        whiteKingX = piece.x;
                        whiteKingY = piece.y;
                    }
                }
            }
        }

        foreach (GameObject cell in Board.boardArray) {

            if (cell != null) {

                if (cell.GetComponent<Piece> () != null) {                    

                    Piece piece = cell.GetComponent<Piece> ();

                    if (piece.color == "Black") {

                        Guide.CreateGuide (piece, true);

                        if (Guide.IsInGuide (whiteKingX, whiteKingY)) {
                            guideCells.Add (new int[] {piece.x, piece.y, whiteKingX, whiteKingY});
                        }

                        Guide.CleanGuide ();
                    }
                }                
            }
        }

        return guideCells;
    }

    /// <summary>
    /// Builds one guide from every black piece, then tests the white king's square against it; the
    /// guide is cleaned on both outcomes.
    /// </summary>
    public static bool IsCheck () {

        Guide.CleanGuide ();

        for (int x = 0; x < 8; x++) {

            for (int y = 0; y < 8; y++) {

                GameObject cell = Board.boardArray [x, y];

                if (cell != null && cell.GetComponent<Piece> () != null) {

                    if (cell.GetComponent<Piece> ().color == "Black") {

                        Piece piece = cell.GetComponent<Piece> ();
                        Guide.CreateGuide (piece);
                    }
                }
            }
        }

        foreach (GameObject cell in Board.boardArray) {
            
            if (cell != null) {

                if (cell.GetComponent<Piece> () != null) {

                    Piece piece = cell.GetComponent<Piece> ();

                    if (piece.piece == "King" && piece.color == "White") {
                        
                        if (Guide.IsInGuide (piece.x, piece.y)) {

                            Guide.CleanGuide ();
                            return true;
                        }
                    }
                }
            }
        }

        Guide.CleanGuide ();
        return false;
    }

    /// <summary>
    /// Splits the problem list into TimeTrialNumProblems near-equal slices and picks one random
    /// index in each, so no problem repeats. Example: 23 problems and 5 slots give leftover 3 and
    /// base 4, so slices of 5, 5, 5, 4 and 4 cover 0-4, 5-9, 10-14, 15-18 and 19-22; Random.Range
    /// excludes its upper end.
    /// </summary>
    internal static void CreateRandomArraySpace () {

        randArr = new List<int> ();
            
        int numProblems = Files.GetNumProblems ();

        // Too few problems leaves randArr empty after logging an error.
        if (numProblems < Globals.TimeTrialNumProblems) {
            
            Debug.LogError ("not enough problems for test");
            return;
        }

        int leftover = numProblems % Globals.TimeTrialNumProblems;
        int baseSize = (numProblems - leftover) / Globals.TimeTrialNumProblems;

        int problem;

        int startInterval = 0;

        for (int i = 0; i < Globals.TimeTrialNumProblems; i++) {
            
            int intervalSize = baseSize;

            if (i < leftover) {
                intervalSize += 1;
            }

            problem = Random.Range (startInterval, startInterval + intervalSize);
            randArr.Add (problem);
            startInterval += intervalSize;
        }
    }

    internal static void CreateRandomProblem () {

        // After k solved problems the star count is k, so slot k is loaded next.
        Game.numLevel = randArr [TimeTrialStars.numStars];
        Game.numMove = 0;

        Board.Clean ();
        Files.ReadBoardFromFile (Files.GetPosition (Game.numLevel));            

        numCups = 0;

        // Only items whose item is Cup count toward numCups.
        foreach (GameObject cell in Board.boardArray) {

            if (cell != null) {

                if (cell.GetComponent<Item> () != null) {

                    if (cell.GetComponent<Item> ().item == "Cup") {
                        numCups++;
                    }
                }
            }
        }

        foreach (GameObject cell in Board.boardArray) {

            if (cell != null) {

                if (cell.GetComponent<Piece> () != null) {

                    Piece piece = cell.GetComponent<Piece> ();

                    if (piece.piece == "King" && piece.color == "White") {
                        // The king's start; PieceMoved stores each moving piece's own square before its move.
                        originalX = piece.x;
                        originalY = piece.y;
                    }
                }
            }
        }

        Game.piecesActive = true;
        Game.paused = false;
    }
}
