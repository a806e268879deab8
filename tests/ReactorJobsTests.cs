/*
 * Checks custom reactor wave tasks that the config attaches to startup waves of the reactor in
 * zone 0. Each test completes one task type and expects that wave to be verified. The task types
 * are generators, uplinks, a backdoor command with scans, terminal data gathering, a corrupted
 * uplink and HSU insertion. Uplinks() does a separate build-only run to read the generated IPs and
 * codes, which the test then types in a second run of the same config. The last test shows that a
 * config for another level, for another zone, or disabled leaves the reactor's normal waves.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

/// <summary>Reactor wave tasks (CustomReactorEvents.json): ReactorScriptManager and the task scripts, in the stand-in game.</summary>
public class ReactorJobsTests
{
    // Zone 0: the reactor (3 short waves, long verify time); zone 1: 2 generators, 2 terminals, 2 HSU
    // activators; zone 2: 2 terminals. Uplinks have one round each.
    const string LevelJson = """
        { "LevelLayoutData": 500, "UplinkRounds": 1,
          "DataBlocks": { "ChainedPuzzleDataBlock": [ { "persistentID": 4 }, { "persistentID": 5 } ] },
          "Zones": [
            { "Zone": "Reality/MainLayer/0", "Reactor": true, "ReactorWaves": [ { "Warmup": 0.1, "Wave": 0.1, "Verify": 60 }, { "Warmup": 0.1, "Wave": 0.1, "Verify": 60 }, { "Warmup": 0.1, "Wave": 0.1, "Verify": 60 } ] },
            { "Zone": "Reality/MainLayer/1", "Generators": 2, "Terminals": 2, "HSUActivators": 2 },
            { "Zone": "Reality/MainLayer/2", "Terminals": 2 } ] }
        """;

    /// <summary>
    /// Twenty frames get past wave 1's 0.1-second warmup and wave into its verify stage, as the
    /// last test's Startup_waitForVerify shows.
    /// </summary>
    static readonly string[] Start = ["build", "enter", "reactor start", "frames 20"];

    /// <summary>
    /// The zone and index pick one of the level's terminals; for example, Terminal(2, 1) is zone
    /// 2's second terminal.
    /// </summary>
    static string Terminal(int zone, int index, uint seed = 0) =>
        $$"""{ "TerminalZoneIndex": {{zone}}, "TerminalLayerType": 0, "TerminalDimension": 0, "TerminalIndex": {{index}}, "TerminalUplinkSeed": {{seed}} }""";

    /// <summary>The config with these wave entries (JSON objects) for the reactor of zone reactorZone.</summary>
    static string Config(string waves, uint level = 500, bool enabled = true, int reactorZone = 0) => $$"""
        [ { "LevelID": {{level}}, "internalName": "Test", "internalEnabled": {{(enabled ? "true" : "false")}},
            "ReactorInfos": [ { "ReactorDimension": 0, "ReactorLayer": 0, "ReactorZone": {{reactorZone}}, "WaveInfo": [ {{waves}} ] } ] } ]
        """;

    /// <summary>
    /// Commands are passed as given, with no build or enter added, because Uplinks needs a run that
    /// only builds.
    /// </summary>
    static string Run(string config, params string[] commands) =>
        TestGame.RunLevel(TestGame.Custom(("CustomReactorEvents.json", config)), TestGame.LevelFile(LevelJson), commands);

    /// <summary>The uplink IP and the right code of each uplink terminal, from a first run that only builds the level.</summary>
    static (string Ip, string Code)[] Uplinks(string config)
    {
        // The IP and code fit the later run only if that run builds the same uplinks, so both runs
        // take the same config.
        var output = Run(config, "build", "show terminals");
        // The groups capture the IP on the uplink line and the code in parentheses after the round
        // 1 key. With one uplink round per terminal, that code is all an uplink needs.
        return Regex.Matches(output, @"uplink ([\d.]+)[^\n]*\n  uplink round 1: [^\n]*key X\d+ \((\w+)\)").Select(m => (m.Groups[1].Value, m.Groups[2].Value)).ToArray();
    }

    const string Generators = """{ "PowerReactor": true, "AmountOfGeneratorsNeeded": 2, "GeneratorsZoneIndex": 1, "TerminalInfo": [], "GatherTerminalLocation": [], "CorruptedUplinkLocations": [] }""";

    [Fact]
    public void PoweringTheGeneratorsOfTheZoneVerifiesTheWave()
    {
        // One generator is powered directly and the other by inserting a cell, and both count
        // toward the 2 needed.
        var output = Run(Config(Generators), [.. Start, "use generator Reality/MainLayer/1 0", "use cell Reality/MainLayer/1 1", "show reactor"]);

        Assert.Contains("GENERATOR POWERED. GENERATORS POWERED: </color><color=orange>1 / 2", output);
        Assert.Contains("GENERATOR POWERED. GENERATORS POWERED: </color><color=orange>2 / 2", output);
        Assert.Contains("REACTOR SUCCESSFULLY POWERED!", output);
        Assert.Contains("REACTOR_0: startup wave 1 verified", output);
        // Verifying moves the reactor on to wave 2's intro, with one wave verified.
        Assert.Contains("reactor REACTOR_0 in Reality/MainLayer/0: Startup_intro, wave 2/3, 1 verified", output);
    }

    [Fact]
    public void SolvingTheUplinksSyncsTheTerminalsAndVerifiesAtTheCountNeeded()
    {
        var config = Config($$"""{ "UplinkReactor": true, "AmountOfUplinkConnectionsNeeded": 2, "TerminalInfo": [ {{Terminal(2, 0, 11)}}, {{Terminal(2, 1, 12)}} ], "GatherTerminalLocation": [], "CorruptedUplinkLocations": [] }""");
        var uplinks = Uplinks(config);
        Assert.Equal(2, uplinks.Length);

        // Each terminal first connects by IP, then verifies with its round 1 code, and the second
        // sync reaches the 2 needed.
        var output = Run(config, [.. Start,
            $"terminal Reality/MainLayer/2 0 UPLINK_CONNECT {uplinks[0].Ip}", $"terminal Reality/MainLayer/2 0 UPLINK_VERIFY {uplinks[0].Code}",
            $"terminal Reality/MainLayer/2 1 UPLINK_CONNECT {uplinks[1].Ip}", $"terminal Reality/MainLayer/2 1 UPLINK_VERIFY {uplinks[1].Code}"]);

        Assert.Contains("TERMINALS SYNCED: </color><color=orange>1 / 2", output);
        Assert.Contains("TERMINALS SYNCED: </color><color=orange>2 / 2", output);
        Assert.Contains("TERMINAL UPLINK ESTABLISHED", output);
        Assert.Contains("REACTOR_0: startup wave 1 verified", output);
    }

    /// <summary>
    /// The command goes on zone 1's terminal 0. Puzzle 4 runs when the command is issued and
    /// midPuzzle runs after it, where 0 means no mid-objective scan.
    /// </summary>
    static string Backdoor(uint midPuzzle) => Config($$"""
        { "UseBackDoorCommand": true, "BackDoorCommand": "REACTOR_BACKDOOR", "BackDoorCommandDescription": "Open the back door", "BackdoorCommandInfo": {{Terminal(1, 0)}},
          "ChainedPuzzleToActivateBackdoorCommand": 4, "ChainedPuzzleForMidObjectiveBackdoorCommand": {{midPuzzle}}, "TerminalInfo": [], "GatherTerminalLocation": [], "CorruptedUplinkLocations": [] }
        """);

    [Fact]
    public void TheBackdoorCommandStartsItsScansAndTheLastOneSendsTheCommand()
    {
        // The frame lets the command finish. The first scan then completes puzzle 4, and the
        // second completes puzzle 5.
        var output = Run(Backdoor(5), [.. Start, "terminal Reality/MainLayer/1 0 REACTOR_BACKDOOR", "frames 1", "scan", "scan"]);

        var midStarted = output.IndexOf("chained puzzle 5: Activate");
        // The pattern requires puzzle 4's activation to appear past offset 0 and binds its index,
        // which must come before puzzle 5's.
        Assert.True(output.IndexOf("chained puzzle 4: Activate") is > 0 and var first && first < midStarted);
        // The command is received only after the mid-objective scan has started.
        Assert.True(output.IndexOf("BACKDOOR COMMAND RECEIVED") > midStarted);
        Assert.Contains("REACTOR_0: startup wave 1 verified", output);
    }

    [Fact]
    public void WithoutAMidObjectiveScanTheFirstScanSendsTheBackdoorCommand()
    {
        var output = Run(Backdoor(0), [.. Start, "terminal Reality/MainLayer/1 0 REACTOR_BACKDOOR", "frames 1", "scan"]);

        Assert.Contains("BACKDOOR COMMAND RECEIVED", output);
        Assert.Contains("REACTOR_0: startup wave 1 verified", output);
    }

    [Fact]
    public void TheGatherCommandOnEachTerminalDownloadsAndVerifiesAtTheCountNeeded()
    {
        var config = Config($$"""
            { "TerminalGather": true, "TerminalGatherCount": 2, "TerminalGatherCommand": "GATHER_DATA", "TerminalGatherCommandHelp": "Download the data",
              "TerminalGatherDownloadingText": "Downloading reactor data", "TerminalGatherDownloadCompleteText": "Download complete", "TerminalGatherDownloadTime": 1.5,
              "GatherTerminalLocation": [ {{Terminal(1, 0)}}, {{Terminal(2, 1)}} ], "TerminalInfo": [], "CorruptedUplinkLocations": [] }
            """);

        // Each terminal listed in GatherTerminalLocation runs the command once, and the two
        // downloads reach TerminalGatherCount 2.
        var output = Run(config, [.. Start, "terminal Reality/MainLayer/1 0 GATHER_DATA", "frames 1", "terminal Reality/MainLayer/2 1 GATHER_DATA", "frames 1"]);

        // The download is queued as a ProgressWait lasting TerminalGatherDownloadTime.
        Assert.Contains("Downloading reactor data (ProgressWait, 1.5s)", output);
        Assert.Contains("DOWNLOADS COMPLETED: </color><color=orange>1 / 2", output);
        Assert.Contains("DOWNLOADS COMPLETED: </color><color=orange>2 / 2", output);
        Assert.Contains("REACTOR INFORMATION EXTRACTED SUCCESSFULLY", output);
        Assert.Contains("REACTOR_0: startup wave 1 verified", output);
    }

    [Fact]
    public void TheCorruptedUplinkShowsItsKeyOnThePairedTerminalAndVerifies()
    {
        // The first location is the uplink terminal in zone 2, with seed 21. The second, zone 1's
        // terminal 1, is where the uplink's IP is expected to appear.
        var config = Config($$"""{ "CorruptedUplinks": true, "CorruptedUplinkCountNeeded": 1, "CorruptedUplinkLocations": [ {{Terminal(2, 0, 21)}}, {{Terminal(1, 1)}} ], "TerminalInfo": [], "GatherTerminalLocation": [] }""");
        // Single also asserts that the build produced exactly one uplink.
        var (ip, code) = Uplinks(config).Single();

        var output = Run(config, [.. Start, $"terminal Reality/MainLayer/2 0 UPLINK_CONNECT {ip}", "frames 1", $"terminal Reality/MainLayer/2 0 UPLINK_VERIFY {code}"]);

        Assert.Contains($"TERMINAL_101 output: UPLINK {ip}", output);
        Assert.Contains("TERMINALS SYNCED: </color><color=orange>1 / 1", output);
        Assert.Contains("REACTOR_0: startup wave 1 verified", output);
    }

    const string Hsus = """{ "NeedToInsertBigPickupItem": true, "NumberOfInstertedBigPickupItemsNeeded": 2, "HSUActivatorInfo": { "HSUActivatorZone": 1, "HSU_ActivatorIndex": 1 }, "TerminalInfo": [], "GatherTerminalLocation": [], "CorruptedUplinkLocations": [] }""";

    [Fact]
    public void InsertingTheHsusNeededInTheActivatorVerifiesTheWave()
    {
        var output = Run(Config(Hsus), [.. Start, "use hsu Reality/MainLayer/1 1", "use hsu Reality/MainLayer/1 1"]);

        Assert.Contains("HSUS INSERTED: </color><color=orange>1 / 2", output);
        Assert.Contains("HSUS INSERTED: </color><color=orange>2 / 2", output);
        Assert.Contains("REACTOR_0: startup wave 1 verified", output);
    }

    [Fact]
    public void EachWaveEntryCountsAgainstItsOwnNumberAndActivator()
    {
        // The first entry needs only one generator for wave 1. The 20 frames then carry the
        // reactor to wave 2's verify stage, where the HSU entry applies.
        var output = Run(Config(Generators.Replace("\"AmountOfGeneratorsNeeded\": 2", "\"AmountOfGeneratorsNeeded\": 1") + ", " + Hsus),
            [.. Start, "use generator Reality/MainLayer/1 0", "frames 20", "use hsu Reality/MainLayer/1 0", "use hsu Reality/MainLayer/1 1", "use hsu Reality/MainLayer/1 1"]);

        Assert.Contains("GENERATORS POWERED: </color><color=orange>1 / 1", output);
        // Zone 1's activator 0 is not the configured one, so it refuses the first HSU, and only
        // the two inserted into activator 1 count.
        Assert.Contains("HSU_ACTIVATOR_0: takes no HSU", output);
        Assert.Contains("HSUS INSERTED: </color><color=orange>2 / 2", output);
        Assert.Contains("REACTOR_0: startup wave 2 verified", output);
    }

    [Fact]
    public void ACheckpointReloadRestoresTheCountersAndReprintsTheUplinkHeaders()
    {
        var config = Config(Generators + ", " + $$"""{ "UplinkReactor": true, "AmountOfUplinkConnectionsNeeded": 1, "TerminalInfo": [ {{Terminal(2, 0, 11)}} ], "GatherTerminalLocation": [], "CorruptedUplinkLocations": [] }""");

        // The checkpoint comes before any generator, so the reload resets the count to 0, and the
        // next generator shows 1 / 2 again.
        var output = Run(config, [.. Start, "checkpoint", "use generator Reality/MainLayer/1 0", "reload", "frames 1", "use generator Reality/MainLayer/1 1"]);

        var reload = output.IndexOf("> reload");
        Assert.Equal(2, Regex.Matches(output, "GENERATORS POWERED: </color><color=orange>1 / 2").Count);
        Assert.DoesNotContain("2 / 2", output);
        // The reload prints the uplink terminal's header text again.
        Assert.Contains("REACTOR UPLINK TERMINAL", output[reload..]);
    }

    [Fact]
    public void AConfigForAnotherLevelReactorZoneOrDisabledLeavesTheReactorItsNormalWaves()
    {
        // Each config breaks one match: level 501, disabled, or reactor zone 1, which has no
        // reactor.
        foreach (var config in new[] { Config(Generators, level: 501), Config(Generators, enabled: false), Config(Generators, reactorZone: 1) })
        {
            var output = Run(config, [.. Start, "use generator Reality/MainLayer/1 0", "show reactor"]);

            // Without the job the generator takes no cell, and the reactor still waits in wave 1's
            // verify stage.
            Assert.Contains("GENERATOR_0: takes no power cell", output);
            Assert.DoesNotContain("GENERATOR POWERED", output);
            Assert.Contains("reactor REACTOR_0 in Reality/MainLayer/0: Startup_waitForVerify, wave 1/3, 0 verified", output);
            // The manager's name never appears in the log, so it was never set up.
            Assert.DoesNotContain("ReactorScriptManager", output);
        }
    }
}
