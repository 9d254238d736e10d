/*
 * Runs a level: static fields hold the shared state of the current problem, such as the active
 * game mode, the move parsed from the file, counters for moves, levels and mistakes, and promotion
 * flags, while the scene instance drives setup and forwards player moves to the mode. Start loads
 * the package, picks the mode and shows instructions, or in debug with the tutorial hidden goes
 * straight to FinishInstructions, which reloads the package, moves the board to the guide origin
 * and calls CreateProblem. Each mistake updates stars and fire effects until the fifth one loses.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour {

	/// <summary>
	/// New move
	/// </summary>
	public static int[] moveTo = new int[2];
	/// <summary>
	/// Both moveTo and moveFrom are filled by Files.ReadMoveFromFile as [column, row] in board
	/// array coordinates.
	/// </summary>
	public static int[] moveFrom = new int[2];

    public static bool first = true;
    public static bool piecesActive;
    public static GameMode gameMode;
    public static string mode
    {
        get { return gameMode.name; }
        // Each assignment builds a fresh mode object, even for the current name, so setting the
        // mode also resets that mode's state. An unknown name only logs an error and keeps the
        // previous mode.
        set
        {
            switch (value)
            {
                case "Puzzles":
                    gameMode = new Puzzles();
                    gameMode.name = "Puzzles";
                    break;
                case "TimeTrial":
                    gameMode = new TimeTrial();
                    gameMode.name = "TimeTrial";
                    break;
                case "EatAll":
                    gameMode = new EatAll();
                    gameMode.name = "EatAll";
                    break;
                case "EatAll2":
                    gameMode = new EatAll2();
                    gameMode.name = "EatAll2";
                    break;
                case "HitAllTargets":
                    gameMode = new HitAllTargets();
                    gameMode.name = "HitAllTargets";
                    break;
                case "CollectPoints":
                    gameMode = new CollectPoints();
                    gameMode.name = "CollectPoints";
                    break;
                case "Maze":
                    gameMode = new Maze();
                    gameMode.name = "Maze";
                    break;
                case "DarkMaze":
                    gameMode = new DarkMaze();
                    gameMode.name = "DarkMaze";
                    break;
                case "ArrangePieces":
                    gameMode = new ArrangePieces();
                    gameMode.name = "ArrangePieces";
                    break;
                case "Coordinates":
                    gameMode = new Coordinates();
                    gameMode.name = "Coordinates";
                    break;
                case "SpecialAgent":
                    gameMode = new SpecialAgent();
                    gameMode.name = "SpecialAgent";
                    break;
                case "PlayChess":
                    // The Play Chess instance is also published through PlayChess.playChess.
                    PlayChess.playChess = new PlayChess();
                    gameMode = PlayChess.playChess;
                    gameMode.name = "PlayChess";
                    break;
                default:
                    Debug.LogError("Game mode not exist");
                    break;
            }
        }
    }

    public static bool paused;

    public Text numLevelText;
    public static float startTime;
    public static Game instance;

    public GameObject countdown;

    public Sprite[] monstersSprites;
    public Sprite[] piecesSprites;

    public static int numMove;
    public static int numMoves;

    public static int numLevel;
	public static int numLevelPackage;

    public static int numMistakes;
    public static int numStars;

    public GameObject instructionsPanel1;
    public GameObject instructionsPanel2;

    public GameObject helpButton;
    public GameObject retryButton;
    public GameObject backButton;

    public static string pieceToPromote;
    public static bool isPromotion;
    public static bool isPromoted;
    public static bool isMate;
    public static bool isEnPassant;
    public static string piecePromotted;
    
    void Awake()
    {
        
    }
    
    // Use this for initialization
    void Start () {
        // instance is only set once Start runs, not in Awake.
        instance = this;
        paused = true;
        piecesActive = false;
		Files.ReadFile(Files.files[Levels.numWorld][numLevelPackage]);
        // TimeTrial and PlayChess are kept as chosen before loading; any other mode comes from the
        // current problem's entry in the package.
        if (Game.mode != "TimeTrial" && Game.mode != "PlayChess")
        {
            Game.mode = Files.GetMode(Game.numLevel);
        }

        countdown.SetActive(true);

        LoadPanels();

        if (SplashScreen._isDebug && SplashScreen._hideTutorial)
        {
            FinishInstructions();
        }
        else
        {
            LoadInstructions();
        }
    }

    void LoadPanels()
    {
        instance.helpButton.SetActive(true);
        instance.retryButton.SetActive(false);
        if (StarsCounter.counter)
        {
            StarsCounter.counter.gameObject.SetActive(true);
        }
        instance.UpdateAll();
        TimeTrialStars.timeTrialStars.gameObject.SetActive(false);
        PuzzlesStars.puzzlesStars.gameObject.SetActive(false);
        PointsSlider.slider.gameObject.SetActive(false);
        CountDownTime.countDown.gameObject.SetActive(false);
        CountDownMoves.countDown.gameObject.SetActive(false);
    }

    public void LoadInstructions()
    {
        instructionsPanel2.SetActive(true);
        instructionsPanel1.SetActive(true);
    }

    public void FinishInstructions()
    {
        Files.ReadFile(Files.files[Levels.numWorld][numLevelPackage]);
		Globals.boardX = Globals.guideX;
		Globals.boardY = Globals.guideY;
        CreateProblem();
    }

    /// <summary>
    /// Debug runs show numLevel + 1. Otherwise all problems of earlier worlds and of earlier
    /// packages in this world are added: with world 0 holding 10 and 12, and world 1's first two
    /// packages 8 and 9, problem index 3 of package 2 in world 1 shows 22 + 17 + 3 + 1 = 43.
    /// </summary>
    private static int calculateNumTotalLevel()
    {
        if (SplashScreen._isDebug)
        {
            return numLevel + 1;
        }
        else
        {
            int numLevelAux = 0;

            // De los mundos completados
            for (int numWorldIterator = 0; numWorldIterator < Levels.numWorld; numWorldIterator++)
            {
                for (int numPackageIterator = 0; numPackageIterator < Files.GetNumPackagesInMap(numWorldIterator); numPackageIterator++)
                {
                    numLevelAux += Files.GetNumProblemsInPackage(numWorldIterator, numPackageIterator);
                }
            }

            // De los paquetes completados
            for (int numPackageIterator = 0; numPackageIterator < Levels.numPackage; numPackageIterator++)
            {
                numLevelAux += Files.GetNumProblemsInPackage(Levels.numWorld, numPackageIterator);
            }

            return numLevelAux + numLevel + 1;
        }
    }

    public void UpdateAll()
    {
		if (Game.mode != "PlayChess" && Game.mode != "TimeTrial")
        {
            numLevelText.text = calculateNumTotalLevel().ToString();
        }
        else
        {
            numLevelText.text = string.Empty;
        }
        PieceAndMonster.UpdatePiece();
        PieceAndMonster.UpdateMonster();
        StarsCounter.counter.UpdateCounter();
    }

    public void CreateProblem()
    {
        LoadPanels();

        Guide.CleanGuide();

        startTime = Time.time;

        if (Game.mode != "TimeTrial" && Game.mode != "PlayChess")
        {
            // A change of mode outside world 0 shows the instructions instead of starting; on a
            // later CreateProblem call, such as the one FinishInstructions makes, the modes match
            // and the mode is started.
            if ((Files.GetMode(Game.numLevel) != Game.mode) && (Levels.numWorld != 0))
            {
                Game.mode = Files.GetMode(Game.numLevel);
                LoadInstructions();
            }
            else
            {
                // Reassigning recreates the mode object, so each problem starts with fresh mode
                // state.
                Game.mode = Files.GetMode(Game.numLevel);
                Debug.Log(Game.mode);
                Game.gameMode.StartMode();
            }
        }
        else
        {
            Game.gameMode.StartMode();
        }

        Globals.LoadAllText();
    }

    public bool IsPieceMovedRight(Piece piece, int newX, int newY)
    {
        return gameMode.IsPieceMovedRight(piece, newX, newY);
    }

    public void PieceMoved(Piece piece, int newX, int newY)
    {
        gameMode.PieceMoved(piece, newX, newY);
    }

    public void Mistake()
    {
        gameMode.Mistake();
        // Stars are computed before and after the count rises, and a star is removed only if this
        // mistake lowered the result.
        var previousNumStars = Puzzles.CalculateStars();
        numMistakes = numMistakes + 1;
        if (previousNumStars > Puzzles.CalculateStars())
        {
            PuzzlesStars.RemoveStar();
        }
        PieceAndMonster.instance.AnimateMonster();
        // Mistakes 1 to 4 light fire effect 0 to 3; the fifth calls Lose.
        if (numMistakes < 5)
        {
            ParticleManager.particleManager.ActiveFireParticle(numMistakes - 1);
        }
        else
        {
            Lose();
        }
    }

    public void Lose()
    {
        // Input is stopped and the game paused before the mode's own losing logic runs.
        piecesActive = false;
        paused = true;
        ParticleManager.particleManager.ActiveExplosionParticle();

        gameMode.Lose();
    }

    public void CleanFire()
    {
        ParticleManager.particleManager.UnActiveFireParticles();
        // Resets the mistake count used by Mistake along with the star display.
        numMistakes = 0;
        PuzzlesStars.Reset();
    }
}
