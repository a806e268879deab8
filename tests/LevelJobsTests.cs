/*
 * Each test builds a level in the game program with a custom folder whose file matches LevelID
 * 100. It then compares the printed level with the baseline run, which is built once through a
 * lazy value and shared. Build always sends lobby, build, enter, one frame and show level, so the
 * assertions read the level dump printed after entering. Two tests instead drive the shared game
 * and write their configs through Configs, which restores the folder when disposed. Many expected
 * lines end in a newline so that a shorter match cannot hit a longer line.
 */
using ExtraSettings.GameScripts;
using ExtraSettings.Managers;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using UnityEngine;
using Xunit;

namespace Tests;

/// <summary>
/// The jobs that act while the level is built, and checkpoints: each job is run in the game
/// program with a custom folder whose config matches the level, and compared with a run whose
/// config matches no level (the example custom folder: another LevelID, internalEnabled false).
/// </summary>
public class LevelJobsTests
{
    /// <summary>The level of the runs: the elevator zone, a zone with a door, a terminal, a reactor and enemies, and a zone behind a second door.</summary>
    const string Level = """
        {
          "LevelLayoutData": 100,
          "CameraMinLuminance": -5, "CameraMaxLuminance": 4,
          "Zones": [
            { "Zone": "Reality/MainLayer/0", "Areas": 2, "Elevator": { "ChainedPuzzle": 3 } },
            { "Zone": "Reality/MainLayer/1", "Areas": 2, "Door": { "ChainedPuzzle": 5 }, "Terminals": 1, "Reactor": true,
              "Enemies": [ { "Id": 42 }, { "Id": 30 } ] },
            { "Zone": "Reality/MainLayer/2", "Door": { "ChainedPuzzle": 5 } }
          ],
          "Assets": {
            "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Floor.prefab": {},
            "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Mini.prefab": { "Children": { "Display/Screen": {} } }
          },
          "DataBlocks": {
            "EnemyDataBlock": [ { "persistentID": 30, "name": "Striker" }, { "persistentID": 42, "name": "Pouncer", "PouncerBehaviour": true } ],
            "ChainedPuzzleDataBlock": [ { "persistentID": 3, "name": "Exit" }, { "persistentID": 4, "name": "Team scan" }, { "persistentID": 5, "name": "Moving scan", "IsMovable": true } ]
          }
        }
        """;

    /// <summary>
    /// The level file is written once and reused by every run.
    /// </summary>
    static readonly Lazy<string> levelFile = new(() => TestGame.LevelFile(Level));

    /// <summary>
    /// The baseline run uses only the example files; it is built on first use and reused by several
    /// tests.
    /// </summary>
    static readonly Lazy<string> unmatched = new(() => Build());

    /// <summary>Builds the level after a lobby with the example custom folder and these files over it; returns what the game printed.</summary>
    static string Build(params (string Name, string Json)[] files) =>
        TestGame.RunLevel(TestGame.Custom(files), levelFile.Value, "lobby", "build", "enter", "frames 1", "show level");

    [Fact]
    public void CheckpointSnapshotsTheCountersAndTimerAndReloadRestoresThemAndResetsTheLiveScripts()
    {
        var game = TestGame.Instance;
        // Level 100 entries for Elevator.json and TimedExpedition.json create the live elevator
        // controller and fail timer; Oxygen.json and PouncerCustom.json are written empty.
        using var configs = new Configs(
            ("Elevator.json", """[{ "LevelID": 100, "InternalEnabled": true, "CountdownTimer": 30 }]"""),
            ("TimedExpedition.json", """[{ "LevelID": 100, "internalEnabled": true, "TimeUntilFailure": 100, "TimerMessage": "SECTOR DESTRUCTION IN" }]"""),
            ("Oxygen.json", "[]"), ("PouncerCustom.json", "[]"));
        // The finally block runs even if an assertion fails, because the objects made here would
        // otherwise stay in the game that later tests share.
        try
        {
            game.Execute("lobby");
            game.Execute("build");
            game.Execute("enter");
            // The fail timer's manager is looked up by its object name once enter has run.
            var timer = GameObject.Find("TimedManager").GetComponent<TimedExpeditionManager>();
            // The plugin's counters and the fail timer as play left them when the checkpoint is stored, and then changed.
            game.Execute("""packet Enemy_Count_Sync {"LG_Layer":0,"CounterBeforeIncrease":3}""");
            LG_WardenObjective_Reactor_Update_Postfix.NumberOfGeneratorsDone = 2;
            LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalsDone = 1;
            Builder_BuildDone_Postfix.NumberOfLightsOffObjective = 1;
            timer.TimeUntilFailure = 42.5f;
            // The snapshot is taken here: the packet with 3 gave 4 kills, and the timer is at
            // 42.5.
            game.Execute("checkpoint");
            // After the checkpoint, the packet with 8 sets the kill count to 9 and the counters
            // are changed again, so equal values after reload can only come from the backup.
            game.Execute("""packet Enemy_Count_Sync {"LG_Layer":0,"CounterBeforeIncrease":8}""");
            LG_WardenObjective_Reactor_Update_Postfix.NumberOfGeneratorsDone = 3;
            LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalsDone = 4;
            Builder_BuildDone_Postfix.NumberOfLightsOffObjective = 2;
            timer.TimeUntilFailure = 10;
            // The backups still hold the checkpoint values, not the later changes.
            Assert.Equal(4, OnCheckPointSavedManager.NumberOfEnemiesKilledBackup);
            Assert.Equal(42.5f, OnCheckPointSavedManager.BackupExpeditionFailTimer);

            // Reload copies the backups back into the counters and the timer and runs the reset of
            // each live script.
            game.Execute("reload");

            Assert.True(ResetManager.HasCheckpointBeenCalledGlobal);
            Assert.Equal(4, ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled);
            Assert.Equal(2, LG_WardenObjective_Reactor_Update_Postfix.NumberOfGeneratorsDone);
            Assert.Equal(1, LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalsDone);
            Assert.Equal(1, Builder_BuildDone_Postfix.NumberOfLightsOffObjective);
            Assert.Equal(42.5f, timer.TimeUntilFailure);
            // The timer's reset flag shows that the manager's own reload step ran.
            Assert.True(timer.hasReset);
            // The live elevator controller's reload method ran: the cage is put away again.
            Assert.True(GetBackToElevatorController.Current.HasBeenReset);
            Assert.False(ElevatorRide.Cage.gameObject.activeSelf);
        }
        finally
        {
            // Returning to the lobby and destroying these two objects leaves no timer manager or
            // elevator controller from this run in the shared game.
            game.Execute("lobby");
            UnityEngine.Object.Destroy(GameObject.Find("TimedManager"));
            UnityEngine.Object.Destroy(GetBackToElevatorController.Current);
        }
    }

    [Fact]
    public void TheEnemyCostOfTheLevelsEnabledEntryIsAllowedAndAnotherLevelKeepsTheGamesCost()
    {
        // The two level 100 entries differ only in internalEnabled, so cost 40 must win over 77;
        // the 60 entry belongs to level 101 and does not apply.
        var output = Build(("EnemyCost.json", """
            [{ "LevelID": 100, "EnemyCost": 40, "internalEnabled": true },
             { "LevelID": 100, "EnemyCost": 77, "internalEnabled": false },
             { "LevelID": 101, "EnemyCost": 60, "internalEnabled": true }]
            """));

        Assert.Contains("expedition: level 100, allowed enemy cost 40", output);
        // With no matching entry, the level keeps the game's own cost of 25.
        Assert.Contains("expedition: level 100, allowed enemy cost 25", unmatched.Value);
    }

    [Fact]
    public void BlindDuringTheDropFixesTheLocalCamerasExposureWithItsLuminanceRange()
    {
        var output = Build(("CustomSpawnPoints.json", """[{ "LevelID": 100, "internalEnabled": true, "CharacterSpawns": [ { "BlindPlayerDuringDrop": true } ] }]"""));

        // The local camera switches from Progressive to Fixed exposure but keeps the level's
        // luminance range of -5..4.
        Assert.Contains("player Player (slot 0) in Zone_0 at (0.00, 0.00, 0.00): camera exposure Fixed -5..4", output);
        Assert.Contains("camera exposure Progressive -5..4", unmatched.Value);
    }

    [Fact]
    public void TheExtractionScanIsTheConfiguredPuzzleInTheZoneAreaAndItsMarkerMoves()
    {
        var output = Build(("ExtractionPoint.json", """
            [{ "LevelID": 100, "internalEnabled": true, "DimensionIndex": 0, "Layer": 0, "Zone": 1, "AreaIndex": 1, "ChainedPuzzleID": 4,
               "SpawnPointLocation": { "x": 130, "y": 1, "z": 7 }, "MarkerPosition": { "x": 131, "y": 2, "z": 8 } }]
            """));

        // AreaIndex 1 of Zone 1 is Area_B; the configured puzzle 4 is placed there at
        // SpawnPointLocation and waits idle.
        Assert.Contains("chained puzzle 4 in Zone_1/Area_B at (130.00, 1.00, 7.00): idle", output);
        // The elevator landing takes puzzle 4 at the spawn point, while its marker goes to
        // MarkerPosition, one unit off on each axis.
        Assert.Contains("elevator landing: puzzle 4 at (130.00, 1.00, 7.00) (scan callback kept), marker at (131.00, 2.00, 8.00)", output);
        // In the baseline run the landing keeps the exit puzzle 3, with the puzzle and marker both
        // at (1, 0, 2).
        Assert.Contains("elevator landing: puzzle 3 at (1.00, 0.00, 2.00) (scan callback kept), marker at (1.00, 0.00, 2.00)", unmatched.Value);
    }

    [Fact]
    public void TheReactorsStartDestroysItsReactorComponentAndLeavesItsObject()
    {
        var output = Build(("CustomReactorPlacement.json", """[{ "LevelID": 100, "internalEnabled": true, "ReactorInfo": [ { "DestroyReactorComponent": true } ] }]"""));

        // Only Transform is left: the reactor component is removed, while the object stays at its
        // position.
        Assert.Contains("  reactor object Reactor at (101.00, 0.00, 2.00): no reactor component; components Transform\n", output);
        // In the baseline run the same reactor still has its LG_WardenObjective_Reactor component.
        Assert.Contains("  reactor Reactor at (101.00, 0.00, 2.00): terminal align (103.00, 0.00, 2.00) (0.00, 0.00, 0.00), puzzle align (101.00, 0.00, 5.00), mid-objective align (101.00, 0.00, 5.00), terminal none, components Transform, LG_WardenObjective_Reactor\n", unmatched.Value);
    }

    [Fact]
    public void AReactorWithItsTerminalIsAddedToTheZoneAreaAndAReactorWithoutMidScanAlignUsesItsScanAlign()
    {
        var output = Build(("ReactorInAnyZone.json", """
            [{ "LevelID": 100, "internalEnabled": true, "ReactorInfos": [ { "NewReactorZone": 2, "NewReactorLayer": 0, "NewReactorDimension": 0, "AreaIndex": 0, "isMiniTerminal": true,
               "TerminalPositionAlign": { "x": 201, "y": 0, "z": 1 }, "TerminalRotationAlign": { "x": 0, "y": 90, "z": 0 },
               "SequenceStartAlign": { "x": 202, "y": 0, "z": 2 }, "MidScanAlign": { "x": 203, "y": 0, "z": 3 } } ] }]
            """));

        // Zone 2, area 0 is Area_A at (200, 0, 0). The three aligns are taken as given in the
        // entry, and because isMiniTerminal is set, a Terminal_Mini clone is placed at the
        // terminal align.
        Assert.Contains("  reactor Area_A at (200.00, 0.00, 0.00): terminal align (201.00, 0.00, 1.00) (0.00, 90.00, 0.00), puzzle align (202.00, 0.00, 2.00), mid-objective align (203.00, 0.00, 3.00), terminal Terminal_Mini(Clone) at (201.00, 0.00, 1.00), components Transform, LG_Area, LG_WardenObjective_Reactor, LG_GenericTerminalItem\n", output);
        Assert.DoesNotContain("reactor Area_A", unmatched.Value);
        // The level's own reactor has no mid-objective align: it gets its chained puzzle align.
        Assert.Contains("reactor Reactor at (101.00, 0.00, 2.00): terminal align (103.00, 0.00, 2.00) (0.00, 0.00, 0.00), puzzle align (101.00, 0.00, 5.00), mid-objective align (101.00, 0.00, 5.00)", output);
        // The null mid-puzzle alarm message appears on exactly one line of the output.
        Assert.Single(output.Split('\n'), line => line.Contains("Got null MidChainedPuzzleAlarm!"));
    }

    [Fact]
    public void APouncerWhoseIdHasAContainerGetsItsDataOnSetup()
    {
        // The example custom folder has an enabled entry for id 42, and one for an id that no enemy data block has.
        var output = unmatched.Value;
        // The same example file with every enabled entry switched off, so ID 42 no longer has a
        // data container.
        var disabled = Build(("PouncerCustom.json", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "custom", "ExtraSettings", "PouncerCustom.json")).Replace("\"internalEnabled\": true", "\"internalEnabled\": false")));

        // Only the pouncer gets data, here the values from the ID 42 entry; Enemy_1, a Striker,
        // shows path movement alone.
        Assert.Contains("enemy Enemy_0 (Pouncer) in Zone_1: PathMove, pouncer data Pouncer_42 (dash cooldown 3..6, charge 1.5, consume 2, dash max 3, stagger 2)\n", output);
        Assert.Contains("enemy Enemy_1 (Striker) in Zone_1: PathMove\n", output);
        // With the entry disabled, the pouncer is still set up but gets default data.
        Assert.Contains("enemy Enemy_0 (Pouncer) in Zone_1: PathMove, pouncer data default\n", disabled);
    }

    [Fact]
    public void MovingScansFollowTheirEntrysPositionsAndSpeedInTheOrderTheyAreSetUp()
    {
        // Both entries name puzzle 5; the level has one puzzle 5 in each of zones 0 and 1, and
        // entries are handed out in setup order.
        var output = Build(("MovableScanPositions.json", """
            [{ "LevelID": 100, "internalEnabled": true, "ScansInformation": [
              { "ChainedPuzzleID": 5, "OverrideScanPositions": true, "ScanPositionsUpdated": [ { "x": 110, "y": 0, "z": 0 }, { "x": 112, "y": 0, "z": 4 } ] },
              { "ChainedPuzzleID": 5, "ChangeMoveSpeed": true, "ScanMoveSpeed": 3, "ChangeAmountOfPositions": true, "NewAmountOfPositions": 6,
                "ScanPositionsUpdated": [ { "x": 205, "y": 0, "z": 0 } ] } ] }]
            """));

        // The Zone_0 scan takes the first entry: its two override positions replace the path, and
        // the count and speed stay at 1.
        Assert.Contains("chained puzzle 5 in Zone_0/Area_B at (100.00, 0.00, -2.00): idle, moving along (110.00, 0.00, 0.00) (112.00, 0.00, 4.00), 1 position(s), speed 1\n", output);
        // The Zone_1 scan takes the second entry: its own start is kept and (205, 0, 0) is added,
        // with 6 positions and speed 3.
        Assert.Contains("chained puzzle 5 in Zone_1/Area_B at (200.00, 0.00, -2.00): idle, moving along (200.00, 0.00, -2.00) (205.00, 0.00, 0.00), 6 position(s), speed 3\n", output);
        // In the baseline run the Zone_0 scan moves only along its own position.
        Assert.Contains("chained puzzle 5 in Zone_0/Area_B at (100.00, 0.00, -2.00): idle, moving along (100.00, 0.00, -2.00), 1 position(s), speed 1\n", unmatched.Value);
        // Puzzle 3 is not movable, so its line has no moving path.
        Assert.Contains("chained puzzle 3 in Zone_0/Area_A at (1.00, 0.00, 2.00): idle\n", output);

        // A moving scan set up after the last entry has none and is left as it is.
        var oneEntry = Build(("MovableScanPositions.json", """
            [{ "LevelID": 100, "internalEnabled": true, "ScansInformation": [ { "ChainedPuzzleID": 5, "ScanPositionsUpdated": [ { "x": 110, "y": 0, "z": 0 } ] } ] }]
            """));
        // With one entry, the Zone_1 scan finds none left and must not log a Unity error.
        Assert.DoesNotContain("[Error:Unity]", oneEntry);
    }

    [Fact]
    public void TheCustomEnemySpawnPositionsFileIsLoaded()
    {
        using var configs = new Configs(("CustomEnemySpawnPositions.json", """
            [{ "LevelID": 100, "internalEnabled": true, "EnemyList": [ { "EnemySpawnZoneIndex": 2, "EnemyGroupDataBlockID": 17, "EnemyPosition": { "x": 1, "y": 2, "z": 3 } } ] }]
            """));

        // The single level entry is read back with its single enemy, whose group ID is 17.
        var entry = Assert.Single(CustomEnemySpawnPositionsConfigSetup.EnemySpawnPositionsInfo);
        Assert.Equal(17u, Assert.Single(entry.EnemyList).EnemyGroupDataBlockID);
    }

    /// <summary>Config files written into the test game's custom folder and read (`reinit`); disposing puts the folder back as it was.</summary>
    sealed class Configs : IDisposable
    {
        /// <summary>
        /// Each written file's path and its earlier text, or null when the file did not exist
        /// before.
        /// </summary>
        readonly List<(string Path, string Old)> saved = new();

        public Configs(params (string Name, string Json)[] files)
        {
            foreach (var (name, json) in files)
            {
                var path = TestGame.ConfigFile(name);
                // The old text is captured before it is overwritten, so that Dispose can put it
                // back.
                saved.Add((path, File.Exists(path) ? File.ReadAllText(path) : null));
                File.WriteAllText(path, json);
            }
            // Reinit makes the shared game read the new files straight away, before the test
            // continues.
            TestGame.Instance.Execute("reinit");
        }

        public void Dispose()
        {
            foreach (var (path, old) in saved)
            {
                // A file that did not exist before is deleted rather than left with the test's
                // JSON.
                if (old == null)
                    File.Delete(path);
                else
                    File.WriteAllText(path, old);
            }
            // Reading the files again makes the plugin's loaded state match the restored folder.
            TestGame.Instance.Execute("reinit");
        }
    }
}
