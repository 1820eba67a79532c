// The start: `dotnet run --project host` opens the start-up scene, `-- level_builder` the level
// builder. Reads one command a line from standard input and runs a frame after each.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var root = GameHost.FindRoot();
        PlayerPrefs.Folder = Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(root, ".playerprefs");
        GameHost.Start(args.Length > 0 ? args[0] : GameHost.START_UP);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            GameHost.Run(line);
        }
    }
}
