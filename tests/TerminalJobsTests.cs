/*
 * Checks three terminal jobs by running the game with one config file and typing commands into
 * terminals picked by zone prefix and index. The jobs are a portal start command, the zone repair
 * objective that turns lights back on, and random uplinks. The tests read the printed log, often
 * with multi-line regexes that prove one step follows another. They also cover reloads of a
 * checkpoint, and configs for level 101 or disabled, which must add no commands.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

/// <summary>The terminal jobs: portal command, zone repair, random uplinks (the hunt objective and the expedition timer are in ObjectiveJobsTests).</summary>
public class TerminalJobsTests
{
    // Serials: zone 0 TERMINAL_100/101; zone 1 SECDOOR_102, TERMINAL_103/104, PORTAL_105; zone 2 SECDOOR_106, TERMINAL_107.
    const string Level = """
        { "LevelLayoutData": 100, "UplinkRounds": 2,
          "Zones": [ { "Zone": "Reality/MainLayer/0", "Terminals": 2 }, { "Zone": "Reality/MainLayer/1", "Door": {}, "Terminals": 2, "Portal": true },
            { "Zone": "Reality/MainLayer/2", "Door": {}, "Terminals": 1 } ],
          "DataBlocks": { "ChainedPuzzleDataBlock": [ { "persistentID": 1 }, { "persistentID": 4 }, { "persistentID": 5, "TriggerAlarmOnActivate": true } ] } }
        """;

    /// <summary>
    /// A terminal command reads "prefix index text", where the index counts terminals within that
    /// zone.
    /// </summary>
    const string Zone0 = "terminal Reality/MainLayer/0", Zone1 = "terminal Reality/MainLayer/1", Zone2 = "terminal Reality/MainLayer/2";

    static string Run(string file, string json, params string[] commands) =>
        TestGame.RunLevel(TestGame.Custom((file, json)), TestGame.LevelFile(Level), ["build", "enter", .. commands]);

    /// <summary>
    /// The command is typed on TERMINAL_101, zone 0's second terminal, and starts PORTAL_105 in
    /// zone 1. A puzzle of 0 makes the portal start with no scan.
    /// </summary>
    static string Portal(uint level, uint puzzle) => $$"""
        [{ "LevelID": {{level}}, "internalEnabled": true, "PortalInfo": [{ "PortalZoneIndex": 1, "TerminalIndex": 1, "AddTerminalCommand": true,
           "TerminalCommand": "PORTAL_START", "TerminalDescription": "START THE PORTAL", "ChainedPuzzleID": {{puzzle}} }] }]
        """;

    [Fact]
    public void PortalCommandRunsItsScanAndThenStartsThePortalOncePerCheckpoint()
    {
        // The checkpoint comes before the command, so the reload goes back to the state before it
        // and prints the terminal's header again.
        var output = Run("TerminalPortalCommand.json", Portal(100, 4),
            "checkpoint", $"{Zone0} 1 PORTAL_START", "frames 3", "scan", "reload", "frames 2", "show terminals");

        // The scan activates only after TERMINAL_101's queue has ended.
        Assert.Matches(@"Processing Command\.\.\..*\n.*Biometric Scan Required.*\n(.*\n)*TERMINAL_101 end of queue\nchained puzzle 4: Activate", output);
        // Finishing the scan announces the portal in zone 1 and runs its key insert sequence.
        Assert.Matches(@"> scan\n(.*\n)*warden intel: .*PORTAL_105.* IS STARTING UP IN .*ZONE_1.*\nPORTAL_105: key insert sequence done", output);
        Assert.Matches(@"> frames 2\nTERMINAL_101 line: .*PORTAL MAINTENANCE TERMINAL FOR PORTAL_105", output);
        // The command is registered once, in a unique command slot, and flagged OnlyOnce.
        Assert.Contains("command PORTAL_START (UniqueCommand5, OnlyOnce): START THE PORTAL\n", output);
    }

    [Fact]
    public void PortalWithoutScanStartsAtOnceAndAConfigOfAnotherLevelAddsNoCommand()
    {
        // Running the command twice must start the portal only once, with no scan at all.
        var direct = Run("TerminalPortalCommand.json", Portal(100, 0), $"{Zone0} 1 PORTAL_START", "frames 2", $"{Zone0} 1 PORTAL_START", "frames 2");
        Assert.Matches(@"Preparing Portal For Startup.*\n(.*\n)*TERMINAL_101 end of queue\nwarden intel: .*PORTAL_105(.*\n)*PORTAL_105: key insert sequence done", direct);
        Assert.Single(Regex.Matches(direct, "key insert sequence done"));
        Assert.DoesNotContain("chained puzzle", direct);

        var other = Run("TerminalPortalCommand.json", Portal(101, 0), $"{Zone0} 1 PORTAL_START", "frames 2");
        Assert.Contains("'PORTAL_START' is not a valid command", other);
        Assert.DoesNotContain("PORTAL MAINTENANCE", other);

        // An empty config array still lets the level's own portal set up as usual.
        Assert.Contains("Portal_105 is being setup", Run("TerminalPortalCommand.json", "[]"));
    }

    /// <summary>
    /// Zone 1 is repaired on its own terminal, using a code taken from the logs. Zone 2 needs the
    /// alarm scan of puzzle 5 and verification on zone 0's terminal 1, TERMINAL_101. Two repairs
    /// complete the objective.
    /// </summary>
    const string LightsOn = """
        [{ "LevelID": 100, "internalEnabled": true, "IsObjective": true, "ObjectiveAmountNeeded": 2, "HaveCustomProgressionMessage": true, "CustomProgressionMessage": "REPAIRED:",
           "ObjectiveInfo": [
             { "ZoneNeedingRepaired": 1, "RepairFromTerminal": true, "UniqueCommandSlotNumber": 2, "NeedVerificationCode": true, "UniqueCommandSlotForVerification": 3,
               "NewLightIntensityOnRepair": 1, "CloseAndLockSecurityDoor": true, "EventsOnEndSequence": [ { "Type": 4, "LocalIndex": 1, "EnemyWaveData": {} } ],
               "EventsOnVerifyCodeStart": [], "EventsOnOtherTerminalVerifySequence": [] },
             { "ZoneNeedingRepaired": 2, "RepairFromTerminal": true, "ChainedPuzzleID": 5, "UniqueCommandSlotNumber": 4, "VerifyCommandFromOtherTerminal": true,
               "UniqueCommandSlotForVerification": 5, "VerificationTerminalIndex": 1, "NewLightIntensityOnRepair": 1, "EventsOnEndSequence": [],
               "EventsOnVerifyCodeStart": [], "EventsOnOtherTerminalVerifySequence": [ { "Type": 10, "LocalIndex": 2, "EnemyWaveData": {} } ] } ] }]
        """;

    [Fact]
    public void ZoneRepairGoesFromCommandToScanToVerificationThenLightsOnAndTheObjectiveAtTheAmountNeeded()
    {
        // A first run only reads the log to learn zone 1's code. The second run can use that code
        // because it builds the same level from the same config.
        var logs = Run("LightsOnObjective.json", LightsOn, $"{Zone0} 0 READ ZONE_1_REPAIR_CODE.LOG", "frames 1");
        var code = Regex.Match(logs, "TERMINAL_100 output: THE REPAIR VERIFICATION CODE FOR ZONE_1 IS (\\w+)").Groups[1].Value;
        // The job turns zone 1's lights off when it sets up.
        Assert.Contains("zone Reality/MainLayer/Zone_1: lights off", logs);

        var output = Run("LightsOnObjective.json", LightsOn,
            $"{Zone1} 0 REPAIR_ZONE", "frames 3", "scan", $"{Zone1} 0 VERIFY_REPAIR WRONG", "frames 1", "show hud",
            $"{Zone1} 0 VERIFY_REPAIR {code}", "frames 2", "scan", "frames 1",
            $"{Zone2} 0 REPAIR_ZONE", "frames 2", "scan", $"{Zone0} 1 VERIFY_REPAIR", "frames 3", "scan", "show objectives");

        Assert.Matches(@"Biometric scan needed.*\n(.*\n)*TERMINAL_103 end of queue\nchained puzzle 4: Activate", output);
        // A wrong code is rejected, and the HUD names TERMINAL_100 as the terminal holding the
        // code.
        Assert.Contains("TERMINAL_103 output: Incorrect verification code detected", output);
        Assert.Contains("hud timer: shown, title \"VERIFICATION CODE NEEDED FROM THE LOGS OF <color=orange>TERMINAL_100</color>\"", output);
        // The right code leads to a second run of puzzle 4, then the lights, the closing of zone
        // 1's door 102 from CloseAndLockSecurityDoor, and a tally of 1 of 2.
        Assert.Matches(@"Verification code accepted!(.*\n)*chained puzzle 4: Activate\n(.*\n)*> scan\n(.*\n)*warden event: AllLightsOn(.*\n)*door 102: Close -> Closed\n(.*\n)*zone Reality/MainLayer/Zone_1: lights on\nwarden intel: .*ZONE REPAIRED!.*1</color>/<color=orange>2", output);
        // Zone 2's puzzle 5 raises the alarm, and its EventsOnOtherTerminalVerifySequence is
        // expected to show up as StopEnemyWaves in Zone_2.
        Assert.Matches(@"WARNING: STARTING ALARM!(.*\n)*chained puzzle 5: Activate(.*\n)*warden event: StopEnemyWaves in Reality/MainLayer/Zone_2", output);
        // Verifying on TERMINAL_101 lights zone 2 and brings the tally to 2 of 2, completing
        // MainLayer.
        Assert.Matches(@"TERMINAL_101 output: Verification process complete(.*\n)*zone Reality/MainLayer/Zone_2: lights on\nwarden intel: .*2</color>/<color=orange>2</color>\nobjective MainLayer: Complete", output);
        Assert.Contains("sub objective:  | REPAIRED: <color=orange>2</color> / <color=orange>2</color>", output);
        // Zone 2's entry does not ask to close its door, so door 106 never appears.
        Assert.DoesNotContain("door 106", output);
    }

    [Fact]
    public void ZoneRepairNotAnObjectiveIsNotCountedIsResetByAReloadAndAConfigOfAnotherLevelChangesNothing()
    {
        // With IsObjective false, the repair is announced as not counted. The reload then returns
        // zone 2 to dark and prints its repair terminal again.
        var notCounted = Run("LightsOnObjective.json", LightsOn.Replace("\"IsObjective\": true", "\"IsObjective\": false"),
            "checkpoint", $"{Zone2} 0 REPAIR_ZONE", "frames 2", "scan", $"{Zone0} 1 VERIFY_REPAIR", "frames 3", "scan", "reload", "frames 1");
        Assert.Contains("zone Reality/MainLayer/Zone_2: lights on", notCounted);
        Assert.Matches(@"> frames 1\n(.*\n)*zone Reality/MainLayer/Zone_2: lights off\nTERMINAL_107 line: .*ZONE REPAIR TERMINAL", notCounted);
        Assert.Contains("IS NOT COUNTED", notCounted);
        Assert.DoesNotContain("ZONE REPAIRED", notCounted);

        // For level 101 the lights stay on, and REPAIR_ZONE is not a known command.
        var other = Run("LightsOnObjective.json", LightsOn.Replace("100", "101"), $"{Zone1} 0 REPAIR_ZONE", "frames 2");
        Assert.DoesNotContain("lights off", other);
        Assert.Contains("'REPAIR_ZONE' is not a valid command", other);
    }

    /// <summary>
    /// TERMINAL_104 gets a normal uplink with the level's 2 rounds, completion events and a
    /// sub-objective status. TERMINAL_100 gets a corrupted uplink.
    /// </summary>
    const string Uplinks = """
        [{ "LevelID": 100, "internalEnabled": true, "UplinkInfo": [
           { "TerminalZone": 1, "TerminalIndex": 1, "UplinkSeed": 7, "SubWardenStatusAfterUplink": 5, "EventsOnUplinkCompete": [ { "Type": 1, "LocalIndex": 2, "EnemyWaveData": {} } ] },
           { "TerminalZone": 0, "TerminalIndex": 0, "UplinkSeed": 9, "isCorruptedUplink": true, "EventsOnUplinkCompete": [] } ] }]
        """;

    [Fact]
    public void RandomUplinkConnectsVerifiesItsRoundsAndOnCompletionRunsItsEventsAndSetsTheSubObjective()
    {
        // A first run lists the terminals to learn TERMINAL_104's IP and the round keys for the
        // second run.
        var shown = Run("RandomTerminalUplinks.json", Uplinks, "show terminals");
        var ip = Regex.Match(shown, @"TERMINAL_104 line: .*UPLINK TERMINAL.*\nUPLINK ID: ([\d.]+)").Groups[1].Value;
        // The key regex collects every round of every uplink in listing order. The test takes
        // keys[2] and keys[3] as TERMINAL_104's rounds 1 and 2.
        var keys = Regex.Matches(shown, @"uplink round \d: .*key X\d\d \((\w+)\)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Matches(@"TERMINAL_100 line: .*\nUPLINK ID: [\d.]+\n(.*\n)*  uplink [\d.]+ \(corrupted\)", shown);

        var output = Run("RandomTerminalUplinks.json", Uplinks,
            $"{Zone1} 1 UPLINK_CONNECT 1.2.3.4", "frames 1", $"{Zone1} 1 UPLINK_CONNECT {ip}", "frames 1", $"{Zone1} 1 UPLINK_VERIFY WRONG", "frames 1",
            $"{Zone1} 1 UPLINK_VERIFY {keys[2]}", "frames 1", $"{Zone1} 1 UPLINK_VERIFY {keys[3]}", "frames 1",
            "show terminals", "show objectives", "reload", "frames 1");

        // Connecting to a wrong IP fails with no such uplink, and the terminal then shows the
        // right IP.
        Assert.Contains($"Failed to connect to 1.2.3.4: no such uplink (Fail, 0s)\nTERMINAL_104 output: USE IP: <color=orange>{ip}</color>", output);
        // A wrong code does not end the uplink, and round 2 still follows round 1.
        Assert.Matches(@"Detecting OnStartSequence(.*\n)*.*UPLINK ROUND 1/2(.*\n)*.*WRONG is not the right code(.*\n)*.*UPLINK ROUND 2/2", output);
        // The last right key at once runs the completion event and sets the layer to
        // SolveWardenObjectiveItem.
        Assert.Matches($@"UPLINK_VERIFY {keys[3]}\nwarden event: OpenSecurityDoor in Reality/MainLayer/Zone_2\nobjective MainLayer: SolveWardenObjectiveItem", output);
        Assert.Contains($"uplink {ip}: round 2/2, solved, gui shown", output);
        Assert.Contains("objective interaction: SolveWardenObjectiveItem in MainLayer, sub objective GoToElevator", output);
        // After the reload the uplink terminal's header is printed again.
        Assert.Matches(@"> reload\n(.*\n)*> frames 1\nTERMINAL_104 line: .*UPLINK TERMINAL", output);
        Assert.Matches($@"TERMINAL_104 output: UPLINK {Regex.Escape(ip)} ESTABLISHED\nTERMINAL_104 end of queue", output);
    }

    [Fact]
    public void RandomUplinksOfAnotherLevelOrDisabledMakeNoUplink()
    {
        // With level 101 or internalEnabled false, there is no uplink terminal text and no
        // UPLINK_CONNECT command.
        foreach (var json in new[] { Uplinks.Replace("100", "101"), Uplinks.Replace("\"internalEnabled\": true", "\"internalEnabled\": false") })
        {
            var output = Run("RandomTerminalUplinks.json", json, $"{Zone1} 1 UPLINK_CONNECT 1.2.3.4", "frames 1");
            Assert.DoesNotContain("UPLINK TERMINAL", output);
            Assert.Contains("'UPLINK_CONNECT' is not a valid command", output);
        }
    }
}
