/*
 * Runs a single level in which the player must capture every "Cup" item, with an optional move
 * limit or time limit. StartMode loads the board, counts the cups and chooses the limit.
 * PieceMoved decrements the count on each capture and calls Success at zero, which awards three
 * stars and saves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//Type Lose - no stars
public class Maze : GameMode
{
    public static string limit;
    public static int timeLimit;
    public static int movesLimit; 
    public static int numCups;
    public Maze()
    {
    }
    public override void StartMode()
    {
        Game.instance.retryButton.SetActive(true);
        Board.Clean(); 
        Game.instance.CleanFire();
        Game.numStars = 0;
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        // Reset before counting so that cups from a previous board are not included.
        numCups = 0;
        GameObject objectPiece;
        GameObject[,] boardArray = Board.boardArray;
        int count1 = boardArray.GetLength(0);
        int count2 = boardArray.GetLength(1);
        for (int i = 0; i<count1;i++)
        {
            for (int j = 0; j<count2; j++)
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

        float time = Files.GetTime(Game.numLevel);
        int maxMoves = Files.GetLimitNumMoves(Game.numLevel);
        // With neither limit set, the limit is empty and play is free. A move limit applies only
        // when time is 0; any nonzero time uses the timer even if a move count is also stored.
        if (time == 0 && maxMoves == 0)
        {
            limit = ""; 
            Game.paused = false;
            Game.piecesActive = true;
        }
        else
        if (time==0)
        {
            limit = "Moves";
            CountDownMoves.countDown.gameObject.SetActive(true); 
            CountDownMoves.Reset(maxMoves);
            Game.paused = false;
            Game.piecesActive = true;
        }
        else
        {
            limit = "Time";
            CountDownTime.countDown.gameObject.SetActive(true); 
            CountDownTime.Reset(time);
            Game.paused = true; 
            GetReady.GetReadyStart();
            
        }
       
    }
    public override void Success()
    {
        Game.paused = true;
        Game.piecesActive = false;
        PieceAndMonster.instance.AnimatePiece();
        Sounds.instance.Play(Sounds.instance.winSound);
        Game.numStars = 3;       
        SaveLoad.savedUser.CompletedLevel(Levels.numWorld, Game.numLevelPackage, Game.numLevel, Game.numStars); 
        GameButtons.instance.Invoke("CompleteLoad", 0.5f); 
        Game.instance.UpdateAll();
    }
    public override void Lose()
    {
        // Success sets numStars to 3, so a loss reported after a win is ignored.
        if (Game.numStars != 3)
        {
            Game.numStars = 0;
            GameButtons.instance.Invoke("LoseLoad", 0.5f);
            
        }
        
    }
    public override void PieceMoved(Piece piece, int newX, int newY)
    {
        // Castling runs first, using the piece's position before the move.
        PlayChess.Castling(piece, piece.x, piece.y, newX, newY);
     
        // Any occupied destination is treated as a cup and removed.
        if (!Board.CellIsFree(newX, newY))
        {
            Board.RemoveCellObject(newX, newY);
            numCups--;
            if (numCups == 0)
            {
                Success();
            }
            Sounds.instance.Play(Sounds.instance.winSound);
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
        // Only a move limit counts moves; with a time limit or no limit, nothing is updated here.
        if (limit == "Moves")
        {
            CountDownMoves.countDown.Moved();
        }
    }
    
}
