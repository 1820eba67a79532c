using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Runs the game through the host as a player would: its scenes, prefabs, frame loop and commands.
/// The game keeps static state, so tests run one at a time; saved progress goes to a folder of
/// the test run's own, removed at the end.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string _prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    /// <summary>
    /// The prefabs are there before the game's first class loads, as in Unity.
    /// </summary>
    [ModuleInitializer]
    internal static void Prepare()
    {
        PlayerPrefs.Folder = _prefs;
        GameHost.Prepare();
        AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
        {
            if (Directory.Exists(_prefs))
            {
                Directory.Delete(_prefs, true);
            }
        };
    }

    protected GameTest()
    {
        Console.SetOut(Output);
    }

    /// <summary>
    /// Starts a run in SCENE with PROGRESS levels won.
    /// </summary>
    protected void Start(string scene = GameHost.START_UP, int progress = 0)
    {
        UserData.Instance.HighestAvailableLevel = progress;
        GameHost.Start(scene);
    }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            GameHost.Run(command);
        }
    }

    /// <summary>
    /// Aims straight up and releases.
    /// </summary>
    protected void Shoot()
    {
        Run("mouse 540 1500", "down game_board/target_surface", "up game_board/target_surface");
    }

    protected void Land(string ball = "game_board/regular(Clone)")
    {
        Run("hit game_board/bottom_wall " + ball, "frames 130");
    }

    /// <summary>
    /// Sets the level builder's cell at ROW, COL as a player does: pointer on it, Space, pick,
    /// type, Return.
    /// </summary>
    protected void SetCell(int row, int col, CellsItemType type, int count)
    {
        var cell = "level_builder/cells_container/cell(Clone)#" + (row * 7 + col + 1);
        Run("enter " + cell, "key Space", "pick " + cell + "/editable/dropDown " + (int)type, "type " + cell + "/editable/text " + count, "key Return", "exit " + cell);
    }

    protected GameObject Find(string path)
    {
        return GameHost.Find(path);
    }

    protected string Text(string path)
    {
        return Find(path).GetComponent<TextMesh>().text;
    }

    /// <summary>
    /// What the game printed since the last call.
    /// </summary>
    protected string Printed()
    {
        var text = Output.ToString();
        Output.GetStringBuilder().Clear();
        return text;
    }

    public void Dispose()
    {
        Console.SetOut(_console);
    }
}
