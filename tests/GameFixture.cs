using System.Diagnostics;
using GTFO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// The stand-in game, started once for the test run as the program starts it, with an empty
/// custom folder: Harmony patches are process-wide, so every test drives the same game.
/// </summary>
public static class TestGame
{
    public static readonly string CustomPath = Directory.CreateTempSubdirectory("custom").FullName;

    static readonly Lazy<Game> game = new(() => Game.Start(AppContext.BaseDirectory, "GTFO", CustomPath));

    public static Game Instance => game.Value;

    public static string ConfigFile(string name) => Path.Combine(CustomPath, "ExtraSettings", name);

    /// <summary>
    /// A new custom folder holding the example one's files (none of which matches a level) with the
    /// given files written over them: (file name, JSON).
    /// </summary>
    public static string Custom(params (string Name, string Json)[] files)
    {
        var custom = Directory.CreateTempSubdirectory("custom").FullName;
        var folder = Directory.CreateDirectory(Path.Combine(custom, "ExtraSettings")).FullName;
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "custom", "ExtraSettings")))
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        foreach (var (name, json) in files)
            File.WriteAllText(Path.Combine(folder, name), json);
        return custom;
    }

    /// <summary>Writes a level file for a run; returns its path.</summary>
    public static string LevelFile(string json)
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory("level").FullName, "level.json");
        File.WriteAllText(path, json);
        return path;
    }

    /// <summary>Runs the game program itself with a custom folder and typed commands; returns what it printed.</summary>
    public static string Run(string customPath, params string[] commands) => RunLevel(customPath, null, commands);

    /// <summary>Runs the game program itself with a custom folder, a level file (or the default one) and typed commands; returns what it printed.</summary>
    public static string RunLevel(string customPath, string levelFile, params string[] commands)
    {
        string[] arguments = levelFile == null ? ["--custom", customPath] : ["--custom", customPath, "--level", levelFile];
        var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "GTFO"), arguments)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using var process = Process.Start(start);
        foreach (var command in commands.Append("quit"))
            process.StandardInput.WriteLine(command);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEndAsync();
        var errors = process.StandardError.ReadToEndAsync();
        Assert.True(process.WaitForExit(60_000), "the game did not quit");
        return output.Result + errors.Result;
    }
}
