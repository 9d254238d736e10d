/*
 * Marks queen moves as the union of the registered bishop and rook rules.
 */
using UnityEngine;

public class QueenGuide : IGuide
{
    public void Create(int column, int row, string color)
    {
        Guide.guides["Bishop"].Create(column, row, color);
        Guide.guides["Rook"].Create(column, row, color);
    }
}
