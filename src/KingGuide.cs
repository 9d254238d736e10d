/*
 * Marks the neighbouring cells of a king that are free or capturable, plus castling targets for a
 * white king on its home cell.
 */
using UnityEngine;

public class KingGuide : IGuide
{
    public void Create(int column, int row, string color)
    {
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // InRange is checked on both coordinates, so a king on the edge skips off-board
                // neighbours.
                if (Board.InRange(column + x) && Board.InRange(row + y))
                {
                    if (Board.CellIsFree(column + x, row + y) || Board.CellCanBeEaten(column + x, row + y, color))
                    {
                        Guide.AddCell(column + x, row + y);
                    }
                }
            }
        }
        // From (4,7), a white rook at (7,7) adds (6,7), and a white rook at (0,7) adds (2,7).
        if (color == "White" && column == 4 && row == 7)
        {
            Piece pieceToRight = Board.GetPiece(new Vector2(column + 3, row));
            if (pieceToRight!=null && pieceToRight.piece=="Rook" && pieceToRight.color=="White")
            {
                Guide.AddCell(column + 2, row);
            }
            Piece pieceToLeft = Board.GetPiece(new Vector2(column - 4, row));
            if(pieceToLeft != null && pieceToLeft.piece == "Rook" && pieceToLeft.color == "White")
            {
                Guide.AddCell(column - 2, row);
            }
        }
    }
}
