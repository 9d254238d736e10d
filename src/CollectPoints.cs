/*
 * Runs a level in which the player captures pieces within a move limit until their summed values
 * reach the level's point target. StartMode loads the position, the move limit and the target, and
 * resets the points slider. PieceMoved adds each captured piece's value, then either ends the
 * level with Success or spends a move. Success always saves 3 stars. Lose saves the stars earned
 * from the share of points collected, or loads the lose screen when that share gives none.
 */
using UnityEngine;

public class CollectPoints : GameMode
{
    public static int numPoints;
    public static int numPointsCollected;
    public string name = "CollectPoints";
    public override void StartMode()
    {
        PointsSlider.slider.gameObject.SetActive(true);
        CountDownMoves.countDown.gameObject.SetActive(true);
        StarsCounter.counter.gameObject.SetActive(true);
        Game.instance.helpButton.SetActive(true);
        Board.Clean();
        Game.instance.CleanFire();
        Files.ReadBoardFromFile(Files.GetPosition(Game.numLevel));
        CountDownMoves.Reset(Files.GetLimitNumMoves(Game.numLevel));
        numPoints = Files.GetNumPoints(Game.numLevel);
        numPointsCollected = 0;
        PointsSlider.slider.Reset(0, numPoints, 5f);
        Game.paused = false;
        Game.piecesActive = true;

    }

    public override void Success()
    {
        Game.paused = true;
        Game.piecesActive = false;
        PieceAndMonster.instance.AnimatePiece();
        Sounds.instance.Play(Sounds.instance.winSound);
        Game.numStars = 3;
        SaveLoad.savedUser.CompletedLevel(Levels.numWorld, Game.numLevelPackage, Game.numLevel, Game.numStars);
        GameButtons.instance.Invoke("CompleteLoad", 2);
        Game.instance.UpdateAll();
    }

    public override void Lose()
    {
        Game.numStars = CalculateStars();
        // Any star at all counts as completing the level.
        if (Game.numStars > 0)
        {
            SaveLoad.savedUser.CompletedLevel(Levels.numWorld, Game.numLevelPackage, Game.numLevel, Game.numStars);
            GameButtons.instance.Invoke("CompleteLoad", 2);
        }
        else
        {
            GameButtons.instance.Invoke("LoseLoad", 2);
        }
    }
    public static int CalculateStars()
    {
        // Multiplying by 1f forces float division. Example: 6 of 10 points gives 0.6, which
        // Globals.CalculateStars turns into a star count.
        float relation = 1f * numPointsCollected / numPoints;
        return Globals.CalculateStars(relation);
    }   

    public override void PieceMoved(Piece piece, int newX, int newY)
    {
        // The captured piece's value is read and its object removed before MoveCellObject places
        // the moving piece on that cell.
        if (!Board.CellIsFree(newX, newY))
        {
            numPointsCollected += Globals.GetPieceValue(Board.boardArray[newX, newY].GetComponent<Piece>().piece);
            PointsSlider.slider.UpdateSlider(numPointsCollected);
            Board.RemoveCellObject(newX, newY);
            ParticleManager.particleManager.CreateTakePieceParticle(newX, newY, false, true);          
        }
        else
        {

        }


        Board.MoveCellObject(piece, newX, newY);

        // Reaching the points ends the level without spending the move, so its last move can't
        // also lose it.
        if (numPointsCollected >= numPoints)
        {
            Success();
        }
        else
        {
            CountDownMoves.countDown.Moved();
        }
    }
}
