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

    /// <summary>Runs the game program itself with a custom folder and typed commands; returns what it printed.</summary>
    public static string Run(string customPath, params string[] commands)
    {
        var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "GTFO"), ["--custom", customPath])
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
