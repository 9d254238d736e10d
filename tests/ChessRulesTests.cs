// The chess engine's commands as PlayChess uses them, and the rules the game rests on:
// the guide's moves, reading a level's moves, the engine's legal moves and game states.
using System;
using System.Collections.Generic;
using System.Linq;
using AbsoluteZero;
using UnityEngine;
using Xunit;

/// <summary>
/// Square positions are (x, y) pairs: x runs over the files a to h, and y counts rows from the top,
/// so y 0 is rank 8.
/// </summary>
public class ChessRulesTests
{
    /// <summary>
    /// For example, Square(4, 0) is "e8" and Square(0, 7) is "a1".
    /// </summary>
    static string Square(int x, int y)
    {
        return "" + (char)('a' + x) + (8 - y);
    }

    /// <summary>A board of the Game scene set from a level's position.</summary>
    static void SetBoard(string position)
    {
        // OpenLevel is used here only to get a Game scene with a board. Clean empties that board,
        // and ReadBoardFromFile places the FEN piece placement given.
        Harness.OpenLevel(1, 1, 12, "Maze");
        Board.Clean();
        Files.ReadBoardFromFile(position);
    }

    /// <summary>The cells the guide lights for the piece on that square, in order.</summary>
    static string Reach(string square)
    {
        // The square name is turned back into array indices: 'a' gives x 0 and '8' gives y 0. The
        // cells are then sorted ordinally, so the result does not depend on scan order.
        Guide.CreateGuide(Board.boardArray[square[0] - 'a', '8' - square[1]].GetComponent<global::Piece>());
        List<string> cells = new List<string>();
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                if (Guide.IsInGuide(x, y))
                    cells.Add(Square(x, y));
        cells.Sort(StringComparer.Ordinal);
        return string.Join(" ", cells);
    }

    static string Read(string move, string color = "White")
    {
        // ReadMoveFromFile sets Game.moveFrom and Game.moveTo, plus flags such as isMate,
        // isPromotion and isEnPassant, which the tests read after each call.
        Files.ReadMoveFromFile(move, color);
        return Square(Game.moveFrom[0], Game.moveFrom[1]) + Square(Game.moveTo[0], Game.moveTo[1]);
    }

    static List<string> Legal(string position)
    {
        // PlayChess.legalMoves and PlayChess.state/message are read after the engine command that
        // fills them.
        Universal.Run("position " + position);
        Universal.Run("legalmoves");
        return PlayChess.legalMoves;
    }

    static string State(string position)
    {
        Universal.Run("position " + position);
        Universal.Run("gamestate");
        return PlayChess.state + " " + PlayChess.message;
    }

    [Fact]
    public void Engine_PositionLegalMovesGameStateDrawAndGoAnswerPlayChess()
    {
        Harness.OpenLevel(3, 0, -1, "PlayChess"); // 4k3/8/8/8/8/8/8/4K2Q w
        Assert.Equal(21, PlayChess.legalMoves.Count); // 16 for the queen, 5 for the king
        // Dragging h1 to h7 plays the move, and the engine replies. The log holds the new FEN and
        // the engine's bestmove, and PlayChess.moves records both moves in from-to form.
        string log = Harness.Do("drag h1 h7", "wait 2");
        Assert.Contains("4k3/7Q/8/8/8/8/8/4K3 b - - 1 1", log);
        Assert.Contains("bestmove e8f8", log);
        Assert.Equal(new[] { "h1h7", "e8f8" }, PlayChess.moves);
        // At reads the board `show` draws: '.' for the empty e8, and 'k' for the black king now on
        // f8.
        Assert.Equal(".k", Harness.At("e8 f8"));
        // An empty state and message mean the game goes on.
        Assert.Equal(" ", PlayChess.state + " " + PlayChess.message);
        Assert.Contains("h7g7", PlayChess.legalMoves);
        // Replaying from the start position plus the queen's move leaves the king only its two
        // flight squares.
        Assert.Equal(new[] { "e8d8", "e8f8" }, Legal(PlayChess.startPosition + " moves h1h7").OrderBy(m => m));
    }

    [Fact]
    public void Guide_EachPieceReachesItsCellsUpToABlockerAndCaptures()
    {
        SetBoard("k7/8/1p6/3pP3/3Q4/2n3p1/1B1P2PP/N3K2R");
        Assert.Equal("b3 c2", Reach("a1"));
        Assert.Equal("a3 c1 c3", Reach("b2"));
        Assert.Equal("a4 b4 b6 c3 c4 c5 d3 d5 e3 e4 f2 f4 g1 g4 h4", Reach("d4"));
        Assert.Equal("a7 b7 b8", Reach("a8"));
        Assert.Equal("a2 a4 b1 b5 d1 e2 e4", Reach("c3"));
        Assert.Equal("d1 e2 f1 f2 g1", Reach("e1")); // castling cell g1 by the h1 rook
        Assert.Equal("f1 g1", Reach("h1"));
        Assert.Equal("c3 d3", Reach("d2")); // d4 is taken: no double step
        Assert.Equal("g3 h3 h4", Reach("h2"));
        // The g2 pawn is blocked by the black pawn on g3 and has nothing to capture on f3 or h3,
        // so the guide lights nothing.
        Assert.Equal("", Reach("g2"));
        Assert.Equal("h2", Reach("g3")); // black goes down the board
        Assert.Equal("d6 e6", Reach("e5")); // en passant beside the d5 pawn
    }

    [Fact]
    public void Files_ReadMoveFromFileFindsThePieceForCapturesChecksDisambiguationCastlingAndPromotion()
    {
        // Both knights (b8 and f6) reach d7, and both rooks (a1 and a3) reach a2, so the file or
        // rank letter in the move chooses the piece.
        SetBoard("1N2k3/8/5N2/3pP3/8/R7/4P3/R3K3");
        Assert.Equal("f6d5", Read("Nxd5+"));
        Assert.False(Game.isMate);
        Assert.Equal("a3a8", Read("Ra8#"));
        Assert.True(Game.isMate);
        Assert.Equal("b8d7", Read("Nbd7"));
        Assert.Equal("f6d7", Read("Nfd7"));
        Assert.Equal("a1a2", Read("R1a2"));
        Assert.Equal("a3a2", Read("R3a2"));
        // For a promotion, the from-square is taken one rank behind the target, e7 here. The piece
        // letter becomes pieceToPromote.
        Assert.Equal("e7e8", Read("e8=N+"));
        Assert.True(Game.isPromotion);
        Assert.Equal("Knight", Game.pieceToPromote);
        Assert.Equal("e2e4", Read("e4"));
        Assert.False(Game.isPromotion || Game.isEnPassant);
        // A pawn capture onto the empty d6, beside the d5 pawn, is read as en passant.
        Assert.Equal("e5d6", Read("exd6"));
        Assert.True(Game.isEnPassant);
        Assert.Equal("e1g1", Read("0-0"));
        Assert.Equal("e1c1", Read("0-0-0"));
        Assert.Equal("e8g8", Read("0-0", "Black"));
    }

    [Fact]
    public void Engine_LegalMovesAndGameStates()
    {
        // The shortest mate: after f3, e5, g4, the queen on h4 mates White.
        Assert.Equal("BlackWon Checkmate", State("startpos moves f2f3 e7e5 g2g4 d8h4"));
        Assert.Equal("Draw Stalemate", State("fen 7k/5Q2/6K1/8/8/8/8/8 b - - 0 1"));
        Assert.Equal("Draw Insufficient material", State("fen 8/8/4k3/8/8/3BK3/8/8 w - - 0 1"));
        // A rook beside the king is enough material, so the state stays empty.
        Assert.Equal(" ", State("fen 8/8/4k3/8/8/3RK3/8/8 w - - 0 1"));
        List<string> castles = Legal("fen 4k3/8/8/8/8/5r2/8/R3K2R w KQ - 0 1");
        Assert.Contains("e1c1", castles);
        Assert.DoesNotContain("e1g1", castles); // through the attacked f1
        // En passant is legal only right after the double step. In the second line, a6 was played
        // after it, so it's gone.
        Assert.Contains("e5d6", Legal("startpos moves e2e4 a7a6 e4e5 d7d5"));
        Assert.DoesNotContain("e5d6", Legal("startpos moves e2e4 d7d5 e4e5 a7a6"));
        Universal.Run("position startpos moves e2e4 a7a6 e4e5 d7d5 e5d6");
        Assert.StartsWith("rnbqkbnr/1pp1pppp/p2P4/8/8/8/PPPP1PPP/RNBQKBNR b", Universal.GetPosition());
        // Each promotion appears four times, once with each piece letter.
        Assert.Equal(new[] { "a7a8b", "a7a8n", "a7a8q", "a7a8r" }, Legal("fen 8/P7/8/8/8/8/k7/7K w - - 0 1").Where(m => m.StartsWith("a7")).OrderBy(m => m));
    }

    [Fact]
    public void Guide_GetRandomMoveIsAGuideMoveOfThatColour()
    {
        // Black has only the king on h1, so its moves are g1, g2 (a capture) and h2. OpenLevel
        // seeds Random, so 30 draws give the same set on each run.
        SetBoard("8/8/8/8/8/8/6P1/5R1k");
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 30; i++)
        {
            int[] move = Guide.GetRandomMove("Black");
            seen.Add(Square(move[0], move[1]) + Square(move[2], move[3]));
        }
        Assert.Equal(new[] { "h1g1", "h1g2", "h1h2" }, seen.OrderBy(m => m));
        // After picking moves, GetRandomMove leaves no guide cell active.
        Assert.DoesNotContain(Guide.guideArray.Cast<GameObject>(), cell => cell.activeSelf);
    }
}
