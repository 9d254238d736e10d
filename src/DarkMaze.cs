/*
 * Runs a timed series of randomly picked boards on which the player must capture every "Cup" item.
 * StartMode resets the board, countdown and star counter and fills randArr with one problem index
 * per round. CreateRandomProblem then loads the board at the index for the current star count.
 * Capturing the last cup calls Success, which adds a star and loads the next board or, after the
 * final round, saves the result and schedules the finish screen. All fields are static, so every
 * instance shares them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class DarkMaze : GameMode
{
    public static string limit;
    public static int timeLimit;
    public static int movesLimit; 
    public static int numCups;
    /// <summary>
    /// Problem indexes chosen for the current run, one per round, read by TimeTrialStars.numStars.
    /// </summary>
    static List<int> randArr;
    public DarkMaze()
    {
    }
    public override void StartMode()
    {
        Game.instance.helpButton.SetActive(false);
        Game.instance.retryButton.SetActive(true);
        Board.Clean();
        Game.instance.CleanFire();
        Game.numStars = 0;
        HideGuides();
        CountDownTime.countDown.gameObject.SetActive(true);
        CountDownTime.Reset(TimeTrial.timeLimits[Levels.numWorld, Game.numLevelPackage]);
        TimeTrialStars.timeTrialStars.gameObject.SetActive(true);
        TimeTrialStars.Reset();
        CreateRandomArraySpace();
        GetReady.GetReadyStart();
        
    }
    private void HideGuides()
    {
        GameObject[,] guideArray = Guide.guideArray;
        // Loops over a fixed 8 by 8 range, so Guide.guideArray must be at least that size in both
        // dimensions.
        for (int j = 0; j < 8; j++)
        {
            for (int i = 0; i < 8; i++)
            {
                guideArray[i, j].GetComponent<SpriteRenderer>().enabled = false;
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
        // AddStar runs before this comparison, so the count already includes the board just
        // cleared.
        if (TimeTrialStars.numStars == Globals.TimeTrialNumProblems)
        {
            SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
            GameButtons.instance.Invoke("TimeTrialFinishedLoad", 2);
            Game.instance.UpdateAll();

        }
        else
        {
            CreateRandomProblem();
        }
    }
    public override void Lose()
    {
        // Saves the stars earned so far in the run, then opens the finish screen after three
        // seconds.
        SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
        GameButtons.instance.Invoke("TimeTrialFinishedLoad", 3);
    }
    public override void PieceMoved(Piece piece, int newX, int newY)
    {
        PlayChess.Castling(piece, piece.x, piece.y, newX, newY);
        if (!Board.CellIsFree(newX, newY))
        {
            Board.RemoveCellObject(newX, newY);
            ParticleManager.particleManager.CreateTakePieceParticle(newX, newY, true, true);
            numCups--;
            // On the last cup, Success runs and the method returns before MoveCellObject and
            // FinishPieceMoved.
            if (numCups == 0)
            {
                Success();
                return;
            }
        }
        Board.MoveCellObject(piece, newX, newY);
        bool isPromotion = PlayChess.Promotion(piece, piece.x, piece.y, newX, newY);
        if (!isPromotion)
        {
            FinishPieceMoved();
        }
    }
    public override void FinishPieceMoved()
    {
        if (limit == "Moves")
        {
            CountDownMoves.countDown.Moved();
        }
    }
    internal static void CreateRandomArraySpace()
    {
        randArr = new List<int>();
        int numProblems = Files.GetNumProblems();
        // With fewer problems than rounds, an error is logged and randArr stays empty.
        if (numProblems < Globals.TimeTrialNumProblems)
        {
            Debug.LogError("not enough problems for test");
            return;
        }
        // Splits the problems into TimeTrialNumProblems consecutive groups and picks one random
        // index in each, so the picks are distinct and ascending. For example, 23 problems with
        // TimeTrialNumProblems of 5 give remainder 3 and base size 4. The groups then have sizes
        // 5, 5, 5, 4, 4 and start at 0, 5, 10, 15, 19; the int Random.Range excludes its upper
        // bound.
        int remainder = numProblems % Globals.TimeTrialNumProblems;
        int numIndexesInGroup = (numProblems - remainder) / Globals.TimeTrialNumProblems;
        int start = 0;
        for (int i = 0; i < Globals.TimeTrialNumProblems; i++)
        {
            int num = numIndexesInGroup;
            if (i < remainder)
                num = num + 1;
            int randIndex = start + UnityEngine.Random.Range(0, num);
            randArr.Add(randIndex);
            start = start + num;
        }
       
    }
    internal static void CreateRandomProblem()
    {
        DarkBoard.Hide();
        // Stars count solved rounds, so after n successes the n-th entry of randArr is loaded;
        // CreateRandomArraySpace must have run first.
        Game.numLevel = randArr[TimeTrialStars.numStars];
        Game.numMove = 0;
        Board.Clean();
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        numCups = 0;
        GameObject objectPiece;
        GameObject[,] boardArray = Board.boardArray;
        int count1 = boardArray.GetLength(0);
        int count2 = boardArray.GetLength(1);
        for (int i = 0; i < count1; i++)
        {
            for (int j = 0; j < count2; j++)
            {
                objectPiece = boardArray[i, j];
                if (objectPiece != null)
                    if (objectPiece.GetComponent<Item>() != null)
                        if (objectPiece.GetComponent<Item>().item == "Cup")
                        {
                            numCups++;
                        }
            }
        }

        GameObject objectObj;
        GameObject[,] boardArray2 = Board.boardArray;
        int count3 = boardArray2.GetLength(0);
        int count4 = boardArray2.GetLength(1);
        for (int k = 0; k < count3; k++)
        {
            for (int m = 0; m < count4; m++)
            {
                objectObj = boardArray2[k, m];
                if (objectObj != null)
                    if (objectObj.GetComponent<Item>() != null)
                        if (objectObj.GetComponent<Item>().item != "Cup")
                        {
                            // Every item that is not a cup is moved to the Default sorting layer.
                            objectObj.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                        }
            }
        }
        Game.piecesActive = true;
        Game.paused = false;

    }

}
