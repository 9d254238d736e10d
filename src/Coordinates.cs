/*
 * Runs a timed drill in which a white knight must be moved to a randomly named square. StartMode
 * places the knight on column 6, row 7 and stores that cell as the current target, so the first
 * random target differs from the knight's cell. Each time the knight lands on the target, a star
 * is added and CreateRandomProblem picks and shows a new target. The static row and column fields
 * hold the current target and are shared between PieceMoved and CreateRandomProblem.
 */
using UnityEngine;
using System.Collections.Generic;

public class Coordinates : GameMode
{
    public static string limit;
    public static int timeLimit;
    public static int movesLimit;
    public static int numCups;
    private static List<int> randArr;
    static int row;
    static int column;

    public override void StartMode()
    {
        Game.instance.helpButton.SetActive(false);
        Game.instance.retryButton.SetActive(false);
        CoordinatesText.Show();
        Board.Clean();
        Game.instance.CleanFire();
        Game.numStars = 0;
        CountDownTime.countDown.gameObject.SetActive(true);
        // The time limit is looked up by world and level package.
        CountDownTime.Reset(TimeTrial.timeLimits[Levels.numWorld, Game.numLevelPackage]);
        TimeTrialStars.timeTrialStars.gameObject.SetActive(true);
        TimeTrialStars.Reset();

        int startRow = 7;
        int startCol = 6;
        
        column = startCol;
        row = startRow;
        Board.instance.AddPiece(startCol, startRow, "Knight", "White");
        
        GetReady.GetReadyStart();        
    }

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
    public override void Success()
    {
        Game.paused = true;
        Game.piecesActive = false;
        PieceAndMonster.instance.AnimatePiece();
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
    /// Saves the stars earned so far and shows the finished screen after 3 seconds.
    /// </summary>
    public override void Lose()
    {
        SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
        GameButtons.instance.Invoke("TimeTrialFinishedLoad", 3);
    }

    public override void PieceMoved(Piece piece, int newX, int newY)
    {
        // Success runs before the move, so the new target is already chosen when the knight is
        // placed on the old one; after a success, the knight stands on the previous target.
        if(newX == column && newY == row)
        {
            ParticleManager.particleManager.CreateTakePieceParticle(newX, newY, false, false);
            Success();
        }
        Board.MoveCellObject(piece, newX, newY);
    }
    public override void FinishPieceMoved()
    {
    }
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
        int randRow = UnityEngine.Random.Range(0, 8);
        int randCol = UnityEngine.Random.Range(0, 8);
        // Redraws until the target differs from the previous one, which is where the knight now
        // stands, so a new target is never the knight's own cell.
        while (row== randRow && column == randCol)
        {
            randRow = UnityEngine.Random.Range(0, 8);
            randCol = UnityEngine.Random.Range(0, 8);
        }

        row = randRow;
        column = randCol;
        CoordinatesText.Set(row, column);
        Game.numMove = 0;

        Game.piecesActive = true;
        Game.paused = false;
    }
}
