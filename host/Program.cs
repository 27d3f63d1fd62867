// The start: runs the game the way Unity would (scenes, assets, frame loop) and reads commands.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        // Defaults: seed 1, and the prefs file in a .zombiegame folder under the user profile.
        int seed = 1;
        string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombiegame", "prefs.json");
        string script = null;
        // --seed and --prefs each take the next argument, and any other argument becomes the
        // script path, so the last one wins. A trailing flag with no value is itself taken as the
        // script path.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
            else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else script = args[i];
        }
        // Makes sure the prefs file's folder exists before the session starts.
        string dir = Path.GetDirectoryName(Path.GetFullPath(prefs));
        if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

        Console.WriteLine("Commands: wait SECONDS | tap X Z | call Component[#n] Method [int...] | show | quit");
        GameSession.Start(seed, prefs);
        // With a script path, commands are read from that file; otherwise they come from standard
        // input.
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Echoes commands that are not typed live, so the output shows which command produced
            // each result.
            if (script != null || Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (line == "quit") break;
            string output = GameSession.Execute(line);
            if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
        }
        return 0;
    }
}
