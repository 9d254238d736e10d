/*
 * A sprite lookup shared through static fields: Awake copies the inspector arrays into statics,
 * and the Get methods turn a color and piece name, a monster index or an item name into a sprite.
 * Piece sprites come from one of three sets, chosen by the saved user's pieces setting.
 */
using UnityEngine;
using System.Collections.Generic;

class Sprites : MonoBehaviour
{ //0 white pawn, 1 white knight, 2 white bishop, 3 white rook, 4 white queen, 5 white king, 
    //6 black pawn, 7 black knight, 8 black bishop, 9 black rook, 10 black queen, 11 black king,
    public Sprite[] piecesDefault;
    public Sprite[] piecesVincen;
    public Sprite[] piecesKingdom;
    public static Sprite[][] pieces;

    public Sprite[] monstersHolder;
    public static Sprite[] monsters;

    public Sprite[] itemsHolder;
    public static Sprite[] items;

    public static Dictionary<string, int> piecesSprites = new Dictionary<string, int>()
    {
        { "WhitePawn", 0 },
        { "WhiteKnight", 1 },
        { "WhiteBishop", 2 },
        { "WhiteRook", 3 },
        { "WhiteQueen", 4 },
        { "WhiteKing", 5 },

        { "BlackPawn", 6 },
        { "BlackKnight", 7},
        { "BlackBishop", 8},
        { "BlackRook", 9},
        { "BlackQueen", 10},
        { "BlackKing", 11}
    };

    public static Dictionary<string, int> itemsSprites = new Dictionary<string, int>()
    {
        { "Hole", 0},
        { "Target", 1},
        { "Cup", 2}
    };

    public void Awake()
    {
        // This order fixes the saved index: 0 selects piecesVincen, 1 piecesKingdom and 2
        // piecesDefault.
        pieces = new Sprite[3][] { piecesVincen, piecesKingdom, piecesDefault};
        monsters = monstersHolder;
        items = itemsHolder;
    }

    public static Sprite GetPiece(string color, string piece)
    {
        // The key is color plus piece, so "Black" and "Rook" give "BlackRook", index 9 in the
        // chosen set; an unknown name throws KeyNotFoundException.
        return pieces[SaveLoad.savedUser.pieces][piecesSprites[color + piece]];
    }

    public static Sprite GetMonster(int monster)
    {
        return monsters[monster];
    }

    public static Sprite GetItem(string item)
    {
        return items[itemsSprites[item]];
    }
}
