/*
 * Runs a puzzle level in which the player must repeat a stored line of moves. StartMode loads the
 * board and the first expected move, which the code then reads from Game.moveFrom and Game.moveTo.
 * IsPieceMovedRight accepts only that exact move, and PieceMovedRight advances Game.numMove, loads
 * the next move and plays it for the other side. Promotions are judged in FinishPieceMoved, and
 * stars depend on Game.numMistakes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Puzzles : GameMode {

    public Puzzles () {}

    public override void StartMode() {
        
        Game.paused = false;
        Game.piecesActive = true;

        Board.Clean ();
        Game.instance.CleanFire ();

        Game.numMove = 0;

        PuzzlesStars.puzzlesStars.gameObject.SetActive (true);
        PuzzlesStars.Reset ();

        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        Files.ReadMoveFromFile(Files.GetMove(Game.numLevel, Game.numMove), string.Empty);

        Game.numMoves = Files.GetNumMoves (Game.numLevel);
    }

    public override void Success () {

        if (Game.isMate) {
            Board.instance.ExplodeAll ("Black");
        }

        Game.paused = true;
        Game.piecesActive = false;

        PieceAndMonster.instance.AnimatePiece ();

        Game.numStars = CalculateStars ();        

        SaveLoad.savedUser.CompletedLevel (Levels.numWorld, Game.numLevelPackage, Game.numLevel, Game.numStars);
        GameButtons.instance.Invoke ("CompleteLoad", Globals.timeDelayAfterPosition);
        Game.instance.UpdateAll ();

        return;
    }

    public override void Lose () {
        ParticleManager.particleManager.ActiveExplosionParticle ();
        GameButtons.instance.Invoke ("LoseLoad", Globals.timeDelayAfterPosition);
    }

    /// <summary>
    /// No mistakes give 3 stars, one or two give 2, three or more give 1.
    /// </summary>
    public static int CalculateStars () {

        if (Game.numMistakes == 0) {
            return 3;

        } else if (Game.numMistakes > 0 && Game.numMistakes < 3) {
            return 2;

        } else {
            return 1;
        }
    }

    public override void Mistake() {
    }

    /// <summary>
    /// Only the exact expected from and to squares count; any other move returns false.
    /// </summary>
    public override bool IsPieceMovedRight(Piece piece, int newX, int newY) {

        if (piece.x == Game.moveFrom[0] && piece.y == Game.moveFrom[1] 
            && newX == Game.moveTo[0] && newY == Game.moveTo[1]) {            
            
            return true;

        } else {
            return false;
        }
    }

    public override void PieceMoved(Piece piece, int newX, int newY) {

        // Castling runs first, while piece.x and piece.y still hold the from-square.
        PlayChess.Castling (piece, piece.x, piece.y, newX, newY);

        // A promotion is not counted yet: the pawn is placed on the expected square, the dialog is
        // opened, and FinishPieceMoved judges the chosen piece.
        if (Game.isPromotion) {
            
            Game.isPromoted = true;
            PlayChess.Promotion (piece, piece.x, piece.y, newX, newY);
            Board.MoveCellObject (piece, Game.moveTo[0], Game.moveTo[1]);

        } else {
            
            if (!Board.CellIsFree (newX, newY)) {

                Board.RemoveCellObject (newX, newY);
                ParticleManager.particleManager.CreateTakePieceParticle (newX, newY, false);
            }

            // En passant comes from the level data; the taken black pawn stands at newY + 1.
            if (Game.isEnPassant) {
                Game.isEnPassant = false;
                Board.RemoveCellObject (newX, newY + 1);
                ParticleManager.particleManager.CreateTakePieceParticle (newX, newY + 1, false);
            }

            Board.MoveCellObject (piece, newX, newY);

            if (Guide.IsCheck()) {

                List<int[]> checks = Guide.GetCheck ();
                ParticleManager.particleManager.CreateChecks (checks, false);
            }

            PieceMovedRight ();
        }
    }

    /// <summary>
    /// After a promotion choice, the expected piece promotes and counts as a right move; any other
    /// sends the piece back to the from-square and counts a mistake.
    /// </summary>
    public override void FinishPieceMoved () {

        Piece piece = Board.GetPiece (new Vector2 (Game.moveTo [0], Game.moveTo [1]));

        if (Game.piecePromotted == Game.pieceToPromote) {
            
            PlayChess.PromotePiece (PlayChess.pieceToPromote, Game.piecePromotted);

            if (Guide.IsCheck()) {

                List<int[]> checks = Guide.GetCheck ();
                ParticleManager.particleManager.CreateChecks (checks, false);
            }

            PieceMovedRight ();

        } else {
            
            Board.MoveCellObject (piece, Game.moveFrom [0], Game.moveFrom [1]);
            piece.MoveToCell (piece.x, piece.y);

            Game.instance.Mistake ();
        }
    }

    /// <summary>
    /// numMove counts moves of both sides. With numMoves 3, a right player move at index 0 makes it
    /// 1, so move 1 is loaded and played at once for the other side with no delay; the puzzle ends
    /// when the count reaches numMoves or one more.
    /// </summary>
    private static void PieceMovedRight () {

        Game.numMove++;

        if (Game.numMove == Game.numMoves || Game.numMove == Game.numMoves + 1) {
            Game.gameMode.Success ();

        } else {

            Files.ReadMoveFromFile(Files.GetMove(Game.numLevel, Game.numMove), string.Empty);

            Board.boardArray[Game.moveFrom[0], Game.moveFrom[1]].GetComponent<Piece>().MoveToCellComputer(Game.moveTo[0], Game.moveTo[1], 0f, true);
        }
    }

    /// <summary>
    /// Advances the count without playing the next move: the puzzle ends at exactly numMoves, else
    /// the next expected move is only loaded.
    /// </summary>
    public static void PieceMovedRightFinish () {

        Game.numMove++;

        if (Game.numMove == Game.numMoves) {
            Game.gameMode.Success ();

        } else {

            Files.ReadMoveFromFile(Files.GetMove(Game.numLevel, Game.numMove), string.Empty);
        }          
    }
}
