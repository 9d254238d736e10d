/*
 * Runs a timed drill in which the player rearranges pieces until rows 6 and 7 hold the standard
 * pawn row and back rank. StartMode resets the countdown and the star counter, then picks one
 * problem index for each bucket of the position list. Each solved position adds a star, and
 * CreateRandomProblem uses the star count to load the next index. Moving onto an occupied cell
 * swaps the two pieces. Once the star count equals the problem count, the result is saved and the
 * finished screen is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrangePieces : GameMode
{
    public static string limit;
    public static int timeLimit;
    public static int movesLimit;
    /// <summary>
    /// Holds one problem index per star, read at position TimeTrialStars.numStars.
    /// </summary>
    private static List<int> randArr;

    public override void StartMode()
    {
        Game.instance.helpButton.SetActive(false);
        HideGuides();
        Board.Clean();
        Game.instance.CleanFire();
        Game.numStars = 0;
        CountDownTime.countDown.gameObject.SetActive(true);
        CountDownTime.Reset(TimeTrial.timeLimits[Levels.numWorld, Game.numLevelPackage]);
        TimeTrialStars.timeTrialStars.gameObject.SetActive(true);
        TimeTrialStars.Reset();
        float time = Files.GetTime(Game.numLevel);
        int numMovesLimit = Files.GetLimitNumMoves(Game.numLevel);
        CreateRandomArraySpace();
        GetReady.GetReadyStart();
    }
    public override void Success()
    {
        Game.paused = true;
        Game.piecesActive = false;
        PieceAndMonster.instance.AnimatePiece();
        float timeBonus = -5f;
        int[] limitTimes = new int[] { 0, 2, 4, 5, 7, 9, 11, 12, 14, 16 };
        // The star is added before the check, so the count already includes the position just
        // solved.
        TimeTrialStars.AddStar();
        Sounds.WinSound();
        if (TimeTrialStars.numStars == Globals.TimeTrialNumProblems)
        {
            SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
            GameButtons.instance.Invoke("TimeTrialFinishedLoad", 2);
            Game.instance.UpdateAll();
        }
        else CreateRandomProblem();
    }
    /// <summary>
    /// Disables only the sprites, so guide cells still switch their active state but draw no
    /// marker.
    /// </summary>
    void HideGuides()
    {
        GameObject[,] guideArray = Guide.guideArray;
        for (int y = 0; y < 8; y++)
        {
            for (int x = 0; x < 8; x++)
            {
                guideArray[x, y].GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, empty cells always qualify, and occupied ones
    /// qualify only if the piece is white and is not the given piece.
    /// </summary>
    internal static void CreateGuide(Piece piece)
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                Piece otherPiece = Board.GetPiece(new Vector2(i, j));
                if (otherPiece == null || otherPiece.color == "White" && otherPiece != piece)
                {
                    Guide.AddCell(i, j);
                }
            }
        }
    }
    public override void Lose()
    {
        SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
        GameButtons.instance.Invoke("TimeTrialFinishedLoad", 3);
    }

    /// <summary>
    /// For each column i, row 6 must hold a Pawn and row 7 must hold startingPieces[i, 1]; only
    /// names are compared, not colours. Example: column 3 needs a Pawn at (3,6) and a Queen at
    /// (3,7).
    /// </summary>
    private bool IsStartingPosition()
    {
        string[,] startingPieces = new string[8, 2]
        {
            { "Pawn", "Rook" },
            { "Pawn", "Knight" },
            { "Pawn", "Bishop" },
            { "Pawn", "Queen" },
            { "Pawn", "King" },
            { "Pawn", "Bishop" },
            { "Pawn", "Knight" },
            { "Pawn", "Rook" }
        };
        GameObject[,] boardArray = Board.boardArray;
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                GameObject g = boardArray[i, j + 6];
                if (g == null || g.GetComponent<Piece>().piece != startingPieces[i, j]) return false;
            }
        }
        return true;
    }

    public override void PieceMoved(Piece piece, int newX, int newY)
    {
        // The occupant is read from boardArray[newX, newY] and sent to the vacated cell before
        // that cell is overwritten with the moved piece.
        if (!Board.CellIsFree(newX, newY))
        {
            Board.boardArray[piece.x, piece.y] = null;
            Board.boardArray[newX, newY].GetComponent<Piece>().MoveToCellComputer(piece.x, piece.y, 10, false);
            Board.boardArray[newX, newY] = piece.gameObject;
            piece.ChangePosition(newX, newY);
        }
        else
        {
            Board.MoveCellObject(piece, newX, newY);
        }
        if (IsStartingPosition()) Success();
    }
    /// <summary>
    /// Splits the positions into consecutive buckets, with the first (count mod problems) buckets
    /// one larger, and draws one index per bucket, so the indices are distinct and ascending.
    /// Example: 23 positions and 5 problems give buckets [0,5), [5,10), [10,15), [15,19) and
    /// [19,23); the int overload of Random.Range excludes its upper bound.
    /// </summary>
    internal static void CreateRandomArraySpace()
    {
        randArr = new List<int>();
        int numPositions = Files.GetNumProblems();

        if (numPositions < Globals.TimeTrialNumProblems)
        {
            Debug.LogError("not enough problems for test");
            return;
        }

        int modPositions = numPositions % Globals.TimeTrialNumProblems;
        int quotPositions = (numPositions - modPositions) / Globals.TimeTrialNumProblems;

        int startRange = 0;
        for (int i = 0; i < Globals.TimeTrialNumProblems; i++)
        {
            int currentRange = quotPositions;
            if (i < modPositions) currentRange++;
            int rnd = UnityEngine.Random.Range(startRange, startRange + currentRange);
            randArr.Add(rnd);
            startRange += currentRange;
        }
    }
    internal static void CreateRandomProblem()
    {
        Game.numLevel = randArr[TimeTrialStars.numStars];
        Board.Clean();
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        Game.piecesActive = true;
        Game.paused = false;
    }
}
