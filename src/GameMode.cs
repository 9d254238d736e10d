/*
 * Base class for game modes: every hook is an empty virtual for subclasses to override, and
 * IsPieceMovedRight accepts any move unless a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMode 
{
    public string name;
    public GameMode()
    {
    }
    
    public virtual void StartMode()
    {
    }
    public virtual void Success()
    {
    }
    public virtual void Lose()
    {
    }
    public virtual bool IsPieceMovedRight(Piece piece, int newX, int newY)
    {
        
        return true;
    }
    public virtual void PieceMoved(Piece piece, int newX, int newY)
    {

    }
    public virtual void FinishPieceMoved()
    {

    }
    public virtual void Mistake()
    {
        
    }
    
}
