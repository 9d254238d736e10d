/*
 * Plays chess with the player as White against either the AbsoluteZero engine, driven by text
 * commands, or random Black moves from Guide when the level's mode is PlayChessRandom. The game is
 * kept as a start FEN plus a list of UCI moves, resent as a position command after each change.
 * Engine replies come back through ComputerMoved, GotLegalMoves and GotGameState, which fill the
 * shared static fields. StartMode must run first, since it creates moves and positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayChess : GameMode {

    public static PlayChess playChess;

    public static List<string> moves;
    /// <summary>
    /// Starts with the word fen so SendPosition can form position fen ...; StartMode replaces it
    /// from the level file.
    /// </summary>
    public static string startPosition = "fen 3qk3/2pppp2/8/8/8/8/PPPPPPPP/2BQKB2 w - - 0 1";

    /// <summary>
    /// Engine positions, one pushed per player move before the computer answers, popped by
    /// BackButton.
    /// </summary>
    public static Stack<string> positions;
    /// <summary>
    /// UCI moves for the side to move, set by GotLegalMoves and filtered per piece in CreateGuide.
    /// </summary>
    public static List<string> legalMoves;

    public static string state;
    public static string message;

    public static int difficulty = 5;

    /// <summary>
    /// The white pawn waiting for the promotion dialog's choice, set by Promotion.
    /// </summary>
    public static Piece pieceToPromote;

    public static bool engineOn;
    /// <summary>
    /// Static, so engine start-up with uci and isready runs once across levels, while ucinewgame
    /// runs on each start.
    /// </summary>
    public static bool engineAlreadyOn;

    public PlayChess () {}

    public override void StartMode() {

        Game.instance.helpButton.SetActive (false);
        Game.instance.backButton.SetActive (true);

        Board.Clean ();
        Game.instance.CleanFire ();

        Files.ReadFile (Files.playChessFiles [Levels.numWorld]);

        if (Files.GetMode(Game.numLevelPackage) == "PlayChessRandom") {
            engineOn = false;
        } else {
            engineOn = true;
        }
            
        startPosition = Files.GetPlayChessPosition (Game.numLevelPackage);
        difficulty = Files.GetPlayChessDifficulty (Game.numLevelPackage);

        // The second space-separated field, after the word fen, is the piece placement the board
        // is built from.
        Files.ReadBoardFromFile (startPosition.Split(' ') [1]);

        moves = new List<string> ();
        positions = new Stack<string>();

        if (engineOn) {

            if (!engineAlreadyOn) {
                AbsoluteZero.Universal.Init ();
                AbsoluteZero.Universal.Run ("uci");
                AbsoluteZero.Universal.Run ("isready");
                engineAlreadyOn = true;
            }

            AbsoluteZero.Universal.Run ("ucinewgame");
        }

        Game.piecesActive = true;
        Game.paused = false;

        GetLegalMoves ();
    }

    public override void PieceMoved(Piece piece, int newX, int newY) {

        // Recorded before the piece moves, while piece.x and piece.y still hold the from-square.
        moves.Add (ToUCIMove (piece.x, piece.y, newX, newY));

        if (!Board.CellIsFree (newX, newY)) {
            Board.RemoveCellObject (newX, newY);
            ParticleManager.particleManager.CreateTakePieceParticle (newX, newY, false);
            PieceAndMonster.instance.AnimatePiece ();

        } else if (EnPassant (piece, piece.x, piece.y, newX, newY)) {
            // A pawn moving one file sideways onto an empty square takes en passant, and the black
            // pawn stands at newY + 1. Example: a white pawn from e5 (4,3) to d6 (3,2) removes d5
            // at (3,3).
            Board.RemoveCellObject (newX, newY + 1);
            ParticleManager.particleManager.CreateTakePieceParticle (newX, newY + 1, false);
            PieceAndMonster.instance.AnimatePiece ();
        }
        
        // Runs before MoveCellObject so the king's from-square is still in piece.x and piece.y.
        Castling (piece, piece.x, piece.y, newX, newY);

        Board.MoveCellObject (piece, newX, newY);

        if (Guide.IsCheck()) {
            
            List<int[]> checks = Guide.GetCheck ();
            ParticleManager.particleManager.CreateChecks (checks, false);
        }

        // When the promotion dialog opens, RunComputer is not called here.
        bool promotionOpened = Promotion (piece, piece.x, piece.y, newX, newY);

        if (!promotionOpened) {
            RunComputer ();
        }
    }

    /// <summary>
    /// Checks for game end before asking Black to move; testing state right after GetGameState
    /// needs GotGameState to have been called during that Run.
    /// </summary>
    public void RunComputer () {

        if (engineOn) {
            // Pushed before SendPosition, so it holds the engine's position from before the
            // player's latest move.
            positions.Push (AbsoluteZero.Universal.GetPosition ());

            SendPosition ();

            GetGameState ();

            if (state == string.Empty) {
                AbsoluteZero.Universal.Run ("draw");
                AbsoluteZero.Universal.Run ("go depth 1");
            } else {
                EndGame ();
            }
        } else {

            SendPosition ();

            GetGameState ();

            if (state == string.Empty) {
                // The four values are used as from x, from y, to x, to y.
                int[] move = Guide.GetRandomMove ("Black");

                ComputerMoved (ToUCIMove (move [0], move [1], move [2], move [3]));
            } else {
                EndGame ();
            }
        }
    }

    public static void ComputerMoved (string UCImove) {

        moves.Add (UCImove);

        ComputerMovedDelay ();
    }

    public static void ComputerMovedDelay () {

        string move = moves [moves.Count - 1]; 

        int[] squares = FromUCIMove (move);

        // Needs a piece on the from-square; boardArray is indexed [x, y].
        Piece piece = Board.boardArray [squares [0], squares [1]].GetComponent<Piece> ();

        // Black's en passant takes the white pawn at newY - 1. Example: d4 (3,4) to e3 (4,5)
        // removes e4 at (4,4).
        if (EnPassant (piece, piece.x, piece.y, squares [2], squares [3])) {
            Board.RemoveCellObject (squares [2], squares [3] - 1);
            ParticleManager.particleManager.CreateTakePieceParticle (squares [2], squares [3] - 1, false);
            PieceAndMonster.instance.AnimateMonster ();
        }

        Castling (piece, piece.x, piece.y, squares [2], squares [3]);
        
        piece.MoveToCellComputer (squares [2], squares [3]);

        // A fifth UCI character names the promotion piece.
        ComputerPromotion (piece, move);

        SendPosition ();
        GetGameState ();

        if (state == string.Empty) {
            GetLegalMoves ();
        } else {
            playChess.EndGame ();
        }
    }

    /// <summary>
    /// Moves only the rook when a king's from and to squares match a castling pattern; the caller
    /// moves the king. y 7 is rank 1, so (4,7) to (6,7) is e1 to g1 with the rook from h1 to f1.
    /// Colors and rook presence are not checked.
    /// </summary>
    public static void Castling (Piece piece, int x, int y, int newX, int newY) {        
        if (piece.piece == "King") {

            if (x == 4 && y == 7 && newX == 6 && newY == 7) {
                
                Board.boardArray [7, 7].GetComponent<Piece> ().MoveToCellComputer (5, 7);

                ParticleManager.particleManager.CreateCastlingParticle (x, y, newX, newY);

            } else if (x == 4 && y == 7 && newX == 2 && newY == 7) {
                
                Board.boardArray [0, 7].GetComponent<Piece> ().MoveToCellComputer (3, 7);

                ParticleManager.particleManager.CreateCastlingParticle (x, y, newX, newY);

            } else if (x == 4 && y == 0 && newX == 6 && newY == 0) {
                
                Board.boardArray [7, 0].GetComponent<Piece> ().MoveToCellComputer (5, 0);

                ParticleManager.particleManager.CreateCastlingParticle (x, y, newX, newY);

            } else if (x == 4 && y == 0 && newX == 2 && newY == 0) {
                
                Board.boardArray [0, 0].GetComponent<Piece> ().MoveToCellComputer (3, 0);

                ParticleManager.particleManager.CreateCastlingParticle (x, y, newX, newY);

            } else if (x == 0 && y == 3 && newX == 2 && newY == 3) {
                
                Board.boardArray [3, 3].GetComponent<Piece> ().MoveToCellComputer (1, 3);

                ParticleManager.particleManager.CreateCastlingParticle (x, y, newX, newY);
            }
        }
    }

    /// <summary>
    /// True for any pawn moving one file sideways onto a free square, so it must run before the
    /// pawn reaches that square.
    /// </summary>
    private static bool EnPassant (Piece piece, int x, int y, int newX, int newY) {
        if (piece.piece == "Pawn") {
            if (Mathf.Abs (newX - x) == 1) {
                if (Board.CellIsFree (newX, newY)) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// Only a white pawn reaching y 0, rank 8, opens the dialog; the pawn is kept in pieceToPromote
    /// and true is returned.
    /// </summary>
    public static bool Promotion (Piece piece, int x, int y, int newX, int newY) {
        if (piece.piece == "Pawn" && piece.color == "White"
            && newY == 0) {

            pieceToPromote = piece;
            GameButtons.instance.PromotionLoad ();

            return true;
        } else {
            return false;
        }
    }

    public static void ComputerPromotion (Piece piece, string UCImove) {

        if (UCImove.Length > 4) {
            PromotePiece (piece, UCImove [4]);
        }
    }

    /// <summary>
    /// Maps the lowercase UCI letters n, b, r and q; any other letter still plays the particle but
    /// leaves the piece unchanged.
    /// </summary>
    public static void PromotePiece (Piece piece, char pieceLetter) {

        ParticleManager.particleManager.CreatePromotionParticle (piece.x, piece.y);

        switch (pieceLetter) {
        case 'n':
            piece.ChangePiece ("Knight");
            break;

        case 'b':
            piece.ChangePiece ("Bishop");
            break;
            
        case 'r':
            piece.ChangePiece ("Rook");
            break;

        case 'q':
            piece.ChangePiece ("Queen");
            break;
        }
    }

    public static void PromotePiece (Piece piece, string pieceName) {
        ParticleManager.particleManager.CreatePromotionParticle (piece.x, piece.y);
        piece.ChangePiece (pieceName);
    }

    /// <summary>
    /// Only in engine mode; the list arrives through GotLegalMoves.
    /// </summary>
    public static void GetLegalMoves () {

        if (engineOn) {
            SendPosition ();
            AbsoluteZero.Universal.Run ("legalmoves");
        }
    }

    public static void GotLegalMoves (List<string> moves) {

        legalMoves = moves;
    }
        
    /// <summary>
    /// In engine mode marks the to-squares of legal moves starting on this piece's square;
    /// otherwise Guide builds the cells itself.
    /// </summary>
    internal static void CreateGuide (Piece piece) {
        
        if (engineOn) {
            Guide.CleanGuide ();

            foreach (string move in legalMoves) {

                int[] squares = FromUCIMove (move);

                if ((squares [0] == piece.x) && (squares [1] == piece.y)) {
                    Guide.AddCell (squares [2], squares [3]);
                }
            }
        } else {
            Guide.CreateGuide (piece, true);
        }
    }

    public static void GetGameState () {
        AbsoluteZero.Universal.Run ("gamestate");     
    }

    internal static void GotGameState (string _state, string _message) {
        
        state = _state;
        message = _message;
    }

    private void EndGame () {
        switch (state) {
        case "WhiteWon":
            Success ();
            break;

        case "Draw":
            Draw ();
            break;

        case "BlackWon":
            Lose ();
            break;
        }
    }

    /// <summary>
    /// A win explodes Black's pieces, gives 3 stars and opens the completion screen after 2
    /// seconds.
    /// </summary>
    public override void Success () {

        Board.instance.ExplodeAll ("Black");
        Sounds.instance.Play (Sounds.instance.winSound);

        Game.numStars = 3;    

        SaveLoad.savedUser.CompletedPlayChess (Levels.numWorld, Game.numLevelPackage, Game.numStars);
        GameButtons.instance.Invoke ("CompleteLoad", 2f);
        Game.instance.UpdateAll ();

        return;
    }

    internal static void Draw () {

        Game.numStars = 2;    

        SaveLoad.savedUser.CompletedPlayChess (Levels.numWorld, Game.numLevelPackage, Game.numStars);
        GameButtons.instance.Invoke ("CompleteLoad", 2f);
    }

    /// <summary>
    /// A loss still records completion, with 1 star.
    /// </summary>
    public override void Lose () {

        Game.numStars = 1;    
        Board.instance.ExplodeAll ("White");

        SaveLoad.savedUser.CompletedPlayChess (Levels.numWorld, Game.numLevelPackage, Game.numStars);
        GameButtons.instance.Invoke ("CompleteLoad", 2f);
    }

    public static int CalculateStars () {

        float percentage = 1f;

        if (percentage > 0.7f) {
            return 2;

        } else if (percentage > 0.3f) {
            return 1;

        } else {
            return 0;
        }
    }

    /// <summary>
    /// Undoes the last move pair: rebuilds the board from the popped FEN's first field and drops
    /// the last two UCI moves, so the next SendPosition matches the board.
    /// </summary>
    public static void BackButton () {
        if (positions.Count > 0) {
            Guide.CleanGuide ();
            string prevPosition = positions.Pop ();
            Board.Clean ();
            Files.ReadBoardFromFile (prevPosition.Split(' ') [0]);
            moves.RemoveRange (moves.Count - 2, 2);
            GetLegalMoves ();
        }
    }

    public static void SendPosition () {

        // Example: position fen 3qk3/... w - - 0 1 moves e2e4 e7e5.
        string position = "position " + startPosition;
        if (moves.Count > 0) {
            position = position + " moves " + string.Join(" ", moves.ToArray()); 
        }

        AbsoluteZero.Universal.Run (position);
    }

    /// <summary>
    /// Column 0 to 7 becomes a to h, since 97 is 'a', and row y becomes rank 8 - y, so (4,6,4,4)
    /// gives e2e4.
    /// </summary>
    public static string ToUCIMove (int x, int y, int newX, int newY) {

        return ((char)(x + 97)).ToString () + (8 - y).ToString () + ((char)(newX + 97)).ToString () + (8 - newY).ToString ();  
    }
        
    /// <summary>
    /// Inverse of ToUCIMove over the first four characters, so e7e8q gives {4,1,4,0} and the
    /// promotion letter is ignored.
    /// </summary>
    private static int[] FromUCIMove(string UCImove) {
        return new int[4] {UCImove [0] - 97, 8 - int.Parse (UCImove [1].ToString()), UCImove [2] - 97, 8 - int.Parse (UCImove [3].ToString())};
    }
}
