/*
 * Drives the one shared game through typed commands and checks the plugin's static state after
 * each step. The first test shows that reinit reads a rewritten config file again. The second
 * shows that players, the packet-driven kill counter and the first-time flag follow the lobby and
 * level transitions. Because every test uses that same game, each one leaves it as the others
 * expect, for example by leaving with the players it joined.
 */
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using ReactorLightsOff.Patches;
using Xunit;

namespace Tests;

public class ExtraSettingsSessionTests
{
    [Fact]
    public void ReinitReadsEveryFileAgainSoAnEditedValueShows()
    {
        var game = TestGame.Instance;
        // Two entries are written in file order, so after reinit the list holds both and index 1
        // is the LevelID 101 entry with cost 40.
        File.WriteAllText(TestGame.ConfigFile("EnemyCost.json"),
            """[{ "LevelID": 100, "EnemyCost": 25 }, { "LevelID": 101, "EnemyCost": 40, "internalEnabled": true }]""");

        game.Execute("reinit");

        Assert.Equal(2, CustomSpawnCapSetup.SpawnCapInfo.Count);
        Assert.Equal(40, CustomSpawnCapSetup.SpawnCapInfo[1].EnemyCost);
    }

    [Fact]
    public void PlayersJoiningInLevelAreListedPacketsReachTheirHandlersAndTheLobbyClearsTheRun()
    {
        var game = TestGame.Instance;
        game.Execute("lobby");
        // A player who joins before enter is not listed.
        game.Execute("join Early");
        Assert.Empty(GameStateManager_Update_Postfix.PlayersInLobby);

        game.Execute("enter");
        game.Execute("join Bob");
        game.Execute("join Ann");
        // Ann joins and then leaves, so Bob is the only name left.
        game.Execute("leave Ann");
        Assert.Equal(["Bob"], GameStateManager_Update_Postfix.PlayersInLobby.Select(p => p.NickName));

        // The packet carries the counter before the increase, so 4 gives a kill count of 5.
        game.Execute("""packet Enemy_Count_Sync {"LG_Layer":0,"CounterBeforeIncrease":4}""");
        Assert.Equal(5, ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled);

        // Going back to the lobby clears the players, resets the kill count to 0 and sets the
        // first-time flag again for the next build.
        game.Execute("lobby");
        Assert.Empty(GameStateManager_Update_Postfix.PlayersInLobby);
        Assert.Equal(0, ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled);
        Assert.True(LG_Distribute_WardenObjective_Build_Prefix.IsFirstTime);
        // Both remaining players leave so the shared game holds none of this test's joins.
        game.Execute("leave Bob");
        game.Execute("leave Early");
    }
}
