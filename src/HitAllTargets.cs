/*
 * Runs a single level in which the player scores by giving check, with each checked position
 * counting as one target hit. StartMode loads the level, counts the targets and sets either a move
 * limit or a time limit. FinishPieceMoved adds hits and calls Success once the total is reached,
 * while Lose awards partial stars by the fraction of targets hit.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//Type Lose - with stars
public class HitAllTargets : GameMode
{
    public static int numTargets;
    public static int numTargetsHit;
    public static string limit;
    public static int timeLimit;
    public static int movesLimit;

    public HitAllTargets()
    {
    }
    public override void StartMode()
    {
        Board.Clean();    
        Game.instance.CleanFire();
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        numTargetsHit = 0;
        numTargets = Board.GetNumTargets();
        
        float time = Files.GetTime(Game.numLevel);
        int maxMoves = Files.GetLimitNumMoves(Game.numLevel);
        // A time of 0 selects a move limit and starts play at once; otherwise the timer is used,
        // and the game stays paused behind the ready prompt.
        if (time == 0)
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
        PointsSlider.slider.gameObject.SetActive(true); 
        PointsSlider.slider.Reset(0, numTargets, 1.5f);
    }
    public override void Success()
    {
        Game.paused = true;
        Game.piecesActive = false;
        PieceAndMonster.instance.AnimatePiece();
        Sounds.instance.Play(Sounds.instance.winSound);
        Game.numStars = 3;       
        SaveLoad.savedUser.CompletedLevel(Levels.numWorld, Game.numLevelPackage, Game.numLevel, Game.numStars); 
        GameButtons.instance.Invoke("CompleteLoad", 2f);
        Game.instance.UpdateAll();
    }
    public override void Lose()
    {
        // Does nothing once every target is hit, since Success has already scored the level.
        if (numTargetsHit < numTargets)
        {
            Game.piecesActive = false;
            Game.paused = true;
            Game.numStars = CalculateStars();
            // Zero stars sends the player to the lose screen without saving; any star saves the
            // level as completed.
            if (Game.numStars > 0)
            {
                SaveLoad.savedUser.CompletedLevel(Levels.numWorld, Game.numLevelPackage, Game.numLevel, Game.numStars);
                GameButtons.instance.Invoke("CompleteLoad", 2f);
            }
            else
            {
                GameButtons.instance.Invoke("LoseLoad", 2f);
                
            }
        }
        
        
    }
    public static int CalculateStars()
    {
        // For example, 3 of 4 targets hit gives 0.75, which Globals.CalculateStars maps to stars.
        float percent = (1f * numTargetsHit) / numTargets;
        return (Globals.CalculateStars(percent));
    }
    public override void PieceMoved(Piece piece, int newX, int newY)
    {
        Board.MoveCellObject(piece, newX, newY);
        bool isPromotion = PlayChess.Promotion(piece, piece.x, piece.y, newX, newY);
        if (!isPromotion)
        {
            FinishPieceMoved();
        }
    }
    public override void FinishPieceMoved()
    {
        if (Guide.IsCheck())
        {

            List<int[]> posChecks = Guide.GetCheck();
            ParticleManager.particleManager.CreateChecks(posChecks, true);
            // Each check from a single move adds a hit, so one move can raise the count by more
            // than one.
            numTargetsHit = numTargetsHit+posChecks.Count;
           PointsSlider.slider.UpdateSlider(numTargetsHit);
        }
         // Extra checks on the final move may push the count past the target; they still end the level.
         if (numTargetsHit >= numTargets)
        {
            Success();
        }
        if (limit=="Moves")
        {
            CountDownMoves.countDown.Moved();
        }
    }
}
