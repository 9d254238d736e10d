/*
 * Makes each guide marker clickable: a click clears the selection and moves the selected piece to
 * this marker's cell.
 */
using UnityEngine;

public class GuideObject : MonoBehaviour
{
    public int x;
    public int y;
    public Sprite guideKingdom;
    public Sprite guideWater;
    public Sprite guideSpace;

    void Awake()
    {
        // World 1 uses guideSpace and world 2 uses guideWater; other worlds keep the prefab's
        // sprite.
        if (Globals.numWorld == 1)
        {
            GetComponent<SpriteRenderer>().sprite = guideSpace;
        }
        else if (Globals.numWorld == 2)
        {
            GetComponent<SpriteRenderer>().sprite = guideWater;
        }
    }
    void OnMouseUpAsButton()
    {
        if (Board.instance.isClickedCell)
        {
            Piece piece = Board.GetPiece(Board.instance.clickedCell);
            Board.instance.isClickedCell = false;
            piece.MoveToCellHuman(x, y, 10);
        }
    }
}
