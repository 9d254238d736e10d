/*
 * Marks the cells a bishop can reach by walking the four diagonals from its cell. Each ray adds
 * free cells, adds the first capturable cell and then stops, and stops before any cell that is
 * neither free nor capturable.
 */
using UnityEngine;

public class BishopGuide : IGuide
{
    public void Create(int column, int row, string color)
    {
        // This is the up-left ray, with column and row both decreasing; the other three loops
        // differ only in step signs and bounds. Example from (2,5): (1,4), then (0,3).
        for (int k = column - 1, r = row - 1; k >= 0 && r >= 0; r--, k--)
        {
            if (Board.CellIsFree(k, r) || Board.CellCanBeEaten(k, r, color))
            {
                Guide.AddCell(k, r);
                if (!Board.CellIsFree(k, r)) break;
            }
            else break;
        }
        for (int k = column + 1, r = row - 1; k < 8 && r >= 0; k++, r--)
        {
            if (Board.CellIsFree(k, r) || Board.CellCanBeEaten(k, r, color))
            {
                Guide.AddCell(k, r);
                if (!Board.CellIsFree(k, r)) break;
            }
            else break;
        }
        for (int k = column - 1, r = row + 1; k >= 0 && r < 8; k--, r++)
        {
            if (Board.CellIsFree(k, r) || Board.CellCanBeEaten(k, r, color))
            {
                Guide.AddCell(k, r);
                if (!Board.CellIsFree(k, r)) break;
            }
            else break;
        }
        for (int k = column + 1, r = row + 1; k < 8 && r < 8; k++, r++)
        {
            if (Board.CellIsFree(k, r) || Board.CellCanBeEaten(k, r, color))
            {
                Guide.AddCell(k, r);
                if (!Board.CellIsFree(k, r)) break;
            }
            else break;
        }
    }
}
