using GTFO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// The stand-in game, started once for the test run as the program starts it: Harmony patches are
/// process-wide, so every test drives the same game.
/// </summary>
public static class TestGame
{
    static readonly Lazy<Game> game = new(() => Game.Start(AppContext.BaseDirectory, "GTFO"));

    public static Game Instance => game.Value;
}
