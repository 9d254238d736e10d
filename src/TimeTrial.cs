/*
 * A time trial mode built on Puzzles. StartMode clears the board, starts a countdown with the
 * limit for the world and level package, resets the stars, picks the problem list and runs the
 * get-ready countdown, whose finish calls CreateRandomProblem. Each success adds a star and loads
 * the next problem, until Globals.TimeTrialNumProblems stars win; Lose saves the stars reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TimeTrial : Puzzles
{
    /// <summary>
    /// Indexed [numWorld, numLevelPackage]; the entry is passed to CountDownTime.Reset.
    /// </summary>
    public static float[,] timeLimits =
        {{120, 150, 50, 70, 60, 100, 70, 150, 150, 100}, //world 1
        {100, 100, 100, 100, 100, 100, 100, 100, 100, 100}, //world 2
        {150, 150, 150, 150, 150, 150, 150, 150, 150, 150}, //world 3
        {250, 250, 250, 250, 250, 250, 250, 250, 250, 250}, //world 4
        {250, 250, 250, 250, 250, 250, 250, 250, 250, 250}, //world 5
        {250, 250, 250, 250, 250, 250, 250, 250, 250, 250}, //world 6
        {250, 250, 250, 250, 250, 250, 250, 250, 250, 250}, //world 7
        {300, 300, 300, 300, 300, 300, 300, 300, 300, 300}}; //world 8

    /// <summary>
    /// Holds problem indices, one per star; CreateRandomProblem reads the entry at the current star
    /// count.
    /// </summary>
    static List<int> randArr;

    public override void StartMode()
    {
        Game.instance.helpButton.SetActive(false);

        Board.Clean();
        Game.instance.CleanFire();
        Game.numMove = 0;
        CountDownTime.countDown.gameObject.SetActive(true);
        CountDownTime.Reset(timeLimits[Levels.numWorld, Game.numLevelPackage]);
        TimeTrialStars.timeTrialStars.gameObject.SetActive(true);
        TimeTrialStars.Reset();
        CreateRandomArraySpace();
        GetReady.GetReadyStart();
    }

    public override void Success()
    {
        Game.paused = true;
        Game.piecesActive = false;
        PieceAndMonster.instance.AnimatePiece();

        TimeTrialStars.AddStar();
        // The star just added is counted, so the last required success wins instead of loading
        // another problem.
        if(TimeTrialStars.numStars == Globals.TimeTrialNumProblems)
        {
            Sounds.WinSound();
            SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
            GameButtons.instance.Invoke("TimeTrialFinishedLoad", 2);
            Game.instance.UpdateAll();
        }else
        {
            CreateRandomProblem();
        }
    }

    public override void Lose()
    {
        SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars); 
        GameButtons.instance.Invoke("TimeTrialFinishedLoad", 3);
    }

    public override void Mistake()
    {

    }

    /// <summary>
    /// Draws distinct indices that Files marks as Puzzles, retrying on repeats.
    /// </summary>
    internal static void CreateRandomArray()
    {
        randArr = new List<int>();
        for (int i = 0; i < Globals.TimeTrialNumProblems; i++)
        {
            int n = Random.Range(0, Files.GetNumProblems());
            while (randArr.Contains(n) || Files.GetMode(n) != "Puzzles")
            {
                n = Random.Range(0, Files.GetNumProblems());
            }
            randArr.Add(n);
        }
    }

    /// <summary>
    /// Splits the problem list into TimeTrialNumProblems consecutive ranges and draws one index
    /// from each, so the picks are distinct and in ascending order. With too few problems, randArr
    /// stays empty.
    /// </summary>
    internal static void CreateRandomArraySpace()
    {
        randArr = new List<int>();
        int numProblems = Files.GetNumProblems();
        if(numProblems < Globals.TimeTrialNumProblems)
        {
            Debug.LogError("not enough problems for test");
            return;
        }
        int remainder = numProblems % Globals.TimeTrialNumProblems;
        //e.g numProblems = 152, remainder = 2, baseSize = 15 so we have 2 ranges of size 16 and 8 of 15.
        int baseSize = (numProblems - remainder) / Globals.TimeTrialNumProblems;
        int counter = 0;
        for (int i = 0; i < Globals.TimeTrialNumProblems; i++)
        {
            int n = baseSize;
            if(i < remainder)
            {
                n++;
            }
            // Integer Random.Range excludes its upper end; in the 152-problem example the first
            // pick comes from 0..15 and the third from 32..46.
            int prob = Random.Range(counter, counter + n);
            randArr.Add(prob);
            counter += n;
        }
    }

    internal static void CreateRandomProblem()
    {
        // The star count selects the entry, so each success moves one problem forward; then the
        // board and first move are loaded from Files.
        Game.numLevel = randArr[TimeTrialStars.numStars]; 
        Game.numMove = 0;
        Board.Clean();
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        Files.ReadMoveFromFile(Files.GetMove(Game.numLevel, Game.numMove), string.Empty);
        Game.numMoves = Files.GetNumMoves(Game.numLevel);
        Game.piecesActive = true;
        Game.paused = false;
    }
}
