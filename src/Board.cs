/*
 * Holds the 8x8 grid of spawned pieces, monsters and items as one static array indexed [column,
 * row], with row 0 drawn at the top, an empty slot being null and no accessor checking bounds.
 * Static helpers convert between cells and world positions, test and count occupants, and move or
 * remove them while keeping each object's own x and y in step with its slot. The Add methods need
 * the scene object because they clone prefabs assigned to it, reached through instance once Awake
 * has run. ExplodeAll gathers one color's pieces, then cages them one at a time in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour {

    // 8x8 for pieces, monsters and items
    public static GameObject[,] boardArray = new GameObject[8, 8];
    public static Board instance;
    public GameObject pieceObject;
    public GameObject monsterObject;
    public GameObject itemObject;
    public GameObject cageObject;
    public Vector2 clickedCell;
    public bool isClickedCell;

    // Awake is called just after all the objects are initialized
    void Awake () {
        instance = this;
    }

    /// <summary>
    /// Returns if a cell is free of any pieces or items
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static bool CellIsFree(int x, int y)
    {
        if (boardArray[x, y] == null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns true if there is a cell with a different color of color
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static bool CellCanBeEaten(int x, int y, string color)
    {
        // Empty cells and objects without a CellObject component count as not edible; otherwise
        // only a color different from the given one qualifies.
        if (boardArray[x, y] != null && boardArray[x, y].GetComponent<CellObject>() != null)
        {
            if (boardArray[x, y].GetComponent<CellObject>().color != color)
            {
                return true;
            }
        }
        return false;
    }

    public static Vector3 GetCellPosition(int x, int y)
    {
        // Rows grow downward on screen: cell (2, 3) sits at (boardX + 2*size, boardY - 3*size).
        return new Vector3(Globals.boardX + x * Globals.boardCellSize, Globals.boardY - y * Globals.boardCellSize, 0);
    }

    public static Vector2 GetCell(float x, float y)
    {
        // Inverse of GetCellPosition, rounding to the nearest cell; the result is not clamped, so
        // check it with InRange before indexing.
        int cellX = Mathf.RoundToInt((x - Globals.boardX) / Globals.boardCellSize);
        // Shifting by 8 cells before dividing and subtracting from 8 undoes the downward row axis:
        // y = boardY - 2*size gives 8 - round(6) = 2.
        int cellY = 8 - Mathf.RoundToInt((y - Globals.boardY + 8 * Globals.boardCellSize) / Globals.boardCellSize);
        return new Vector2(cellX, cellY);
    }

    public static CellObject GetCellObject(Vector2 cellPosition)
    {
        // Assumes the cell is occupied; an empty slot throws a NullReferenceException here.
        return boardArray[(int) cellPosition.x, (int) cellPosition.y].GetComponent<CellObject>();
    }

    public static Piece GetPiece(Vector2 cellPosition)
    {
        GameObject gameObject = boardArray[(int)cellPosition.x, (int)cellPosition.y];
        if (gameObject != null)
        {
            return gameObject.GetComponent<Piece>();
        }

        return null;
    }

    public static bool InRange(int x)
    {
        if (x >= 0 && x < 8)
            return true;
        else
            return false;
    }

    public static bool InRange(float x)
    {
        // Fractional values such as 7.5 also pass, so this only checks the 0 to 8 span, not that
        // the value is a whole cell.
        if (x >= 0 && x < 8)
            return true;
        else
            return false;
    }

    public void AddPiece(int x, int y, string piece, string color)
    {
        // Whatever the slot held is replaced in the array without RemoveThis. The fields are set
        // after Instantiate returns, so the clone's Start sees them, while an Awake on an active
        // prefab runs before they are set.
        boardArray[x, y] = Instantiate(pieceObject);
        boardArray[x, y].GetComponent<Piece>().x = x;
        boardArray[x, y].GetComponent<Piece>().y = y;
        boardArray[x, y].GetComponent<Piece>().piece = piece;
        boardArray[x, y].GetComponent<Piece>().color = color;
    }

    public void AddMonster(int x, int y, int monster, string color)
    {
        boardArray[x, y] = Instantiate(monsterObject);
        boardArray[x, y].GetComponent<Monster>().x = x;
        boardArray[x, y].GetComponent<Monster>().y = y;
        boardArray[x, y].GetComponent<Monster>().monster = monster;
        boardArray[x, y].GetComponent<Monster>().color = color;
    }

    public void AddItem(int x, int y, string item, string color = "White")
    {
        boardArray[x, y] = Instantiate(itemObject);
        boardArray[x, y].GetComponent<Item>().x = x;
        boardArray[x, y].GetComponent<Item>().y = y;
        boardArray[x, y].GetComponent<Item>().item = item;
        boardArray[x, y].GetComponent<Item>().color = color;
    }

    public static void RemoveCellObject(int x, int y)
    {
        GameObject cellObject = boardArray[x, y];
        // The cell must hold an object with a CellObject component, or this throws.
        cellObject.GetComponent<CellObject>().RemoveThis();
        boardArray[x, y] = null;
    }

    public static void MoveCellObject(CellObject piece, int newX, int newY)
    {
        // piece.x and piece.y still name the old cell here, so the slots must be moved before
        // ChangePosition updates them; a previous occupant of the target slot is only dropped from
        // the array.
        boardArray[newX, newY] = boardArray[piece.x, piece.y];
        boardArray[piece.x, piece.y] = null;
        piece.ChangePosition(newX, newY);
    }

    public static int GetNumMonsters()
    {
        int num = 0;
        foreach (GameObject cellObject in boardArray)
        {
            if (cellObject != null)
            {
                if (cellObject.GetComponent<Monster>() != null)
                {
                    num += 1;
                }
            }
        }
        return num;
    }

    public static int GetNumTargets()
    {
        int num = 0;
        foreach (GameObject cellObject in boardArray)
        {
            if (cellObject != null)
            {
                if (cellObject.GetComponent<Item>() != null)
                {
                    if(cellObject.GetComponent<Item>().item == "Target")
                    {
                        num += 1;
                    }
                }
            }
        }
        return num;
    }

    public static void Clean()
    {
        foreach (GameObject cellObject in boardArray)
        {
            if (cellObject != null)
            {
                // Every occupant must carry a CellObject component, otherwise GetComponent returns
                // null and RemoveThis throws; the slots are nulled afterwards in a separate index
                // loop.
                cellObject.GetComponent<CellObject>().RemoveThis();
            }
        }

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                boardArray[i, j] = null;
            }
        }
    }

    public void ExplodeAll(string color)
    {
        // Pieces are collected up front so the coroutine works on a fixed list even if the board
        // changes while it waits.
        List<Piece> pieces = new List<Piece>();
        foreach (GameObject cellObject in boardArray)
        {
            if (cellObject != null)
            {
                Piece piece = cellObject.GetComponent<Piece>();
                if (piece != null)
                {
                    if (piece.color == color)
                    {
                        pieces.Add(piece);
                    }
                }
            }
        }
        StartCoroutine(ExplodeAllDelay(pieces));
    }

    IEnumerator ExplodeAllDelay(List<Piece> pieces)
    {
        // The level number is captured so that, if a new level starts mid-sequence, the remaining
        // pieces get no cage and the loop ends without further waits.
        int numLevel = Game.numLevel;
        foreach (Piece piece in pieces)
        {
            if (Game.numLevel == numLevel)
            {
                var cage = Instantiate(cageObject, GetCellPosition(piece.x, piece.y), Game.instance.gameObject.transform.rotation);
                // Parenting to the piece makes the cage follow the piece's transform.
                cage.transform.parent = piece.transform;
                yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
            }
        }
    }

    public static void Print()
    {
        string result = string.Empty;
        // Rows are the outer loop so each log line is one board row, top first; empty cells print
        // '_', items and pieces their name's first letter, and an occupant with neither component
        // prints nothing, shortening that line.
        for (int j = 0; j < 8; j++)
        {
            for (int i = 0; i < 8; i++)
            {
                GameObject gameObject = boardArray[i, j];
                if (gameObject == null)
                {
                    result += '_';
                }
                else
                {
                    Item item = gameObject.GetComponent<Item>();
                    if (item != null)
                    {
                        result += item.item[0];
                    }
                    else
                    {
                        Piece piece = gameObject.GetComponent<Piece>();
                        if (piece != null)
                        {
                            result += piece.piece[0];
                        }
                    }
                }
            }
            result += '\n';
        }
        Debug.Log(result);
    }
}
