// Test harness: starts the game as the start does (the example's scenes on the Unity stand-in),
// with PlayerPrefs in a file of the test's own, Random seeded, the sign-in server stand-in on a
// free port, and the start's commands as the player's input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    static bool registered;
    static string serverUrl;

    /// <summary>The server stand-in, started once for the run on a free port.</summary>
    public static string ServerUrl
    {
        get
        {
            if (serverUrl == null)
            {
                int port = FreePort();
                Server.Start(port);
                serverUrl = "http://127.0.0.1:" + port + "/";
            }
            return serverUrl;
        }
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// A clean start from the splash screen: nothing left of an earlier test, empty PlayerPrefs
    /// (unless prefs names a file to keep), Random seeded; returns once the splash has finished.
    /// </summary>
    public static void Start(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, string prefs = null)
    {
        Frames.Reset();
        PlayerPrefs.FilePath = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        UnityEngine.Random.InitState(1);
        Application.platform = platform;
        Application.absoluteURL = string.Empty;
        Scenes.debugSave = null;
        SplashScreen._isDebug = false;
        Globals.timeDelayAfterPosition = 4;
        Globals.computerPieceAnimationSpeed = 4;
        Globals.numWorld = 1;
        SaveLoad.savedUser = null;
        Instructions.isActive = false;
        Game.isPromotion = false; // as in a new process: a castling read keeps an earlier promotion's flag
        SettingsPanel.isActive = false;
        Levels.numPackage = -1;
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        SceneManager.LoadScene(0);
        Frames.Step();
        Frames.Run(4.5f);
        Globals.serverURL = ServerUrl;
    }

    /// <summary>Runs the start's commands and returns what they printed (Debug.Log lines too).</summary>
    public static string Do(params string[] commands)
    {
        return Output(() => Array.ForEach(commands, Program.Run));
    }

    static string Output(Action run)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>From the start to the map of a world as the demo user.</summary>
    public static void DemoMap(int world)
    {
        Start();
        Do("call Login.TryNowFreeButtonClicked", "call MenuScript.PlayButton", "call ChooseMap.ChooseMapButton " + world);
    }

    /// <summary>
    /// Opens the Game scene on a level directly, as the editor would (also behind a lock), as
    /// the demo user; instructions are skipped with their play button unless kept.
    /// </summary>
    public static void OpenLevel(int world, int package, int level, string mode, bool keepInstructions = false)
    {
        Start();
        Do("call Login.TryNowFreeButtonClicked");
        Levels.numWorld = world;
        Globals.numWorld = world < 4 ? 1 : 2;
        Game.numLevelPackage = package;
        Game.numLevel = level;
        Game.mode = mode;
        Open("Game");
        if (!keepInstructions)
            Do("call Instructions.PlayButton");
    }

    /// <summary>Opens a scene directly, as the editor would (also where the start's buttons don't lead); returns what it printed.</summary>
    public static string Open(string scene)
    {
        return Output(() =>
        {
            SceneManager.LoadScene(scene);
            Frames.Step();
            Frames.Step();
        });
    }

    /// <summary>What `show` draws on those squares, e.g. At("e1 f1 g1") == ".RK".</summary>
    public static string At(string squares)
    {
        string[] rows = Commands.Show().Split('\n');
        string cells = string.Empty;
        foreach (string square in squares.Split(' '))
            cells += Array.Find(rows, row => row.StartsWith(square[1] + " "))[3 + 2 * (square[0] - 'a')];
        return cells;
    }

    /// <summary>The text `show` prints for that Text object, or null when none is shown.</summary>
    public static string Shown(string name)
    {
        string line = Array.Find(Commands.Show().Split('\n'), l => l.StartsWith("  " + name + ": "));
        return line == null ? null : line.Substring(name.Length + 4);
    }

    /// <summary>The drag of the move the level expects next (Game.moveFrom to Game.moveTo).</summary>
    public static string ExpectedDrag()
    {
        return "drag " + (char)('a' + Game.moveFrom[0]) + (8 - Game.moveFrom[1]) + " " + (char)('a' + Game.moveTo[0]) + (8 - Game.moveTo[1]);
    }

    /// <summary>PlayerPrefs in a new temp file of their own, to fill before Start(prefs: file).</summary>
    public static string NewPrefs()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        return PlayerPrefs.FilePath;
    }

    /// <summary>Stores a profile under "User" + id as SaveLoad.Save does; returns the stored text.</summary>
    public static string StoreProfile(string id, User user)
    {
        User savedUser = SaveLoad.savedUser;
        string userId = SaveLoad._userId;
        SaveLoad.savedUser = user;
        SaveLoad._userId = id;
        SaveLoad.Save();
        SaveLoad.savedUser = savedUser;
        SaveLoad._userId = userId;
        return PlayerPrefs.GetString("User" + id);
    }

    /// <summary>The profile stored in PlayerPrefs under "User" + id.</summary>
    public static User SavedProfile(string id)
    {
        byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString("User" + id));
        return (User)new XmlSerializer(typeof(User)).Deserialize(new MemoryStream(bytes));
    }

    /// <summary>An account on the server stand-in, made as the sign-up page would; returns its user id.</summary>
    public static string Account(string username, string password)
    {
        using (HttpClient client = new HttpClient())
        {
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "username", username }, { "password", password } });
            string answer = client.PostAsync(ServerUrl + "student/api/v3/signup", form).Result.Content.ReadAsStringAsync().Result;
            return JsonDocument.Parse(answer).RootElement.GetProperty("userId").GetString();
        }
    }

    public static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static bool Active(string name)
    {
        GameObject o = GameObject.Find(name);
        return o != null && o.activeInHierarchy;
    }
}
