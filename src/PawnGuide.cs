/*
 * Marks a pawn's forward steps, its diagonal captures and, for white pawns, en-passant cells.
 */
using UnityEngine;

public class PawnGuide : IGuide
{
    public void Create(int column, int row, string color)
    {
        int dir;
        // White pawns advance toward row 0 (row - 1), and black pawns toward row 7.
        if (color == "White") dir = 1;  else dir = -1;
        if (Board.InRange(row - dir) && Board.CellIsFree(column, row - dir))
        {
            Guide.AddCell(column, row - dir);
            // The double step from row 6 (white) or row 1 (black) is nested inside the single-step
            // check, so a blocked first cell also blocks it.
            if ((dir == 1 && row == 6) || (dir == -1 && row == 1))
            {
                if (Board.InRange(row - 2*dir) && Board.CellIsFree(column, row - 2 * dir))
                {
                    Guide.AddCell(column, row - 2*dir);
                }
            }
        }
        if (Board.InRange(column + 1) && Board.InRange(row - dir) 
          && Board.CellCanBeEaten(column + 1, row - dir, color))
        {
            Guide.AddCell(column + 1, row - dir);
        }
        if (Board.InRange(column - 1) && Board.InRange(row - dir) 
          && Board.CellCanBeEaten(column - 1, row - dir, color))
        {
            Guide.AddCell(column - 1, row - dir);
        }
        // En passant for white on row 3: the side cell must hold a capturable Pawn and the cell
        // behind it must be free. Example: a white pawn at (4,3), a black pawn at (5,3) and a free
        // (5,2) marks (5,2).
        if (Board.InRange(column + 1) && color == "White" && row==3
          && Board.CellIsFree(column + 1, row - 1) && Board.CellCanBeEaten(column + 1, row, color))
        {
            Piece piece = Board.GetPiece(new Vector2(column + 1, row));
            if (piece != null && piece.piece == "Pawn")
            {
                Guide.AddCell(column + 1, row - 1);
            }
        }
        if (Board.InRange(column - 1) && color == "White" && row == 3 
          && Board.CellIsFree(column - 1, row - 1) && Board.CellCanBeEaten(column - 1, row, color))
        {
            Piece piece = Board.GetPiece(new Vector2(column - 1, row));
            if (piece != null && piece.piece == "Pawn")
            {
                Guide.AddCell(column - 1, row - 1);
            }
        }
    }
}
