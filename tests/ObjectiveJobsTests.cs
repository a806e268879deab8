/*
 * Runs the game with scripted commands and checks its printed log for two objective jobs. The hunt
 * objective counts kills of one enemy ID toward a target and runs events at set kill counts. The
 * expedition timer counts down, syncs its state by packet and fails the expedition at zero. Every
 * run loads the shared Level plus one custom config file. Each job is checked as master, as a
 * client fed packets, and with a config whose LevelID is not the level's 100.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

/// <summary>The objective jobs: the hunt objective and the expedition fail timer.</summary>
public class ObjectiveJobsTests
{
    // Enemy_0 (Striker) and Enemy_1 (Tank) in zone 0; Enemy_2 and Enemy_3 (Tanks) in zone 1, whose boss-death event unlocks zone 2's door.
    const string Level = """
        { "LevelLayoutData": 100, "Players": [ { "Name": "Player" }, { "Name": "Bob" } ],
          "Zones": [ { "Zone": "Reality/MainLayer/0", "Enemies": [ { "Id": 30 }, { "Id": 43 } ] },
            { "Zone": "Reality/MainLayer/1", "Door": {}, "Enemies": [ { "Id": 43 }, { "Id": 43 } ], "EventsOnBossDeath": [ { "Type": 2, "LocalIndex": 2 } ] } ],
          "DataBlocks": { "ChainedPuzzleDataBlock": [ { "persistentID": 1 } ],
            "EnemyDataBlock": [ { "persistentID": 30, "name": "Striker" }, { "persistentID": 43, "name": "Tank" } ] } }
        """;

    /// <summary>
    /// The file name decides which job reads the JSON. "build" and "enter" come first so that every
    /// command list starts inside the built level.
    /// </summary>
    static string Run(string file, string json, params string[] commands) =>
        TestGame.RunLevel(TestGame.Custom((file, json)), TestGame.LevelFile(Level), ["build", "enter", .. commands]);

    /// <summary>
    /// Hunts EnemyID 43, the Tank, of which the level has three (Enemy_1 to Enemy_3), so needing 3
    /// kills means the last Tank completes layer 1, printed as SecondaryLayer. The level argument
    /// lets a test aim the config at a level that is not loaded.
    /// </summary>
    static string Hunt(uint level) => $$"""
        [{ "LevelID": {{level}}, "internalEnabled": true, "EnemyID": 43, "ShowWardenIntel": true, "showCustomProgressionMessage": true, "ProgressionMessage": "TANKS",
           "UseOnBossDeathEvents": true, "numberOfKillsNeeded": 3, "CompleteObjective": true, "UseEventsOnKills": true, "TargetedObjectiveLayer": 1,
           "EventsOnKills": [ { "KillRequirement": 2, "EventsInfo": [ { "Type": 9, "LocalIndex": 1, "EnemyWaveData": {} } ] } ] }]
        """;

    [Fact]
    public void HuntedKillsCountOnTheMasterRunTheirEventsAndCompleteTheObjective()
    {
        var output = Run("HunterEnemyObjective.json", Hunt(100), "kill Enemy_0", "kill Enemy_1", "kill Enemy_2", "kill Enemy_3", "show objectives");

        // The Striker is not the hunted ID, so its kill is followed straight by the next prompt,
        // with no intel and no packet.
        Assert.Matches(@"Enemy_0 \(Striker\) killed\n> kill", output);
        // On the master a counted kill shows the tally against 3 and sends a sync packet carrying
        // the count before this kill, which is 0 for the first Tank.
        Assert.Matches(@"Enemy_1 \(Tank\) killed\nwarden intel: .*NUMBER KILLED: </color><color=orange>1</color>.*NEEDED: </color><color=orange>3(.*\n)*sent Enemy_Count_Sync_Action_Test \{""LG_Layer"":1,""CounterBeforeIncrease"":0\}\n> kill", output);
        // The second Tank meets KillRequirement 2, so its kill events run, and the log after them
        // must also show the boss-death unlock of Zone_2's door.
        Assert.Matches(@"Enemy_2 \(Tank\) killed\n.*NUMBER KILLED: </color><color=orange>2.*\nwarden event: SpawnEnemyWave in Reality/MainLayer/Zone_1\n(.*\n)*warden event: UnlockSecurityDoor in Reality/MainLayer/Zone_2", output);
        Assert.Matches(@"Enemy_3 \(Tank\) killed\n.*\nobjective SecondaryLayer: Complete", output);
        Assert.Contains("sub objective: Hunting Objective | TANKS: <color=orange>3</color>/3", output);
        // Kills past the requirement of 2 must not run the kill events a second time.
        Assert.Single(Regex.Matches(output, "warden event: SpawnEnemyWave"));
    }

    [Fact]
    public void OnAClientKillsCountOnlyByPacketAndAHuntOfAnotherLevelCountsNothing()
    {
        // The client's own kill must count nothing. The packet's CounterBeforeIncrease of 2 must
        // bring the tally to 3 and complete the layer.
        var client = Run("HunterEnemyObjective.json", Hunt(100), "role client", "kill Enemy_1",
            """packet Enemy_Count_Sync_Action_Test {"LG_Layer":1,"CounterBeforeIncrease":2}""");
        Assert.Matches(@"Enemy_1 \(Tank\) killed\n> packet", client);
        Assert.Matches(@"NUMBER KILLED: </color><color=orange>3</color>(.*\n)*objective SecondaryLayer: Complete", client);
        Assert.DoesNotContain("sent Enemy_Count_Sync_Action_Test", client);

        // With LevelID 101 nothing is set up, so there is neither warden output nor the setup log
        // line.
        var other = Run("HunterEnemyObjective.json", Hunt(101), "kill Enemy_2");
        Assert.DoesNotContain("warden", other);
        Assert.DoesNotContain("Setting up EnemyID", other);
    }

    /// <summary>
    /// A 61.05-second timer that starts only once layer 1 (SecondaryLayer) is solved. The tests
    /// derive their other variants by string replacement on this text.
    /// </summary>
    const string Timer = """[{ "LevelID": 100, "internalEnabled": true, "TimerMessage": "MELTDOWN IN", "TimeUntilFailure": 61.05, "EnableTimerAfterWardenObjectiveCompletion": true, "WardenObjectiveTimerStart": 1 }]""";

    [Fact]
    public void ExpeditionTimerStartsWhenTheLayerIsSolvedSurvivesAReloadAndFailsTheExpeditionAtZero()
    {
        var output = Run("TimedExpedition.json", Timer, "frames 1", "state SecondaryLayer WardenObjectiveItemSolved", "frames 2", "show hud",
            "checkpoint", "frames 5", "reload", "frames 1");
        // The timer stays inactive until the layer is solved. The time 61.01 splits into Minutes 1
        // and Seconds 1, which the HUD shows as 01:01.
        Assert.Matches(@"> frames 1\nsent TimedExpeditionSync \{""TimerActive"":false(.*\n)*sent TimedExpeditionSync \{""TimerActive"":true,""Time"":61.01,""Minutes"":1,""Seconds"":1\}", output);
        Assert.Contains("hud text TitleText(Clone): \"MELTDOWN IN: \n<color=orange>01:01</color>\"", output);
        // After reloading the checkpoint taken near 61.01, the timer goes on below that value, at
        // 60.98, instead of starting over from 61.05.
        Assert.Matches(@"> reload\n(.*\n)*> frames 1\nsent TimedExpeditionSync \{""TimerActive"":true,""Time"":60.98", output);

        // Replacing the "true" before "WardenObjectiveTimerStart" turns off the wait for the
        // objective. The 0.03-second timer therefore runs from the start and reaches zero within
        // three frames.
        var fail = Run("TimedExpedition.json", Timer.Replace("61.05", "0.03").Replace("true, \"Wa", "false, \"Wa"), "frames 3", "show lobby");
        Assert.Matches(@"game state: InLevel -> AfterLevel\nsent TimedExpeditionFail \{\}", fail);

        // Disabled after the layer's objective: the timer runs from the start and stops for good once the layer is solved.
        var stop = Run("TimedExpedition.json", Timer.Replace("EnableTimerAfterWardenObjectiveCompletion", "DisableAfterObjectiveCompletion"),
            "frames 1", "state SecondaryLayer WardenObjectiveItemSolved", "frames 2", "show hud");
        Assert.Contains("sent TimedExpeditionSync {\"TimerActive\":true,\"Time\":61.03", stop);
        // Once the layer is solved, each of the two frames sends an inactive sync, and the HUD
        // title stays gone from then on.
        Assert.Matches(@"> frames 2\n(sent TimedExpeditionSync \{""TimerActive"":false,.*\n){2}ran", stop);
        Assert.DoesNotContain("hud text TitleText(Clone)", stop[stop.IndexOf("> show hud")..]);
    }

    [Fact]
    public void OnAClientTheTimerFollowsThePacketsAndATimerOfAnotherLevelIsNotSetUp()
    {
        // The client sends no sync of its own. Its HUD takes 01:15 from the packet's Minutes and
        // Seconds, and the fail packet ends the level.
        var client = Run("TimedExpedition.json", Timer, "role client", "frames 2",
            """packet TimedExpeditionSync {"TimerActive":true,"Time":75.5,"Minutes":1,"Seconds":15}""", "show hud", "packet TimedExpeditionFail {}");
        Assert.DoesNotContain("sent TimedExpeditionSync", client);
        Assert.Contains("<color=orange>01:15</color>", client);
        Assert.Contains("game state: InLevel -> AfterLevel", client);

        // Even with the layer solved, a config for level 101 never sets up, starts or syncs a
        // timer.
        var other = Run("TimedExpedition.json", Timer.Replace("100", "101"), "state SecondaryLayer WardenObjectiveItemSolved", "frames 2");
        Assert.DoesNotContain("TimedExpeditionSync", other);
        Assert.DoesNotContain("Setting up timer manager", other);
    }
}
