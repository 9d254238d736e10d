/*
 * Runs a timed series of randomly picked boards on which the player must capture every monster.
 * CreateRandomArraySpace picks one problem index per round, and CreateRandomProblem loads the
 * board for the current star count and resets the capture counters. Each move goes through
 * PieceMoved, which records a capture, then FinishPieceMoved, which lets the remaining monsters
 * act and calls Success once captures equal the monster total. State lives in static fields shared
 * by all instances.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class EatAll : GameMode
{
    /// <summary>
    /// Total monsters on the current board; it grows when a type 555 monster spawns a copy, which
    /// raises the win target.
    /// </summary>
    public static int numMonsters;
    public static int monstersEated;
    public static string limit;
    public static int timeLimit;
    public static int movesLimit; 
    /// <summary>
    /// True when the last move captured something; MonstersSpecialAbility receives it to decide
    /// whether spawning may happen.
    /// </summary>
    public static bool monsterEated;
    public static Piece piece;
    public static int newX;
    public static int newY;
    
    static List<int> randArr;
    public EatAll()
    {
    }
    public override void StartMode()
    {
        Game.instance.helpButton.SetActive(false);
        Board.Clean(); 
        Game.instance.CleanFire();
        
        CountDownTime.countDown.gameObject.SetActive(true);
        CountDownTime.Reset(TimeTrial.timeLimits[Levels.numWorld, Game.numLevelPackage]);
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
        Sounds.WinSound();
        if (TimeTrialStars.numStars == Globals.TimeTrialNumProblems)
        {
            SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars); 
            GameButtons.instance.Invoke("TimeTrialFinishedLoad", 2f); 
            Game.instance.UpdateAll();

        }
        else
        {
            CreateRandomProblem();
        }
    }
    public override void Lose()
    {
        SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
        GameButtons.instance.Invoke("TimeTrialFinishedLoad", 3);
    }
    public static int CalculateStars()
    {
        // Fraction of monsters captured: for example, 3 of 4 gives 0.75 before
        // Globals.CalculateStars turns it into stars. With numMonsters at 0, the float division
        // gives NaN or infinity instead of throwing.
        float percent = (1f * monstersEated) / numMonsters;
        return (Globals.CalculateStars(percent));
    }
    public override void PieceMoved(Piece p, int nX, int nY)
    {
        piece = p;
        newX = nX;
        newY = nY;
        if (!Board.CellIsFree(newX, newY))
        {
            Board.RemoveCellObject(newX, newY);
            ParticleManager.particleManager.CreateTakePieceParticle(newX, newY, false, true);
            monstersEated++; 
            monsterEated = true;
        }
        else
        {
            monsterEated = false;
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
        // Abilities run before the win test, so a spawn this turn raises numMonsters, and the
        // equality check fails until the new monster is also captured.
        MonstersSpecialAbility(monsterEated);
        if(numMonsters == monstersEated)
        {
            Success();
        }
        if (limit == "Moves")
        {
            CountDownMoves.countDown.Moved();
        }
    }
    static void MonstersSpecialAbility(bool monsterEated)
    {
        // Monsters are collected before any of them act, so a monster moved or spawned in this
        // pass is not handled again in the same pass.
        List<GameObject> monsterPieces = new List<GameObject>();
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
                    if (objectPiece.GetComponent<Monster>() != null)
                    {
                        monsterPieces.Add(objectPiece);
                    }
            }
        }
        foreach (GameObject o in monsterPieces)
        {
            Monster mon = o.GetComponent<Monster>();
            switch (mon.monster)
            {
                case 4:
                    
                    break;
                case 5:
                    // Collects every in-range free cell in the 3 by 3 block centred on the
                    // monster. The monster then moves to one chosen uniformly, or stays put if
                    // none is free.
                    List<Vector2> allSpaces = new List<Vector2>();
                    int xPos = mon.x;
                    int yPos = mon.y;
                    for(int i = -1; i<=1; i++)
                    {
                        for (int j = -1; j<=1; j++)
                        {
                            if (Board.InRange(xPos+i) && Board.InRange(yPos+j) && Board.CellIsFree(xPos+i, yPos+j))
                                {
                                    allSpaces.Add(new Vector2(xPos + i, yPos + j));
                                }
                        }
                    }
                    if (allSpaces.Count>0)
                    {
                        Vector2 newPos = allSpaces[UnityEngine.Random.Range(0, allSpaces.Count)];
                        mon.MoveToCellComputer((int)newPos.x, (int)newPos.y);
                    }
                    
                    break;
                case 555:
                    // Spawning needs a move without a capture and then a one-in-three roll, since
                    // the int Range(1, 4) yields 1, 2 or 3.
                    if (!monsterEated && UnityEngine.Random.Range(1,4)==1)
                    {
                        List<Vector2> allSpaces2 = new List<Vector2>();
                        int xPos2 = mon.x;
                        int yPos2 = mon.y;
                        for (int i = -1; i <= 1; i++)
                        {
                            for (int j = -1; j <= 1; j++)
                            {
                                if (Board.InRange(xPos2 + i) && Board.InRange(yPos2 + j) && Board.CellIsFree(xPos2 + i, yPos2 + j))
                                {
                                    allSpaces2.Add(new Vector2(xPos2 + i, yPos2 + j));
                                }
                            }
                        }
                        if (allSpaces2.Count > 0)
                        {
                            Vector2 newPos = allSpaces2[UnityEngine.Random.Range(0, allSpaces2.Count)];
                            // The copy keeps the parent's type and colour, and the slider maximum
                            // follows the new total.
                            Board.instance.AddMonster((int)newPos.x, (int)newPos.y, mon.monster, mon.color);
                            numMonsters++;
                            PointsSlider.slider.UpdateMaxSlider(numMonsters);
                        }
                    }
                    
                    break;
                
                case 666:
                    
                    break;

                case 777:
                    break;
                case 888:
                    break;
            }
        }
    }
    
    

    internal static void CreateRandomArraySpace()
    {
        randArr = new List<int>();
        int numProblems = Files.GetNumProblems();
        // Too few problems logs an error and leaves randArr empty.
        if(numProblems<Globals.TimeTrialNumProblems)
        {
            Debug.LogError("not enough problems for test");
            return;
        }
        // Splits the problems into consecutive groups, one per round, and picks one random index
        // in each, so the picks are distinct and ascending. For example, 23 problems with
        // TimeTrialNumProblems of 5 give remainder 3 and base size 4; group sizes 5, 5, 5, 4, 4
        // start at 0, 5, 10, 15, 19.
        int remainder = numProblems%Globals.TimeTrialNumProblems;
        int numIndexesInGroup = (numProblems - remainder)/Globals.TimeTrialNumProblems;
        int start = 0;
        for (int i = 0; i<Globals.TimeTrialNumProblems; i++)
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
        // After n successes the n-th entry of randArr is loaded, so CreateRandomArraySpace must
        // run first.
        Game.numLevel = randArr[TimeTrialStars.numStars];
        Board.Clean();
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        monstersEated = 0;
        // Counters are reset for each board, so the win test in FinishPieceMoved compares against
        // this board alone.
        numMonsters = Board.GetNumMonsters();
        Game.piecesActive = true;
        Game.paused = false;
    }
    
}
