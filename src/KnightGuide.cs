/*
 * Marks the cells a knight can jump to that are on the board and either free or capturable.
 */
using UnityEngine;

public class KnightGuide : IGuide
{
    public void Create(int column, int row, string color)
    {
        // The two arrays are read in pairs: k = 0 gives offset (1, 2), and the eight pairs are
        // distinct.
        int[] rjump = { 1, 2, -2, -1, -1, 2, -2, 1 };
        int[] ujump = { 2, 1, -1, -2, 2, -1, 1, -2 }; 
        for (int k = 0; k < 8; k++)
        {
            int col = column + rjump[k];
            int r = row + ujump[k];
            if (Board.InRange(col) && Board.InRange(r))
            {
                if (Board.CellIsFree(col, r) || Board.CellCanBeEaten(col, r, color))
                {
                    Guide.AddCell(col, r);
                }
            }
        }
    }
}
