using System;

/// <summary>
/// The start: dotnet run --project host [save-folder] [--dev]. Reads the player's commands from the
/// console, one a line, until quit.
/// </summary>
static class Program
{
    static int Main(string[] _args)
    {
        bool dev = Array.IndexOf(_args, "--dev") >= 0;
        string save_folder = Array.Find(_args, _a => !_a.StartsWith("--")) ?? "save";
        var host = new Host(save_folder, dev);
        Console.WriteLine("Type commands (help lists them).");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.execute(line)) break;
        }
        return 0;
    }
}
