using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game through the host as a player types: commands in, what was printed out. Each play
/// has a save folder of its own, which is also the working folder (the editor's dev save writes
/// under it).
/// </summary>
sealed class Play : IDisposable
{
    public readonly string folder;
    public Host host { get; private set; }
    /// <summary>What the start printed (the sounds it began).</summary>
    public readonly string started;
    private readonly string working_folder = Environment.CurrentDirectory;

    /// <summary>The repository's Assets folder, found above the test's own folder.</summary>
    public static readonly string assets = Enumerable.Range(0, 8)
        .Select(_up => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, string.Concat(Enumerable.Repeat("../", _up)), "Assets")))
        .First(Directory.Exists);

    /// <summary>Lvl 1: B4 onto B5, reveal R9 on the path and carry it out of the way.</summary>
    public static readonly string[] win_level_1 = { "click 1 0", "click 0 0", "click 1 1", "click 1 1", "click 0 2", "wait 3" };

    /// <summary>In the editor, a colour tile and then a card put on it, which the editor refuses.</summary>
    public static readonly string[] card_on_colour_tile = { "press editor", "press open-tiles", "press tile-blue", "click 1 0", "press close-tiles", "press open-cards", "click 1 0" };

    /// <summary>A new run; _debug_level is the file given with --debug-level.</summary>
    public Play(bool _dev = false, string _folder = null, string _debug_level = null)
    {
        folder = _folder ?? Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
        started = capture(() => host = new Host(folder, _dev, assets, _debug_level));
    }

    /// <summary>Starts the program again on the same save folder, as a new run would.</summary>
    public Play again(bool _dev = false) => new Play(_dev, folder);

    public string run(params string[] _commands) => capture(() => { foreach (string c in _commands) host.execute(c); });

    public string look() => run("look");

    private static string capture(Action _action)
    {
        TextWriter before = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { _action(); }
        finally { Console.SetOut(before); }
        return output.ToString();
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = working_folder;
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}
