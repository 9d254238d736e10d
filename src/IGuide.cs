/*
 * A five-way placement enum and a create call taking a cell and a colour.
 */
using UnityEngine;

public enum Place
{
    Left, Right, Top, Down, Center
}

public interface IGuide
{
    void Create(int column, int row, string color);
}
