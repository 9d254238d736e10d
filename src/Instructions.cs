using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the instruction panels that Game.LoadInstructions shows: the mode's instruction text and a
/// demonstration played on instructionsBoard until the play button starts the level.
/// </summary>
public class Instructions : MonoBehaviour
{
    public static Instructions instructions;
    public static bool isActive;
    /// <summary>
    /// The demo move being played, and the steps of one run of the demo: its moves and the pause
    /// before it starts again.
    /// </summary>
    public static int numMove;
    public static int numMoves;

    public GameObject instructionsBoard;
    public GameObject instructionsText;
    public float timeBetweenMoves = 1f;

    void Awake()
    {
        instructions = this;
    }

    void OnEnable()
    {
        isActive = true;
        instructionsBoard.SetActive(true);
        StartCoroutine(PlayDemo());
    }

    /// <summary>
    /// Puzzles and TimeTrial show the entry of their package in the world's instructions file;
    /// every other mode shows the mini-games entry of its mode.
    /// </summary>
    static Dictionary<string, object> GetDemo()
    {
        if (Game.mode == "Puzzles" || Game.mode == "TimeTrial")
        {
            Files.ReadFile(Files.instructionsFiles[Levels.numWorld]);
            return Files.GetProblem(Game.numLevelPackage);
        }
        Files.ReadFile(Files.instructionsMiniGamesFile);
        int i = 0;
        while (Files.GetMode(i) != Game.mode)
        {
            i++;
        }
        return Files.GetProblem(i);
    }

    IEnumerator PlayDemo()
    {
        Dictionary<string, object> demo = GetDemo();
        instructionsText.name = "Text_" + demo["text"];
        Globals.LoadAllText();

        // The board is drawn on the instructions board until FinishInstructions puts it back.
        Globals.boardX = instructionsBoard.transform.position.x;
        Globals.boardY = instructionsBoard.transform.position.y;
        string[] moves = ((string)demo["moves"]).Split();
        numMoves = moves.Length + 1;
        while (isActive)
        {
            Board.Clean();
            Files.ReadBoardFromFile((string)demo["position"]);
            for (numMove = 0; numMove < moves.Length; numMove++)
            {
                yield return new WaitForSeconds(timeBetweenMoves);
                Files.ReadMoveFromFile(moves[numMove], numMove % 2 == 0 ? "White" : "Black");
                Board.boardArray[Game.moveFrom[0], Game.moveFrom[1]].GetComponent<Piece>().MoveToCellComputer(Game.moveTo[0], Game.moveTo[1], 0f, false);
            }
            yield return new WaitForSeconds(timeBetweenMoves * 2);
        }
    }

    public void PlayButton()
    {
        Sounds.UIClick();
        isActive = false;
        StopAllCoroutines();
        // A demo move still animating would otherwise finish as a move of the level.
        foreach (GameObject cell in Board.boardArray)
        {
            if (cell != null)
            {
                cell.GetComponent<CellObject>().StopAllCoroutines();
            }
        }
        instructionsBoard.SetActive(false);
        Game.instance.instructionsPanel1.SetActive(false);
        Game.instance.instructionsPanel2.SetActive(false);
        Game.instance.FinishInstructions();
    }
}
