/*
 * Runs an untimed series of randomly picked boards on which the player must capture every monster.
 * StartMode resets the star counter, picks one problem index per round and loads the first board
 * at once, with no countdown. PieceMoved records captures, and FinishPieceMoved lets the remaining
 * monsters act and calls Success once captures equal the monster total. Success adds a star and
 * loads the next board until the last round saves the run. All state is static and shared.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class EatAll2 : GameMode
{
    /// <summary>
    /// Grows whenever a type 5 monster spawns a copy, so the win target can rise during a board.
    /// </summary>
    public static int numMonsters;
    public static int monstersEated;
    public static string limit;
    public static int timeLimit;
    public static int movesLimit; 
    public static bool monsterEated;
    public static Piece piece;
    public static int newX;
    public static int newY;
    
    static List<int> randArr;
    public EatAll2()
    {
    }
    public override void StartMode()
    {
        Game.instance.helpButton.SetActive(false);
        Board.Clean(); 
        Game.instance.CleanFire();
        
        TimeTrialStars.timeTrialStars.gameObject.SetActive(true);
        TimeTrialStars.Reset();
        CreateRandomArraySpace();
        // The first board is loaded immediately, so pieces are active as soon as the mode starts.
        CreateRandomProblem();
    }
    public override void Success()
    {
        Game.paused = true;
        Game.piecesActive = false;
        PieceAndMonster.instance.AnimatePiece();
        TimeTrialStars.AddStar();
        // The win sound plays only when the final round is cleared, not after each board.
        if (TimeTrialStars.numStars == Globals.TimeTrialNumProblems)
        {
            Sounds.instance.Play(Sounds.instance.winSound);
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
        SaveLoad.savedUser.CompletedTimeTrial(Levels.numWorld, Game.numLevelPackage, TimeTrialStars.numStars);
        GameButtons.instance.Invoke("TimeTrialFinishedLoad", 3);
    }
    public static int CalculateStars()
    {
        // Fraction captured: for example, 2 of 8 monsters gives 0.25 before Globals.CalculateStars
        // converts it. A zero total yields NaN or infinity in float division rather than an
        // exception.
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
        // Monsters act before the win test, so a spawn this turn raises numMonsters and delays
        // Success until the new monster is captured too.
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
        // The monster list is built before any monster acts, so monsters moved or spawned in this
        // pass are not processed again until the next move.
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
            Debug.Log(mon.monster);
            switch (mon.monster)
            {
                case 0:
                    break;
                case 1:
                    // Gathers the in-range free cells in the 3 by 3 block around the monster and
                    // moves it to one picked uniformly. With none free, it stays put.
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
                case 5:
                    // A type 5 monster spawns a copy of its own type and colour on a random free
                    // neighbouring cell after every move, with no capture or chance condition.
                    // Each spawn raises numMonsters and the slider maximum.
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
                        Board.instance.AddMonster((int)newPos.x, (int)newPos.y, mon.monster, mon.color);
                        numMonsters++;
                        PointsSlider.slider.UpdateMaxSlider(numMonsters);
                    }
                   
                    
                    break;
                case 3:
                    
                    break;
                
                case 4:
                    break;
                case 2: 
                    break;
            }
        }
    }
     
    internal static void CreateRandomArraySpace()
    {
        randArr = new List<int>();
        int numProblems = Files.GetNumProblems();
        // With fewer problems than rounds, an error is logged and randArr stays empty.
        if(numProblems<Globals.TimeTrialNumProblems)
        {
            Debug.LogError("not enough problems for test");
            return;
        }
        // Groups the problems into consecutive ranges and takes one random index per range, giving
        // distinct ascending picks. For example, 12 problems with TimeTrialNumProblems of 5 give
        // remainder 2 and base size 2; sizes 3, 3, 2, 2, 2 start at 0, 3, 6, 8, 10.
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
        // TimeTrialStars.numStars picks the entry, so each success advances to the next chosen
        // problem.
        Game.numLevel = randArr[TimeTrialStars.numStars];
        Board.Clean();
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        monstersEated = 0;
        numMonsters = Board.GetNumMonsters();
        Game.piecesActive = true;
        Game.paused = false;
    }
}
