/*
 * Holds an 8×8 grid of marker objects whose active state is the current set of highlighted cells,
 * plus the per-piece IGuide rules that fill it. CreateGuide looks up the rule by piece name and
 * marks that piece's reachable cells. IsCheck, GetCheck and GetRandomMove reuse the grid as
 * scratch space: they build guides, read them with IsInGuide and clear them again. The grid and
 * the rule table are built in Awake and must exist before any other member is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class Guide : MonoBehaviour
{
    public GameObject guideObject;

    public static GameObject[,] guideArray = new GameObject[8, 8];

    public static Dictionary<string, IGuide> guides { get; set; }

    void Awake()
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                // guideArray is indexed [x, y]: x steps right from guideX and y steps down from
                // guideY.
                guideArray[j, i] = Instantiate(guideObject,
                                                                new Vector3(Globals.guideX + j * Globals.boardCellSize,
                                                                                Globals.guideY - i * Globals.boardCellSize, -1),
                                                                guideObject.transform.rotation);
                GuideObject g = guideArray[j, i].GetComponent<GuideObject>();
                g.x = j;
                g.y = i;
                RemoveCell(j, i);
            }
        }
        Dictionary<string, IGuide> d = new Dictionary<string, IGuide>();
        d.Add("Pawn", new PawnGuide());
        d.Add("Knight", new KnightGuide());
        d.Add("Bishop", new BishopGuide());
        d.Add("Rook", new RookGuide());
        d.Add("Queen", new QueenGuide());
        d.Add("King", new KingGuide());
        guides = d;
    }

    public static void CleanGuide()
    {
        for (int i = 0; i < 8; i++)  for (int j = 0; j < 8; j++)  RemoveCell(j, i);
    }
    /// <summary>
    /// With toCleanBefore false, new marks are added to the existing ones, building a union over
    /// several pieces.
    /// </summary>
    public static void CreateGuide(Piece piece, bool toCleanBefore = true)
    {
        if (toCleanBefore) CleanGuide();
        guides[piece.piece].Create(piece.x, piece.y, piece.color);
    }

    /// <summary>
    /// A cell counts as marked exactly when its marker object is active.
    /// </summary>
    public static bool IsInGuide(int x, int y)
    {
        return guideArray[x, y].activeSelf == true;
    }

    public static void AddCell(int x, int y)
    {
        guideArray[x, y].SetActive(true);
    }
    public static void RemoveCell(int x, int y)
    {
        guideArray[x, y].SetActive(false);
    }

    /// <summary>
    /// Builds the union of reachable cells of every piece on the board, of either colour, and
    /// reports whether any King or Target item lies in it. The guide is cleared on every return
    /// path, so it is always empty afterwards.
    /// </summary>
    public static bool IsCheck()
    {
        CleanGuide();
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                GameObject g = Board.boardArray[i, j];
                if (g != null && g.GetComponent<Piece>() != null)
                {
                    Piece piece = g.GetComponent<Piece>();
                    CreateGuide(piece, false);
                }
            }
        }
        // A second pass is needed because the union is complete only after every piece has been
        // added.
        foreach (var g in Board.boardArray)
        {
            if (g != null)
            {
                if (g.GetComponent<Piece>() != null)
                {
                    Piece piece = g.GetComponent<Piece>();
                    if (piece.piece == "King" && IsInGuide(piece.x, piece.y))
                    {
                        CleanGuide();
                        return true;
                    }
                }
                else if (g.GetComponent<Item>() != null && g.GetComponent<Item>().item == "Target")
                {
                    Item item = g.GetComponent<Item>();
                    if (IsInGuide(item.x, item.y))
                    {
                        CleanGuide();
                        return true;
                    }
                }
            }
        }
        CleanGuide();
        return false;
    }

    /// <summary>
    /// Builds each piece's guide on its own and records {pieceX, pieceY, targetX, targetY} for
    /// every King or Target item it reaches, so one piece can yield several entries. Example: a
    /// rook at (4,5) with a clear path to a king at (4,0) gives {4,5,4,0}.
    /// </summary>
    public static List<int[]> GetCheck()
    {
        List<int[]> piecesAndKingsInGuide = new List<int[]>();
        foreach (var g in Board.boardArray)
        {
            if (g != null && g.GetComponent<Piece>() != null)
            {
                Piece piece = g.GetComponent<Piece>();
                CreateGuide(piece);
                foreach (var g2 in Board.boardArray)
                {
                    if (g2 != null && g2.GetComponent<Piece>() != null)
                    {
                        Piece king = g2.GetComponent<Piece>();
                        if (king.piece == "King" && IsInGuide(king.x, king.y))
                        {
                            piecesAndKingsInGuide.Add(new[] { piece.x, piece.y, king.x, king.y });
                        }
                    }
                    else if (g2 != null && g2.GetComponent<Item>() != null)
                    {
                        Item item = g2.GetComponent<Item>();
                        if (item.item == "Target" && IsInGuide(item.x, item.y))
                        {
                            piecesAndKingsInGuide.Add(new[] { piece.x, piece.y, item.x, item.y });
                        }
                    }
                }
                CleanGuide();
            }
        }
        return piecesAndKingsInGuide;
    }

    /// <summary>
    /// Returns {fromX, fromY, toX, toY} of a random guide move of a piece of that colour. The guide
    /// is left empty.
    /// </summary>
    public static int[] GetRandomMove(string color)
    {
        List<int[]> moves = new List<int[]>();
        foreach (var g in Board.boardArray)
        {
            if (g != null && g.GetComponent<Piece>() != null && g.GetComponent<Piece>().color == color)
            {
                Piece piece = g.GetComponent<Piece>();
                CreateGuide(piece);
                for (int x = 0; x < 8; x++)
                    for (int y = 0; y < 8; y++)
                        if (IsInGuide(x, y)) moves.Add(new[] { piece.x, piece.y, x, y });
            }
        }
        CleanGuide();
        // Every collected move is equally likely, so a piece with more moves is chosen more often.
        return moves[Random.Range(0, moves.Count)];
    }
}
