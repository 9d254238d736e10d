// The start: does Unity's part for the game's scripts. It builds each scene in code, runs frames
// and reads the player's commands from standard input, one a line.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const string Usage = "options: --server (the sign-in server stand-in on 127.0.0.1:3000) | --platform NAME | --prefs FILE | --debug SAVEFILE WORLD PACKAGE LEVEL";

    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--server":
                    Server.Start(3000);
                    break;
                case "--platform":
                    Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]);
                    break;
                case "--prefs":
                    PlayerPrefs.FilePath = args[++i];
                    break;
                case "--debug":
                    Scenes.debugSave = args[++i];
                    Scenes.debugWorld = int.Parse(args[++i]);
                    Scenes.debugPackage = int.Parse(args[++i]);
                    Scenes.debugLevel = int.Parse(args[++i]);
                    break;
                default:
                    Console.WriteLine(Usage);
                    return;
            }
        }
        Scenes.Register();
        SceneManager.LoadScene(0);
        Frames.Step();
        Console.WriteLine(Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == string.Empty || line.StartsWith("#"))
                continue;
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Run(line);
        }
    }

    /// <summary>The read loop's step: a command that can't be carried out prints an ERROR line, and the run goes on.</summary>
    public static void Run(string line)
    {
        try
        {
            Commands.Execute(line);
        }
        catch (Exception e)
        {
            Console.WriteLine("ERROR: " + line.Trim() + ": " + e.Message);
        }
    }
}
