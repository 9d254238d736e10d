/*
 * Loads problem packages stored as JSON text assets, grouped by world into eight arrays, and
 * answers queries about them. Every getter reads one shared list that ReadFile replaces, so a
 * package must be read before its problems are queried, and reading another package changes what
 * the getters return. At startup Awake gathers the inspector arrays and ReadAllFiles parses every
 * package to cache per-world and per-package counts, which the count getters then read without
 * reparsing. ReadBoardFromFile and ReadMoveFromFile turn a stored position and a move in algebraic
 * notation into board objects and into Game's move fields.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field names mirror keys of a problem entry; the getters below read the parsed dictionaries
/// directly.
/// </summary>
public class Problem
{
    public string mode;
    public string position;
    public string positionBefore;
    public string positionAfter;
    public string moves;
    public int time;
    public int difficulty;
}

public class Files : MonoBehaviour {

    /// <summary>
    /// The currently loaded package: a list of problem dictionaries, replaced by every ReadFile
    /// call.
    /// </summary>
    static List<object> problems;
    public TextAsset[] filesLoader1;
    public TextAsset[] filesLoader2;
    public TextAsset[] filesLoader3;
    public TextAsset[] filesLoader4;
    public TextAsset[] filesLoader5;
    public TextAsset[] filesLoader6;
    public TextAsset[] filesLoader7;
    public TextAsset[] filesLoader8;
    public static TextAsset[][] files;
    public static int[] numPositionsInMap;
    static int[][] numProblemsInPackages;
    static int[][] numPuzzlesInPackages;

    // Instructions
    public TextAsset[] instructionsFilesLoader;
    public static TextAsset[] instructionsFiles;

    public TextAsset instructionsMiniGamesFileLoader;
    public static TextAsset instructionsMiniGamesFile;

    // Play chess
    public TextAsset[] playChessFilesLoader;
    public static TextAsset[] playChessFiles;

    void Awake()
    {
        files = new TextAsset[8][];
        files[0] = filesLoader1;
        files[1] = filesLoader2;
        files[2] = filesLoader3;
        files[3] = filesLoader4;
        files[4] = filesLoader5;
        files[5] = filesLoader6;
        files[6] = filesLoader7;
        files[7] = filesLoader8;

        instructionsFiles = instructionsFilesLoader;
        instructionsMiniGamesFile = instructionsMiniGamesFileLoader;
        playChessFiles = playChessFilesLoader;
        ReadAllFiles();
    }

    void ReadAllFiles()
    {
        // Each of the three passes reparses every package, and afterwards the shared list holds
        // the last package of the last world.
        numPositionsInMap = new int[files.Length];
        for (int idMaps = 0; idMaps < files.Length; idMaps++)
        {
            TextAsset[] files_map = files[idMaps];
            numPositionsInMap[idMaps] = 0;
            foreach (TextAsset text in files_map)
            {
                ReadFile(text);
                numPositionsInMap[idMaps] += GetNumProblems();
            }
        }

        numProblemsInPackages = new int[files.Length][];
        for (int idMaps = 0; idMaps < files.Length; idMaps++)
        {
            TextAsset[] files_map = files[idMaps];
            numProblemsInPackages[idMaps] = new int[files_map.Length];
            for (int idPackages = 0; idPackages < files_map.Length; idPackages++)
            {
                TextAsset textFile = files_map[idPackages];
                ReadFile(textFile);
                numProblemsInPackages[idMaps][idPackages] = GetNumProblems();
            }
        }

        numPuzzlesInPackages = new int[files.Length][];
        for (int idMaps = 0; idMaps < files.Length; idMaps++)
        {
            TextAsset[] files_map = files[idMaps];
            numPuzzlesInPackages[idMaps] = new int[files_map.Length];
            for (int idPackages = 0; idPackages < files_map.Length; idPackages++)
            {
                TextAsset textFile = files_map[idPackages];
                ReadFile(textFile);
                numPuzzlesInPackages[idMaps][idPackages] = GetNumPuzzles();
            }
        }

        if (SplashScreen._isDebug)
        {
            string json = Json.Serialize(numProblemsInPackages);
            Debug.Log(json);
        }
    }

    public static int GetNumProblemsInMap(int numWorld)
    {
        return numPositionsInMap[numWorld];
    }

    /// <summary>
    /// Each package adds one cup when its world allows Play Chess and another when it qualifies as
    /// a time trial. For world 2 with three packages, one of them holding 12 puzzles, that is 3 + 1
    /// = 4. The count is returned boxed as object.
    /// </summary>
    internal static object GetNumCupsInMap(int numWorld)
    {
        int numCups = 0;
        int[] packages = numProblemsInPackages[numWorld];
        for (int numPackage = 0; numPackage < packages.Length; numPackage++)
        {
            if (IsPlayChessPackage(numWorld, numPackage))
            {
                numCups += 1;
            }
            if (IsTimeTrialPackage(numWorld, numPackage))
            {
                numCups += 1;
            }
        }
        return numCups;
    }

    public static void ReadFile(TextAsset text)
    {
        // A top-level value that is not a JSON array yields null here, and the next getter call
        // throws.
        problems = Json.Deserialize(text.text) as List<object>;
    }

    public static int GetNumProblems()
    {
        return problems.Count;
    }

    public static int GetNumPuzzles()
    {
        int numPuzzles = 0;
        for (int i = 0; i < problems.Count; i++)
        {
            if ("Puzzles" == GetMode(i))
            {
                numPuzzles += 1;
            }
        }
        return numPuzzles;
    }

    public static Dictionary<string, object> GetProblem(int numPosition)
    {
        // Each array entry is expected to be a JSON object; anything else fails the cast with
        // InvalidCastException, and an index past the end throws.
        return (Dictionary<string, object>)problems[numPosition];
    }

    public static string GetMode(int numPosition)
    {
        return (string)GetProblem(numPosition)["mode"];
    }

    public static string GetPosition(int numPosition)
    {
        return (string)GetProblem(numPosition)["position"];
    }

    public static int GetPlayChessDifficulty(int numPosition)
    {
        // Formatting the stored value to text before parsing accepts a boxed number of any integer
        // type or a numeric string; a missing key throws KeyNotFoundException.
        return int.Parse(string.Format("{0}", GetProblem(numPosition)["difficulty"]));
    }

    public static string GetPlayChessPosition(int numPosition)
    {
        // The three stored fields are joined with single spaces, so before "a", position "b" and
        // after "c" give "a b c".
        return (string)GetProblem(numPosition)["positionBefore"] +
               ' ' +
               (string)GetProblem(numPosition)["position"] +
               ' ' + 
               (string)GetProblem(numPosition)["positionAfter"]; 
    }

    public static string GetMove(int numPosition, int numMove)
    {
        // Split with no arguments breaks on whitespace: for "e4 e5 Nf3", move 2 is "Nf3". Doubled
        // spaces produce empty entries that shift the indexes.
        return ((string)GetProblem(numPosition)["moves"]).Split()[numMove];
    }

    public static int GetNumMoves(int numPosition)
    {
        // Counts the same split entries, so an empty moves string counts as one move.
        return ((string)GetProblem(numPosition)["moves"]).Split().Length;
    }

    public static int GetLimitNumMoves(int numPosition)
    {
        return int.Parse(string.Format("{0}", GetProblem(numPosition)["numMoves"]));
    }

    internal static float GetTime(int numPosition)
    {
        // The stored value must be a whole number, since int.Parse rejects text like 1.5; it is
        // widened to float on return.
        return int.Parse(string.Format("{0}", GetProblem(numPosition)["time"]));
    }

    public static int GetNumPoints(int numPosition)
    {
        return int.Parse(string.Format("{0}", GetProblem(numPosition)["numPoints"]));
    }

    public static void ReadMoveFromFile(string move, string color = "")
    {
        // Clears the flags set by the previous move before parsing; isMate comes from a '#'
        // anywhere in the text.
        Game.isEnPassant = false;
        Game.isPromotion = false;
		if (move.IndexOf("#") != -1)
		{
			Game.isMate = true;
		}
		else
		{
			Game.isMate = false;
		}
        // Check and capture marks are dropped, so "Nxf3+" is parsed as "Nf3" and "exd5" as "ed5".
        move = move.Replace("#", string.Empty);
		move = move.Replace("+", string.Empty);
		move = move.Replace("x", string.Empty);
		// A leading R, N, Q, K or B selects that piece; anything else, such as a file letter,
		// means a pawn.
		string pieceMove = "Pawn";
        switch (move[0])
        {
        case 'R':
            pieceMove = "Rook";
            break;
        case 'N':
            pieceMove = "Knight";
            break;
        case 'Q':
            pieceMove = "Queen";
            break;
        case 'K':
            pieceMove = "King";
            break;
        case 'B':
            pieceMove = "Bishop";
            break;
        }
		// With no color given, even move numbers are White's and odd ones Black's.
		if (color == string.Empty)
        {
			if (Game.numMove % 2 == 0)
			{
				color = "White";
			}
			else
			{
				color = "Black";
			}
        }
        // Castling is written with zeros. Row 7 is White's back rank and row 0 Black's, so the
        // king starts on column 4 and goes to column 6 for "0-0" or column 2 for any other
        // zero-led text such as "0-0-0".
        if (move[0] == '0')
        {
            pieceMove = "King";
            if (color == "White")
            {
                Game.moveFrom[0] = 4;
                Game.moveFrom[1] = 7;
                if (move == "0-0")
                {
                    Game.moveTo[0] = 6;
                    Game.moveTo[1] = 7;
					// While Instructions.isActive, White's short castling uses from (0, 3) to (2,
					// 3) instead.
					if (Instructions.isActive)
					{
                        Game.moveFrom[0] = 0;
                        Game.moveFrom[1] = 3;
                        Game.moveTo[0] = 2;
                        Game.moveTo[1] = 3;
					}
                }
                else
                {
                    Game.moveTo[0] = 2;
                    Game.moveTo[1] = 7;
                }
            }
            else
            {
                Game.moveFrom[0] = 4;
                Game.moveFrom[1] = 0;
                if (move == "0-0")
                {
                    Game.moveTo[0] = 6;
                    Game.moveTo[1] = 0;
                }
                else
                {
                    Game.moveTo[0] = 2;
                    Game.moveTo[1] = 0;
                }
            }
        }
		else
		{
            // Promotion text ends in "=" plus a piece letter; a letter outside RNQKB leaves
            // pieceToPromote as it was.
            if (move[move.Length - 2] == '=') // Es una promoción
            {
                Game.isPromotion = true;
                Game.isPromoted = false;
				switch (move[move.Length - 1])
				{
					case 'R':
                        Game.pieceToPromote = "Rook";
						break;
					case 'N':
                        Game.pieceToPromote = "Knight";
						break;
					case 'Q':
                        Game.pieceToPromote = "Queen";
						break;
					case 'K':
                        Game.pieceToPromote = "King";
						break;
					case 'B':
                        Game.pieceToPromote = "Bishop";
						break;
				}
                // Ranks map to rows as 7 - (rank - 1): "e8=Q" gives moveTo (4, 0) and moveFrom (4,
                // 1), the same column one row lower on screen.
                Game.moveTo[0] = move[move.Length - 4] - 'a';
                Game.moveTo[1] = 7 - (move[move.Length - 3] - '1');
                Game.moveFrom[0] = Game.moveTo[0];
                Game.moveFrom[1] = Game.moveTo[1] + 1;
            } 
            else
            {
                Game.isPromotion = false;
                // The last two characters give the target: "Nf3" becomes column 5, row 7 - 2 = 5.
                Game.moveTo[0] = move[move.Length - 2] - 'a';
                Game.moveTo[1] = 7 - (move[move.Length - 1] - '1');
                // Every piece of the right type and color is tried: its reachable cells are built
                // in the guide, checked for the target and cleared again before the next piece. If
                // several qualify, the last one in the array's column-by-column scan sets
                // moveFrom; if none does, moveFrom keeps the previous move's value.
                foreach (GameObject pieceInTable in Board.boardArray)
                {
                    if (pieceInTable != null && pieceInTable.GetComponent<Piece>() != null)
                    {
                        Piece piece = pieceInTable.GetComponent<Piece>();
                        if ((piece.piece == pieceMove) && (piece.color == color))
                        {
                            Guide.CreateGuide(piece, true);
                            if (Guide.IsInGuide(Game.moveTo[0], Game.moveTo[1]))
                            {
                                // Four characters after stripping, such as "Nbd7" or "R1e2", carry
                                // a rank digit or file letter at index 1 that must match the
                                // piece.
                                if (pieceMove != "Pawn" && move.Length == 4)
                                {
                                    if (move[1] >= '0' && move[1] <= '8')
                                    {
                                        if (piece.y == 7 - (move[1] - '1'))
                                        {
                                            Game.moveFrom[0] = piece.x;
                                            Game.moveFrom[1] = piece.y;
                                        }
                                    }
                                    else if (move[1] >= 'a' && move[1] <= 'h')
                                    {
                                        if (piece.x == move[1] - 'a')
                                        {
                                            Game.moveFrom[0] = piece.x;
                                            Game.moveFrom[1] = piece.y;
                                        }
                                    }
                                }
                                else if (pieceMove == "Pawn" && move.Length == 3)
                                {
                                    // A three-character pawn move is a capture like "ed5" whose
                                    // first letter names the pawn's file.
                                    if (move[0] >= 'a' && move[0] <= 'h')
                                    {
                                        if (piece.x == move[0] - 'a')
                                        {
                                            Game.moveFrom[0] = piece.x;
                                            Game.moveFrom[1] = piece.y;
                                        }
                                    }
                                }
                                else
                                {
                                    Game.moveFrom[0] = piece.x;
                                    Game.moveFrom[1] = piece.y;
                                }
                                // A pawn changing column onto an empty cell can only be capturing
                                // en passant.
                                if (pieceMove == "Pawn" && Game.moveFrom[0] != Game.moveTo[0] && Board.CellIsFree(Game.moveTo[0], Game.moveTo[1]))
                                {
                                    Game.isEnPassant = true;
                                }
                            }
                            Guide.CleanGuide();
                        }
                    }
                }
            }			
		}		
    }

    public static void ReadBoardFromFile(string line)
    {
        // Rows are split by '/' starting at row 0 at the top, and a digit skips that many empty
        // cells, so "2a/" puts monster type 4 at column 2 of row 0. Objects are added to the
        // current board contents; this method does not call Clean.
        int numColumn = 0;
        int numRow = 0;
        foreach (char character in line)
        {
            if (character >= '0' && character <= '8')
            {
                numColumn += (character - '0');
            }
            else if (character == '/')
            {
                numRow += 1;
                numColumn = 0;
            }
            else
            {
                switch (character)
                {
                    case 'h': // Hole
                        Board.instance.AddItem(numColumn, numRow, "Hole");
                        break;
                    case 'i': // Target
                        Board.instance.AddItem(numColumn, numRow, "Target", "Black");
                        break;
                    case 'j': // Chess Cup
                        Board.instance.AddItem(numColumn, numRow, "Cup", "Black");
                        break;
                    case 'a': // Monster 1
                        Board.instance.AddMonster(numColumn, numRow, 4, "Black");
                        break;
                    case 'c': // Monster 2
                        Board.instance.AddMonster(numColumn, numRow, 5, "Black");
                        break;
                    case 'd': // Monster 3
                        Board.instance.AddMonster(numColumn, numRow, 2, "Black");
                        break;
                    case 'e': // Monster 4
                        Board.instance.AddMonster(numColumn, numRow, 3, "Black");
                        break;
                    case 'f': // Monster 5
                        Board.instance.AddMonster(numColumn, numRow, 4, "Black");
                        break;
                    case 'g': // Monster 6
                        Board.instance.AddMonster(numColumn, numRow, 5, "Black");
                        break;
                    // Any other character is looked up in Globals.piecesAscii and
                    // Globals.colorAscii for its piece name and color.
                    default:
                        Board.instance.AddPiece(numColumn, numRow, Globals.piecesAscii[character], Globals.colorAscii[character]);
                        break;
                }
                numColumn += 1;
            }
        }
    }

    internal static bool IsTimeTrialPackage(int numWorld, int numPackage)
    {
        // A package with 10 or more puzzles counts as a time trial; 9 does not.
        return GetNumPuzzlesInPackage(numWorld, numPackage) >= 10;
    }

    internal static bool IsPlayChessPackage(int numWorld, int numPackage)
    {
        // Depends only on the world: every package from world index 2 on counts, whatever
        // numPackage is.
        return numWorld >= 2;
    }

    public static int GetNumProblemsInPackage(int numWorld, int numPackage)
    {
        return numProblemsInPackages[numWorld][numPackage];
    }

    public static int GetNumPuzzlesInPackage(int numWorld, int numPackage)
    {
        return numPuzzlesInPackages[numWorld][numPackage];
    }

    internal static int GetNumPackagesInMap(int numWorld)
    {
        return numProblemsInPackages[numWorld].Length;
    }
}
