using System;

/// <summary>
/// The start: dotnet run --project host [save-folder] [--dev] [--debug-level level-file]. Reads the
/// player's commands from the console, one a line, until quit.
/// </summary>
static class Program
{
    static int Main(string[] _args)
    {
        bool dev = Array.IndexOf(_args, "--dev") >= 0;
        int debug_at = Array.IndexOf(_args, "--debug-level");
        string debug_level = debug_at >= 0 && debug_at + 1 < _args.Length ? _args[debug_at + 1] : null;
        string save_folder = Array.Find(_args, _a => !_a.StartsWith("--") && _a != debug_level) ?? "save";
        var host = new Host(save_folder, dev, null, debug_level);
        Console.WriteLine("Type commands (help lists them).");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.execute(line)) break;
        }
        return 0;
    }
}
