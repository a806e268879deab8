/*
 * Builds one four-zone level with each door job config in turn and checks the printed output. Run
 * stores the config under its file name and starts with build and enter; RunAsClient also starts
 * with role client. After cuts the output at the first command that starts with the given text, so
 * an assertion sees only what that command and later ones printed. A Split on a later command
 * bounds the text further. Typed packet commands feed a client what the master would send.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

/// <summary>The door jobs: hack locks, open on scan and the exit scan, timed repair, terminal alarm, random alarm scans, security tokens.</summary>
public class DoorJobsTests
{
    // SECDOOR_101 to zone 1 has alarm puzzle 5, SECDOOR_104 to zone 2 puzzle 6, SECDOOR_105 to zone 3 puzzle 7; zone 1 has TERMINAL_102 and 103.
    const string Level = """
        { "LevelLayoutData": 100, "Assets": { "assets/orb.prefab": { "Components": ["Collider"] } },
          "Zones": [ { "Zone": "Reality/MainLayer/0", "Elevator": true, "Terminals": 1 }, { "Zone": "Reality/MainLayer/1", "Door": { "ChainedPuzzle": 5, "Alarm": true }, "Terminals": 2 },
                     { "Zone": "Reality/MainLayer/2", "Door": { "ChainedPuzzle": 6 } }, { "Zone": "Reality/MainLayer/3", "Door": { "ChainedPuzzle": 7 } } ],
          "DataBlocks": { "ChainedPuzzleDataBlock": [ { "persistentID": 1 }, { "persistentID": 4 }, { "persistentID": 6 }, { "persistentID": 7 },
                                                      { "persistentID": 5, "PublicAlarmName": "Class III Alarm", "TriggerAlarmOnActivate": true } ] } }
        """;

    /// <summary>
    /// Puts a hack lock on the door with puzzle 5, SECDOOR_101, and calls a survival wave with
    /// settings 11 and population 12 when a hack is missed.
    /// </summary>
    const string Hack = """[{ "LevelID": 100, "internalEnabled": true, "DoorLockInfo": [{ "ChainedPuzzleID": 5, "SpawnEnemyWaveOnHackMiss": true, "SurvivalWaveSettingsID": 11, "SurvivalWavePopulationSetting": 12 }] }]""";
    /// <summary>
    /// Puzzle 5's door becomes the exit scan, puzzle 6's door opens when its scan completes, and
    /// puzzle 7 is listed with no flag.
    /// </summary>
    const string Open = """[{ "LevelID": 100, "internalEnabled": true, "DoorInfo": [{ "ChainedPuzzleID": 5, "IsWardenExpeditionExitScan": true }, { "ChainedPuzzleID": 6, "OpenDoorOnScanComplete": true }, { "ChainedPuzzleID": 7 }] }]""";
    /// <summary>
    /// DoorIndex 2 is zone 2's SECDOOR_104. The repair command goes on zone 1's terminal, runs a
    /// countdown of 1, then opens the door, and calls two waves, the second with delay 10.
    /// </summary>
    const string Timed = """
        [{ "LevelID": 100, "internalEnabled": true, "DoorsInfo": [{ "DoorIndex": 2, "TerminalZoneIndex": 1, "TimeUntilUnlock": 1, "OpenDoorAfterCompletion": true,
           "EnemyWaves": [{ "SurvivalWaveSettingsID": 21, "SurvivalWavePopulationID": 22 }, { "SurvivalWaveSettingsID": 23, "SurvivalWavePopulationID": 24, "Delay": 10 }] }] }]
        """;
    /// <summary>
    /// The alarm command for SECDOOR_104 goes on zone 1's terminal. The fixed code NEBULA is logged
    /// on that zone's terminal index 1, TERMINAL_103, and a wave with settings 31 runs through the
    /// code phase until the right code is entered.
    /// </summary>
    const string Alarm = """
        [{ "LevelID": 100, "internalEnabled": true, "TerminalAlarmInfo": [{ "DoorIndex": 2, "MainTerminalZoneIndex": 1, "MainCommandSlot": 1, "VerificationCommandSlot": 2, "VerificationTerminalZoneIndex": 1,
           "VerificationTerminalIndex": 1, "needVerificationCode": true, "CustomVerificationCode": true, "CustomVerificationCodes": ["NEBULA"], "ChainedPuzzleForVerification": 0, "SpawnSurvivalWaveDuringCodePhase": true,
           "DisableSurvivalWavesAfterCorrectVerificationInput": true, "SurvivalWaveSettings": 31, "SurvivalWavePopulation": 32, "EventsOnCodeRetrieveStart": [] }] }]
        """;

    /// <summary>
    /// Stores the config under the given file name, loads Level and runs build and enter before the
    /// given commands.
    /// </summary>
    static string Run(string file, string json, params string[] commands) =>
        TestGame.RunLevel(TestGame.Custom((file, json)), TestGame.LevelFile(Level), ["build", "enter", .. commands]);

    /// <summary>
    /// Same as Run, but the game plays as a client from the start.
    /// </summary>
    static string RunAsClient(string file, string json, params string[] commands) =>
        TestGame.RunLevel(TestGame.Custom((file, json)), TestGame.LevelFile(Level), ["role client", "build", "enter", .. commands]);

    /// <summary>What the game printed from the first typed command that starts with the given text.</summary>
    static string After(string output, string command) => output[output.IndexOf($"> {command}")..];

    /// <summary>
    /// Checks the hack lock from the miss to the success and again after a reload.
    /// </summary>
    [Fact]
    public void AHackLockNeedsTheHackAndAMissMakesNoiseSoundsTheAlarmAndCallsTheWave()
    {
        var output = Run("HackSecurityDoor.json", Hack,
            "use door SECDOOR_101", "hack Reality/MainLayer/1 miss", "hack SECDOOR_101 success", "use door SECDOOR_101", "reload", "frames 1", "show doors");

        // The interaction text adds the puzzle's PublicAlarmName in red, since puzzle 5 is an
        // alarm.
        Assert.Contains("SECDOOR_101: Security Override Hack Needed<color=red> [Warning:Class III Alarm]</color>", output);
        var miss = After(output, "hack Reality/MainLayer/1 miss");
        // A missed hack, here aimed at zone 1, makes a noise of radius 9 to 12, plays the alarm
        // sound and calls the configured wave near the closest living player.
        Assert.Contains("noise at (0.00, 0.00, 0.00), radius 9-12", miss);
        Assert.Contains("sound HACKING_PUZZLE_LOCK_ALARM", miss);
        Assert.Contains("mastermind: survival wave 1 (settings 11, population 12, InRelationToClosestAlivePlayer", miss);
        // A successful hack activates the door's chained puzzle 5.
        Assert.Contains("chained puzzle 5: Activate", After(output, "hack SECDOOR_101 success"));
        // A reload runs the late setup again.
        Assert.Contains("[Debug:ExtraSettings] Setting up late", After(output, "reload"));
        // Splitting on the next door's name leaves SECDOOR_101's part of the list in doors[0];
        // only that door shows the hack.
        var doors = After(output, "show doors").Split("door SECDOOR_104");
        Assert.Contains("hack shown \"Security Override Hack Needed", doors[0]);
        Assert.DoesNotContain("hack shown", doors[1]);
    }

    [Fact]
    public void ADoorOpensOnItsScanAndTheExitScanDoorWinsTheMainLayerAtTheLanding()
    {
        // Each of the three doors is used and its scan completed in order.
        var output = Run("OpenDoorOnScanComplete.json", Open,
            "show level", "use door SECDOOR_101", "scan", "use door SECDOOR_104", "scan", "use door SECDOOR_105", "scan");

        // The exit scan moves the landing's puzzle to 5, at (100, 0, -2) beside a marker at (100,
        // 0, 0). Without configs it stays puzzle 1 at (1, 0, 2), as the last test checks.
        Assert.Matches(@"elevator landing: puzzle 5 at \(100.00, 0.00, -2.00\) .*, marker at \(100.00, 0.00, 0.00\)", output);
        // The exit scan door, set up first, wins once; the doors after it keep their own scans.
        Assert.Single(Regex.Matches(After(output, "use door SECDOOR_101").Split("> use door SECDOOR_104")[0], "win condition solved: MainLayer"));
        // Puzzle 6's door opens when its scan completes.
        Assert.Contains("door 104: Open -> Open", After(output, "use door SECDOOR_104"));
        // The door set up after the opening one only unlocks: the flag is the configured door's.
        var third = After(output, "use door SECDOOR_105");
        Assert.Contains("door 105: Unlock -> Unlocked", third);
        Assert.DoesNotMatch("door 105: Open|win condition", third);
    }

    [Fact]
    public void TheRepairCommandStartsAScanThenTheCountdownWithWavesAndOpensTheDoorAtZero()
    {
        // Repair on zone 1's terminal 0 starts puzzle 4's scan. Solving it starts the waves and
        // the countdown, and 45 more frames carry the countdown past zero.
        var output = Run("TimedDoors.json", Timed,
            "terminal Reality/MainLayer/1 0 REPAIR_SECDOOR_104", "frames 2", "scan", "frames 10", "show hud", "frames 45", "reload", "frames 1");

        // The terminal asks for a biometric scan before the chained puzzle activates.
        Assert.Matches("TERMINAL_102 output: Biometric Scan Needed(.*\n)*chained puzzle 4: Activate", After(output, "frames 2"));
        var timing = After(output, "frames 10");
        // Both waves start together when the scan is solved, each with its own configured delay.
        Assert.Contains("mastermind: survival wave 1 (settings 21, population 22, InMainSpawnLocation, delay 0)", timing);
        Assert.Contains("mastermind: survival wave 2 (settings 23, population 24, InMainSpawnLocation, delay 10)", timing);
        // The countdown from TimeUntilUnlock 1 reads 0.8 ten frames after the scan.
        Assert.Contains("hud timer: shown, title \"<color=white>TIME UNTIL THE DOOR IS REPAIRED:</color>\", time 0.8", timing);
        var end = After(output, "frames 45");
        // At zero the door opens because OpenDoorAfterCompletion is set.
        Assert.Contains("door 104: Open -> Open", end);
        Assert.Contains("warden intel: REPAIR PROCEDURE FINISHED. DOOR TO </color><color=orange>ZONE_1 OPENING</color>", end);
        // After a reload the terminal still carries its maintenance line.
        Assert.Contains("TERMINAL_102 line: <color=orange>MAINTENANCE CONTROL TERMINAL FOR SECDOOR_104</color>", After(output, "reload"));
    }

    [Fact]
    public void TheAlarmCommandScansThenWantsTheLoggedCodeWhichStopsTheWaveAndFreesTheDoor()
    {
        // The checkpoint command comes first so the final reload has a checkpoint to return to;
        // show terminals lists the verification log.
        var output = Run("TerminalAlarms.json", Alarm,
            "checkpoint", "show terminals", "terminal Reality/MainLayer/1 0 DOOR_OVERRIDE", "frames 2", "scan", "frames 2", "show hud",
            "terminal Reality/MainLayer/1 0 DOOR_VERIFY WRONG", "frames 1", "terminal Reality/MainLayer/1 0 DOOR_VERIFY NEBULA", "frames 2", "show hud", "reload");

        // The verification log holds the configured code NEBULA.
        Assert.Contains("log SECDOOR_104_VERIFICATION.LOG: THE VERIFICATION CODE FOR SECDOOR_104 IS NEBULA", output);
        var codePhase = After(output, "scan");
        // During the code phase the wave runs and the intel says the alarm cannot be shut off.
        Assert.Contains("mastermind: survival wave 1 (settings 31, population 32", codePhase);
        Assert.Contains("warden intel: <color=red>//ERROR: UNABLE TO SHUTOFF ALARM</color>", codePhase);
        // The hud names TERMINAL_103 as the terminal whose logs hold the code.
        Assert.Contains("hud timer: shown, title \"VERIFICATION CODE NEEDED FROM THE LOGS OF <color=orange>TERMINAL_103</color>\"", codePhase);
        // A wrong code is rejected on the main terminal.
        Assert.Contains("TERMINAL_102 output: INCORRECT VERIFICATION CODE DETECTED", After(output, "terminal Reality/MainLayer/1 0 DOOR_VERIFY WRONG"));
        var right = After(output, "terminal Reality/MainLayer/1 0 DOOR_VERIFY NEBULA");
        // The right code stops the wave's event, reports the door unlocked, sets its lock to
        // Lock_Intact and hides the timer, in that order.
        Assert.Matches("mastermind: event 1 stopped(.*\n)*.*DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_1</color><color=red> UNLOCKED(.*\n)*door 104: Lock_Intact(.*\n)*hud timer: hidden", right);
        // The stopped wave is gone at a reload, which goes on to the game's own.
        Assert.Contains("checkpoint reloaded at", After(output, "reload"));

        // A client that solves the scan tracks no wave: the right code still stops the alarm and frees the door.
        var client = Run("TerminalAlarms.json", Alarm, "terminal Reality/MainLayer/1 0 DOOR_OVERRIDE", "frames 2", "role client", "scan", "frames 2",
            "terminal Reality/MainLayer/1 0 DOOR_VERIFY NEBULA", "frames 2");
        Assert.DoesNotContain("mastermind: survival wave", client);
        // "Stopping alarm!" is logged before the door is freed.
        Assert.Matches("Stopping alarm!(.*\n)*door 104: Lock_Intact", After(client, "terminal Reality/MainLayer/1 0 DOOR_VERIFY NEBULA"));
    }

    /// <summary>
    /// SECDOOR_104 gets puzzle 5 or 7 picked at random, and checkpoint puzzle 4.
    /// </summary>
    const string RandomAlarms = """[{ "LevelID": 100, "internalEnabled": true, "PossibleRandomDoors": [{ "DoorIndex": 2, "PossibleChainedPuzzleIDs": [5, 7], "ChangeCheckpointChainedPuzzle": true, "CheckPointChainedPuzzles": [4] }] }]""";

    [Fact]
    public void TheMasterPicksAndSendsTheDoorScanAndAClientSetsUpTheScanSent()
    {
        var master = Run("RandomAlarms.json", RandomAlarms, "show doors");
        // The regex takes the picked ID, 5 or 7, from the sent packet, so the door line can be
        // checked against it.
        var picked = Regex.Match(master, """sent Randomized_Scan_Sync \{"DoorDimensionIndex":0,"DoorLayerType":0,"DoorZoneIndex":2,"CheckPointChanged":true,"CheckPointID":4,"ChainedPuzzleID":([57])\}""");
        Assert.True(picked.Success, master);
        // The door shows the picked puzzle and checkpoint puzzle 4.
        Assert.Contains($"SECDOOR_104 to Reality/MainLayer/2: Closed_LockedWithChainedPuzzle, puzzle {picked.Groups[1].Value}, shown puzzle none, checkpoint puzzle 4", master);

        // Before the packet, the client's door keeps the built puzzle 6; the typed packet with
        // ChainedPuzzleID 7 then sets the door up.
        var client = RunAsClient("RandomAlarms.json", RandomAlarms, "show doors",
            """packet Randomized_Scan_Sync {"DoorDimensionIndex":0,"DoorLayerType":0,"DoorZoneIndex":2,"CheckPointChanged":true,"CheckPointID":4,"ChainedPuzzleID":7}""", "show doors");
        // A client picks and sends nothing itself.
        Assert.DoesNotContain("sent Randomized_Scan_Sync", client);
        Assert.Contains("SECDOOR_104 to Reality/MainLayer/2: Closed_LockedWithChainedPuzzle, puzzle 6,", After(client, "show doors"));
        Assert.Contains("SECDOOR_104 to Reality/MainLayer/2: Closed_LockedWithChainedPuzzle, puzzle 7, shown puzzle none, checkpoint puzzle 4", After(client, "packet"));
    }

    /// <summary>
    /// Zone 2's door needs two tokens from one of two layouts, with three and two positions; zone
    /// 3's door needs one token.
    /// </summary>
    const string Tokens = """
        [{ "LevelID": 100, "internalEnabled": true, "TokenConfigs": [{ "AmountOfTokensToCollect": 2, "DoorLockdownMessage": "COLLECT THE TOKENS", "UIMessage": "TOKENS", "PrefabToSpawn": "assets/orb.prefab", "DoorZoneIndex": 2,
           "Layouts": [{ "TokenPositions": [{ "TokenPosition": { "x": 10 } }, { "TokenPosition": { "x": 20 } }, { "TokenPosition": { "x": 30 } }] }, { "TokenPositions": [{ "TokenPosition": { "x": 40 } }, { "TokenPosition": { "x": 50 } }] }] },
          { "AmountOfTokensToCollect": 1, "DoorLockdownMessage": "ONE MORE TOKEN", "PrefabToSpawn": "assets/orb.prefab", "DoorZoneIndex": 3, "Layouts": [{ "TokenPositions": [{ "TokenPosition": { "x": 60 } }] }] }] }]
        """;

    // A token packet's door: zone 2 of the main layer in reality.
    const string TokenDoor = """{"DoorZoneIndex":2,"DoorLayer":0,"DoorDimensionIndex":0""";

    [Fact]
    public void TheDoorScanLocksTheDoorDownUntilEnoughOrbsAreCollected()
    {
        // Orb 1 is used twice to show that a second use is not counted.
        var output = Run("ExtraSecurityScans.json", Tokens,
            "use door SECDOOR_104", "scan", "use door SECDOOR_104", "show doors", "use orb 1", "use orb 1", "show hud", "use orb 0", "show doors", "show hud", "use door SECDOOR_105", "scan");

        var lockdown = After(output, "scan");
        // The scan closes the door it just opened the way to.
        Assert.Contains("door 104: Close -> Closed", lockdown);
        // The master sends the setup with CollectedOrbIndex 0, and orb 2 at (30, 0, 0) shows that
        // the first, three-position layout was used.
        Assert.Contains($$"""sent Sync_Security_Manager_Setup {{TokenDoor}},"CurrentCount":0,"CollectedOrbIndex":0}""", lockdown);
        Assert.Contains("SECDOOR_104: COLLECT THE TOKENS", lockdown);
        Assert.Contains("orb 2 at (30.00, 0.00, 0.00): there", lockdown);
        // Taking orb 1 sends the new count of 1 with that orb's index.
        Assert.Contains($$"""sent Sync_Security_Token_Count {{TokenDoor}},"CurrentCount":1,"CollectedOrbIndex":1}""", output);
        Assert.Contains("orb 1: gone", output);
        // After orb 1 is used twice, the hud reads 1 of 2.
        Assert.Contains("title \"TOKENS <color=orange>1</color> / <color=orange>2</color>\"", After(output, "show hud"));
        var last = After(output, "use orb 0");
        // The second orb reaches the needed count, so the door opens, then the message and the
        // timer are hidden.
        Assert.Matches("door 104: Open -> Open(.*\n)*.*message hidden(.*\n)*hud timer: hidden", last);
        // A second token door's scan drives its own manager.
        var second = After(output, "use door SECDOOR_105");
        Assert.Contains("door 105: Close -> Closed", second);
        Assert.Contains("""sent Sync_Security_Manager_Setup {"DoorZoneIndex":3,""", second);
    }

    [Fact]
    public void AClientLocksDownWithTheMastersLayoutAndCountsOrbsOthersTook()
    {
        // The client scans, then gets a setup with CollectedOrbIndex 1 and a count saying orb 1
        // was taken.
        var client = RunAsClient("ExtraSecurityScans.json", Tokens, "use door SECDOOR_104", "scan", "show doors",
            $$"""packet Sync_Security_Manager_Setup {{TokenDoor}},"CurrentCount":0,"CollectedOrbIndex":1}""", $$"""packet Sync_Security_Token_Count {{TokenDoor}},"CurrentCount":1,"CollectedOrbIndex":1}""", "show doors");

        // Before the packets arrive, the client's scan sends no setup and places no orbs.
        Assert.DoesNotMatch("Sync_Security_Manager_Setup|orb 0", After(client, "scan").Split("> packet")[0]);
        var counted = After(client, "packet Sync_Security_Token_Count");
        // Index 1 in the setup picks the second layout, with orbs at x 40 and 50, and the count
        // shows orb 1 as gone.
        Assert.Matches("message shown \"COLLECT THE TOKENS\"(.*\n)*orb 0 at \\(40.00, 0.00, 0.00\\): there\norb 1 at \\(50.00, 0.00, 0.00\\): gone", counted);
    }

    [Fact]
    public void ConfigsForAnotherLevelOrDisabledLeaveTheDoorsAsBuilt()
    {
        string Other(string json) => json.Replace("\"LevelID\": 100", "\"LevelID\": 101");
        string Disabled(string json) => json.Replace("\"internalEnabled\": true", "\"internalEnabled\": false");
        // All six files are loaded, each either set to level 101 or disabled.
        var custom = TestGame.Custom(("HackSecurityDoor.json", Other(Hack)), ("OpenDoorOnScanComplete.json", Disabled(Open)), ("TimedDoors.json", Other(Timed)),
            ("TerminalAlarms.json", Disabled(Alarm)), ("RandomAlarms.json", Other(RandomAlarms)), ("ExtraSecurityScans.json", Disabled(Tokens)));
        var output = TestGame.RunLevel(custom, TestGame.LevelFile(Level), "build", "enter", "show doors", "show level", "show terminals", "use door SECDOOR_101", "scan");

        // The landing keeps puzzle 1 at (1, 0, 2).
        Assert.Matches(@"elevator landing: puzzle 1 at \(1.00, 0.00, 2.00\) .*, marker at \(1.00, 0.00, 2.00\)", output);
        // No hack text, added terminal command, sent packet or scan-opened door may appear.
        Assert.DoesNotMatch("hack shown|on it:|sent |REPAIR_SECDOOR|DOOR_OVERRIDE|door 101: Open", output);
        // SECDOOR_101's scan only unlocks it, as the level built it.
        Assert.Contains("door 101: Unlock -> Unlocked", output);
    }
}
