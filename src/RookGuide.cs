/*
 * Marks a rook's reachable cells along the four orthogonal rays. Each ray adds free cells, adds
 * the first capturable cell and then stops, and stops before a blocked one.
 */
using UnityEngine;

public class RookGuide : IGuide
{
    public void Create(int column, int row, string color)
    {
        // This is the leftward ray; the others go right, toward row 0 and toward row 7, with the
        // same stopping rule. Example from (3,3) with a capturable piece at (1,3): (2,3), then
        // (1,3).
        for (int c = column - 1; c >= 0; c--)
        {
            if (Board.CellIsFree(c, row) || Board.CellCanBeEaten(c, row, color))
            {
                Guide.AddCell(c, row);
                if (!Board.CellIsFree(c, row)) break;
            }
            else break;
        }
        for (int c = column + 1; c < 8; c++)
        {
            if (Board.CellIsFree(c, row) || Board.CellCanBeEaten(c, row, color))
            {
                Guide.AddCell(c, row);
                if (!Board.CellIsFree(c, row)) break;
            }
            else break;
        }
        for (int r = row - 1; r >= 0; r--)
        {
            if (Board.CellIsFree(column, r) || Board.CellCanBeEaten(column, r, color))
            {
                Guide.AddCell(column, r);
                if (!Board.CellIsFree(column, r)) break;
            }
            else break;
        }
        for (int r = row + 1; r < 8; r++)
        {
            if (Board.CellIsFree(column, r) || Board.CellCanBeEaten(column, r, color))
            {
                Guide.AddCell(column, r);
                if (!Board.CellIsFree(column, r)) break;
            }
            else break;
        }
    }
}
