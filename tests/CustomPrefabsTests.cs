/*
 * Drives the test game through levels configured by a CustomPrefabs.json and checks its printed
 * output. Run stores a config under that file name, loads the shared Level fixture and returns all
 * the game printed for the given commands. Each test then asserts on lines of the "show prefabs"
 * dump, on terminal listings and on debug logs. One test feeds the startup section alone. The
 * others feed Placed, or text edits of it, and vary the commands: lobby, build, enter, frames and
 * terminal input.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

/// <summary>Custom prefabs (CustomPrefabs.json): startup prefab setup, objects placed in the level, password-locked terminals.</summary>
public class CustomPrefabsTests
{
    /// <summary>
    /// Level 100 has two zones. Zone 0 has two areas, one terminal, two generators and an HSU; zone
    /// 1 has one terminal. Objective 1 uses chained puzzle 4, which shows up as "puzzle 4" on the
    /// placed HSU. The Assets entries give each prefab's children, local positions, materials and
    /// components, which the dumped positions and material lists below follow from.
    /// </summary>
    const string Level = """
        { "LevelLayoutData": 100,
          "DataBlocks": { "ChainedPuzzleDataBlock": [ { "persistentID": 4 } ], "WardenObjectiveDataBlock": [ { "persistentID": 1, "ChainedPuzzleToActive": 4 } ] },
          "WardenObjectives": { "MainLayer": 1 },
          "Zones": [ { "Zone": "Reality/MainLayer/0", "Areas": 2, "Terminals": 1, "Generators": 2, "HSU": true }, { "Zone": "Reality/MainLayer/1", "Terminals": 1 } ],
          "Assets": {
            "Assets/Custom/Crate.prefab": { "Children": {
              "Body": { "Materials": [ { "Shader": "Custom/Metal", "Properties": { "_Glow": 0, "_Color": [0, 0, 0, 1] } }, "Custom/Glass" ] },
              "Body/Lid": { "Position": [0, 1, 0], "Materials": [ "Custom/Metal" ] }, "FogAlign": { "Position": [0, 2, 0] }, "HSUAlign": { "Position": [1, 0, 0] } } },
            "Assets/Custom/Geo.prefab": { "Children": { "AreaA/AIGraph": {}, "AreaA/Gate1": {}, "AreaA/Marker": {} } },
            "Assets/Custom/Kiosk.prefab": { "Components": [ "LG_ComputerTerminal" ] },
            "Assets/Custom/GenRack.prefab": { "Children": { "Slot1": { "Position": [1, 0, 0] }, "Slot2": { "Position": [-1, 0, 0] }, "Scan": { "Position": [0, 0, 2] },
              "Lamp": { "Position": [0, 3, 0], "Components": [ "Light" ] }, "Mesh1": { "Materials": [ "Custom/Emit" ] }, "Mesh2": { "Materials": [ "Custom/Emit" ] } } },
            "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Floor.prefab": { "Components": [ "LG_ComputerTerminal" ] },
            "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Mini.prefab": { "Components": [ "LG_ComputerTerminal" ] },
            "Assets/Hydrostasis_unit.prefab": { "Components": [ "LG_HSU" ] },
            "Assets/HSU_Activator_machine.prefab": { "Components": [ "LG_HSUActivator_Core" ] },
            "Assets/Generator_Slot_a.prefab": { "Components": [ "LG_PowerGenerator_Core" ] } } }
        """;

    /// <summary>
    /// The inside of one config object without its braces; the startup test wraps it and adds an
    /// empty InLevelGeneration. The crate exercises shader automation and its exclusions, and the
    /// Geo prefab the geomorph, area, gate and marker components.
    /// </summary>
    const string Startup = """
        "ShaderPathsForDictionary": [ { "KeyWord": "Glow", "ShaderPath": "Custom/Glow" } ],
        "OnGameStart": [
          { "PrefabPath": "Assets/Custom/Crate.prefab", "LayerType": 5, "AutomateShaders": true, "NamesToExludeFromAutomation": [ "Custom/Glass" ],
            "ShaderInfo": [ { "ShaderName": "Glow", "ChildPath": "Body", "ApplyToAll": true, "NamesToExlude": [ "Lid" ],
              "PropertyEdits": [ { "PropertyToEdit": "_Glow", "IsFloat": true, "FloatValue": 2.5 } ] } ] },
          { "PrefabPath": "Assets/Custom/Geo.prefab", "isGeomorph": true, "AddGeomorphComponent": true, "ShaderInfo": [],
            "Areas": [ { "AddAreaComponent": true, "ChildPathForArea": "AreaA", "AIGraphSourcePath": "AIGraph", "GatePaths": [ "Gate1" ], "SubComplexTypeForGates": 2,
              "Markers": [ { "MarkerPath": "Marker", "MarkerType": 2, "MarkerPersistentID": 7 } ] } ] } ]
        """;

    /// <summary>
    /// Unit scale, spliced in for each ONE placeholder of Placed; the bare word ONE is not valid
    /// JSON, so the Replace must run before the config is read.
    /// </summary>
    const string One = """ "localScale": { "x": 1, "y": 1, "z": 1 } """;

    /// <summary>
    /// Five objects for level 100. A crate goes in zone 0's second area with shader, child, fog and
    /// HSU edits, and a password-locked kiosk terminal goes in zone 1. A generator rack carries
    /// generator, cluster, reactor, light and activator setups, and an empty object carries a
    /// locked terminal with a generated password. The last is a copy of the level's PowerGenerator,
    /// found by name because UsePrefabPath is false.
    /// </summary>
    static readonly string Placed = """
        [ { "ShaderPathsForDictionary": [ { "KeyWord": "Red", "ShaderPath": "Custom/Red" } ], "OnGameStart": [],
            "InLevelGeneration": [ { "LevelID": 100, "internalEnabled": true, "AllPrefabs": [
          { "AreaIndex": 1, "HideArea": true, "ObjectsToHide": [ "PowerGenerator" ], "PrefabPathOrNameToFind": "Assets/Custom/Crate.prefab", "prefabName": "SupplyCrate",
            "useLocalPosition": true, "PrefabPosition": { "x": 2, "y": 0, "z": 3 }, "EulerAngles": { "x": 0, "y": 90, "z": 0 }, ONE,
            "OverrideShaders": true, "OverridedShaderInfo": [ { "ShaderName": "Red", "ChildPath": "Body", "UsingMeshRenderer": true,
              "PropertyEdits": [ { "PropertyToEdit": "_Color", "IsColor": true, "ColorValue": { "r": 1, "g": 0, "b": 0, "a": 1 } } ] } ],
            "EditChildren": true, "ChildOverrides": [ { "ChildPath": "Body/Lid", "name": "OpenLid", "ChangeChildRotation": true, "NewChildRotation": { "x": 90, "y": 0, "z": 0 },
              "CloneChild": true, "NewChildInformation": [ { "name": "SpareLid", "DuplicatedChildPosition": { "x": 20, "y": 5, "z": 1 }, "DuplicatedChildScale": { "x": 1, "y": 1, "z": 1 } } ] } ],
            "HasFogSphere": true, "FogSphereInfo": [ { "ChildPath": "FogAlign", "MinRange": 1, "MaxRange": 8, "Intensity": 2, "Density": 0.5 } ],
            "IsHSU": true, "HSUInfo": { "ChildAlign": "HSUAlign", "Name": "Custom_HSU" } },
          { "ZoneIndex": 1, "PrefabPathOrNameToFind": "Assets/Custom/Kiosk.prefab", "prefabName": "Kiosk", "useLocalPosition": true, "PrefabPosition": { "x": 4, "y": 0, "z": 0 }, ONE,
            "isTerminal": true, "lockTerminalWithPassword": true, "TerminalStartState": { "PasswordHintText": "Ask zone 0" },
            "PasswordPlacements": [ { "TerminalZoneIndex": 0, "TerminalIndex": 0, "PartWitheld": 0 }, { "TerminalZoneIndex": 1, "TerminalIndex": 0, "PartWitheld": 1 } ] },
          { "ZoneIndex": 1, "PrefabPathOrNameToFind": "Assets/Custom/GenRack.prefab", "prefabName": "GenRack", "PrefabPosition": { "x": 110, "y": 0, "z": 10 }, ONE,
            "HasGenerators": true, "GenInfo": [ { "ChildAlign": "Slot1", "Name": "GEN_A" } ],
            "IsGeneratorCluster": true, "GeneratorClusterInfo": { "AmountOfGeneratorsToSpawn": 1, "GenClusterName": "CLUSTER_1", "BioScanAlignChild": "Scan", "GeneratorPaths": [ "Slot2" ] },
            "IsReactor": true, "ReactorInfo": { "isMiniTerminal": true, "TerminalAlignChildPath": "Slot1", "SequenceStartAlignChildPath": "Scan", "MidScanAlignChildPath": "Slot2" },
            "HasLGLights": true, "LightInfo": [ { "SpotLightAmbientPath": "Lamp", "UseLightMesh": true, "LightEmitterPath": "Mesh1", "SecondLightEmitterPath": "Mesh2", "Intensity": 3 } ],
            "HasFX_Lights": true, "FX_LightInfo": [ { "ChildPath": "Lamp", "Intensity": 4, "Range": 6 } ],
            "IsHSUActivator": true, "HSUActivatorInfo": { "ChildAlign": "Scan", "Name": "CustomActivator" } },
          { "ZoneIndex": 1, "SpawnEmptyGameobject": true, "prefabName": "EmptyMarker", "useLocalPosition": true, "PrefabPosition": { "x": 0, "y": 1, "z": 0 }, ONE,
            "HasTerminal": true, "TerminalInfo": [ { "ChildPath": "", "lockTerminalAndGeneratePassword": true, "TerminalStartState": { "PasswordHintText": "Read the kiosk" },
              "PasswordPlacements": [ { "TerminalZoneIndex": 1, "TerminalIndex": 1, "PartWitheld": 3 } ] } ] },
          { "UsePrefabPath": false, "PrefabPathOrNameToFind": "PowerGenerator", "prefabName": "GenCopy", "useLocalPosition": true, "PrefabPosition": { "x": 0, "y": 0, "z": 6 }, ONE } ] } ] } ]
        """.Replace("ONE", One);

    /// <summary>No rotation, scale 1; a quarter turn, scale 1.</summary>
    const string Plain = " rotation (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00)", Turned = " rotation (0.00, 90.00, 0.00) scale (1.00, 1.00, 1.00)";

    /// <summary>
    /// Stores the config as CustomPrefabs.json, loads Level, runs the commands and returns
    /// everything printed.
    /// </summary>
    static string Run(string config, params string[] commands) =>
        TestGame.RunLevel(TestGame.Custom(("CustomPrefabs.json", config)), TestGame.LevelFile(Level), commands);

    [Fact]
    public void StartupGivesTheOnGameStartPrefabsTheirLayerShadersAndGeomorphPieces()
    {
        // Only "show prefabs" runs, with no lobby or build, so the dump holds just what the
        // startup section did to the prefabs.
        var output = Run($"[ {{ {Startup}, \"InLevelGeneration\": [] }} ]", "show prefabs");

        // The ShaderPathsForDictionary entry is logged as it is added, which is what lets
        // ShaderName "Glow" resolve below.
        Assert.Contains("[Debug:ExtraSettings] Adding Shader: Custom/Glow With keyword: Glow", output);
        // Automation rebinds the bundle's shaders to the game's but for the excluded name; ApplyToAll skips the excluded object.
        Assert.Contains($"  Crate local (0.00, 0.00, 0.00){Plain}, layer 5", output);
        // Body's first material takes the dictionary's Custom/Glow, with _Glow set to 2.5 by the
        // float PropertyEdit, and keeps the bundle's black _Color; Custom/Glass, named in
        // NamesToExludeFromAutomation, stays the bundle's.
        Assert.Contains($"    Body local (0.00, 0.00, 0.00){Plain}: MeshRenderer [Custom/Glow (game) _Glow=2.5 _Color=RGBA(0.000, 0.000, 0.000, 1.000), Custom/Glass (bundle)]", output);
        Assert.Contains($"      Lid local (0.00, 1.00, 0.00){Plain}: MeshRenderer [Custom/Metal (game)]", output);
        Assert.Contains("Detecting that the object is excluded! Object Name: Lid", output);
        // AddGeomorphComponent puts LG_Geomorph on the Geo root itself.
        Assert.Contains($"  Geo local (0.00, 0.00, 0.00){Plain}: LG_Geomorph", output);
        // Each child under ChildPathForArea gets its component: the AIGraphSourcePath child a
        // graph source, the gate a plug whose SubComplexTypeForGates 2 prints as DataCenter, and
        // the marker a producer carrying MarkerPersistentID 7.
        Assert.Matches(@"AreaA .*: LG_Area\n\s+AIGraph .*: LG_AreaAIGraphSource\n\s+Gate1 .*: LG_Plug DataCenter\n\s+Marker .*: TechDataCenterMarkerProducer 7", output);
    }


    [Fact]
    public void TheConfiguredObjectsArePlacedUnderTheirZoneAreasWithWhatTheirFlagsAsk()
    {
        // The objects show up only after a lobby and a build, as the last test checks; one frame
        // passes after entering before the dump.
        var output = Run(Placed, "lobby", "build", "enter", "frames 1", "show prefabs");

        // Zone 0's own generator stays where the level built it but is hidden, because
        // ObjectsToHide names PowerGenerator.
        Assert.Contains($"  PowerGenerator at (24.00, 0.00, 2.00){Plain}, hidden: LG_PowerGenerator_Core", output);
        // The crate's local (2, 0, 3) lands at (22, 0, 3), so zone 0's second area sits 20 units
        // along x; EulerAngles y 90 gives the turned rotation.
        Assert.Contains($"  SupplyCrate at (22.00, 0.00, 3.00){Turned}\n", output);
        // The overridden Body keeps its untouched _Glow of 0 and gets a red _Color from
        // ColorValue. Red comes from this config's own dictionary entry.
        Assert.Contains("MeshRenderer [Custom/Red (game) _Glow=0 _Color=RGBA(1.000, 0.000, 0.000, 1.000), Custom/Glass (bundle)]", output);
        // The renamed lid keeps its local (0, 1, 0) offset from the crate and takes
        // NewChildRotation x 90.
        Assert.Contains("      OpenLid at (22.00, 1.00, 3.00) rotation (90.00, 0.00, 0.00)", output);
        // The clone SpareLid sits at DuplicatedChildPosition (20, 5, 1) exactly as given, not
        // offset by the crate.
        Assert.Contains($"      SpareLid at (20.00, 5.00, 1.00){Plain}", output);
        // The fog volume sits at the FogAlign child, (0, 2, 0) above the crate, with MinRange 1
        // and MaxRange 8 as its radius.
        Assert.Contains("fog sphere volume at (22.00, 2.00, 3.00): Lights Override x0, radius 1..8, order 1", output);
        // HSUAlign is (1, 0, 0) in the crate, and the crate's 90-degree turn about y maps it to
        // (0, 0, -1): (22, 0, 3) plus that gives (22, 0, 2). The HSU is tied to the level's
        // objective and its chained puzzle 4.
        Assert.Contains($"      Custom_HSU at (22.00, 0.00, 2.00){Turned}: LG_HSU set up, sample objective, puzzle 4", output);
        // The objective path runs zone, area, placed object, align child, then the HSU's
        // configured name.
        Assert.Contains("HSU sample objective: Zone_Reality/MainLayer/0/Area_B/SupplyCrate/HSUAlign/Custom_HSU", output);
        // The HSU the level builds in zone 0 no longer appears as a plain LG_HSU at (1, 0, 2).
        Assert.DoesNotContain($"  HSU at (1.00, 0.00, 2.00){Plain}: LG_HSU", output);
        // Placed terminals take serials from SerialGenerator.GetUniqueSerialNo, which counts from
        // 501: the kiosk gets 501 and the empty object's terminal 502. Local (4, 0, 0) gives x
        // 104, so zone 1's area starts at x 100.
        Assert.Contains($"  Kiosk at (104.00, 0.00, 0.00){Plain}: LG_ComputerTerminal TERMINAL_501", output);
        // GenRack has no useLocalPosition, so PrefabPosition (110, 0, 10) is its world position as
        // given; isMiniTerminal picks Terminal_Mini for the reactor terminal.
        Assert.Contains($"  GenRack at (110.00, 0.00, 10.00){Plain}: LG_PowerGeneratorCluster CLUSTER_1 (1 generator(s)), LG_GenericTerminalItem, LG_WardenObjective_Reactor late build done, terminal prefab Terminal_Mini, aligns Slot1/Scan/Slot2", output);
        // Slot1 at (1, 0, 0) puts GEN_A at (111, 0, 10). In the same way the activator at Scan (0,
        // 0, 2) ends at (110, 0, 12).
        Assert.Contains($"      GEN_A at (111.00, 0.00, 10.00){Plain}: LG_PowerGenerator_Core cell distribution objective", output);
        Assert.Contains($"      CustomActivator at (110.00, 0.00, 12.00){Plain}: LG_HSUActivator_Core warden objective, DummyScript", output);
        // Lamp gets the ambient spot light from LightInfo, and Mesh1 the emitter mesh.
        Assert.Contains($"    Lamp at (110.00, 3.00, 10.00){Plain}: Light, LG_SpotLightAmbient Regular", output);
        Assert.Contains($"    Mesh1 at (110.00, 0.00, 10.00){Plain}: MeshRenderer [Custom/Emit (bundle)], LG_LightEmitterMesh", output);
        // The FX light is added as an FX_PointLight child of Lamp, with FX_LightInfo's range 6 and
        // intensity 4.
        Assert.Contains("FX light Zone_Reality/MainLayer/1/Area_A/GenRack/Lamp/FX_PointLight at (110.00, 3.00, 10.00): RGBA(0.000, 0.000, 0.000, 1.000), range 6, intensity 4, on", output);
        // An empty ChildPath puts the Terminal_Floor clone on the empty object itself, at the same
        // (100, 1, 0).
        Assert.Contains($"  EmptyMarker at (100.00, 1.00, 0.00){Plain}\n    Terminal_Floor(Clone) at (100.00, 1.00, 0.00){Plain}: LG_ComputerTerminal TERMINAL_502", output);
        // The copy found by name sits at the configured (0, 0, 6) unchanged.
        Assert.Contains($"  GenCopy at (0.00, 0.00, 6.00){Plain}: LG_PowerGenerator_Core", output);

        // A shader name missing from the dictionary clears that material's shader; the rest is still placed.
        var unknown = Run(Placed.Replace("\"ShaderName\": \"Red\"", "\"ShaderName\": \"Blue\""), "lobby", "build", "enter", "frames 1", "show prefabs");
        // The property values stay on the material even though its shader was cleared.
        Assert.Contains("MeshRenderer [no shader (null) _Glow=0 _Color=RGBA(1.000, 0.000, 0.000, 1.000), Custom/Glass (bundle)]", unknown);
        Assert.Contains($"  GenCopy at (0.00, 0.00, 6.00){Plain}: LG_PowerGenerator_Core", unknown);
    }

    [Fact]
    public void APlacedTerminalIsLockedWithHintLogsOnTheChosenTerminalsAndThePasswordUnlocksIt()
    {
        // A build alone, without entering, is enough to lock the terminals and write the hint
        // logs.
        var first = Run(Placed, "lobby", "build", "show prefabs");
        // The full password is read from the log that PartWitheld 0 puts on zone 0's terminal 0,
        // TERMINAL_100; the log's name carries the kiosk's serial 501.
        var password = Regex.Match(first, @"terminal TERMINAL_100 \(Terminal\) in Reality/MainLayer/0: no password\n  log PASSWORD_501\.LOG: THE BACKUP PASSWORD IS (\w+)\n").Groups[1].Value;

        // PartWitheld 1 on zone 1's terminal 0 writes the first half of the password; an
        // eight-letter password would give password[..4].
        Assert.Contains($"terminal TERMINAL_101 (Terminal) in Reality/MainLayer/1: no password\n  log PASSWORD_1_501.LOG: PART OF THE BACKUP PASSWORD IS {password[..(password.Length / 2)]}\n", first);
        // The kiosk is terminal index 1 of zone 1, so the empty object's placement (PartWitheld 3)
        // writes a single word character into a log there named for serial 502. The kiosk's own
        // hint text is listed with it.
        Assert.Matches(@"terminal TERMINAL_501 \(Kiosk\) in Reality/MainLayer/1: password locked, hints \[Ask zone 0\]\n  log PASSWORD_1_502\.LOG: PART OF THE BACKUP PASSWORD IS \w\n", first);
        // The empty object's floor terminal is locked with its own hint text.
        Assert.Contains("terminal TERMINAL_502 (Terminal_Floor(Clone)) in Reality/MainLayer/1: password locked, hints [Read the kiosk]", first);

        // Terminal 1 of zone 1 is the kiosk. It gets a wrong word, then the password in lower
        // case, then LOGS, each followed by one frame.
        var output = Run(Placed, "lobby", "build", "enter", "terminal Reality/MainLayer/1 1 WRONG", "frames 1",
            $"terminal Reality/MainLayer/1 1 {password.ToLower()}", "frames 1", "terminal Reality/MainLayer/1 1 LOGS", "frames 1", "show prefabs");

        Assert.Contains("TERMINAL_501 output: Wrong password: the terminal stays locked", output);
        // The lower-case password is still accepted.
        Assert.Contains("TERMINAL_501 output: Password accepted: terminal unlocked", output);
        // Once unlocked, the kiosk lists the log it holds for TERMINAL_502's password.
        Assert.Contains("TERMINAL_501 output: PASSWORD_1_502.LOG", output);
        Assert.Contains("terminal TERMINAL_501 (Kiosk) in Reality/MainLayer/1: password unlocked", output);
        // Unlocking the kiosk leaves TERMINAL_502 locked.
        Assert.Contains("terminal TERMINAL_502 (Terminal_Floor(Clone)) in Reality/MainLayer/1: password locked", output);
    }

    [Fact]
    public void AConfigForAnotherLevelOrDisabledPlacesAndLocksNothing()
    {
        // Each change alone must leave the level as built: another LevelID, or internalEnabled
        // false.
        foreach (var config in new[] { Placed.Replace("\"LevelID\": 100", "\"LevelID\": 7"), Placed.Replace("\"internalEnabled\": true", "\"internalEnabled\": false") })
        {
            var output = Run(config, "lobby", "build", "show prefabs");

            // Neither the detection log, the crate, a locked terminal nor a hidden object may
            // show.
            Assert.DoesNotContain("Detected Custom Prefab in Level!", output);
            Assert.DoesNotContain("SupplyCrate", output);
            Assert.DoesNotContain("password locked", output);
            Assert.DoesNotContain(", hidden", output);
        }
    }

    [Fact]
    public void ObjectsArePlacedOnceALevelThoughTheZoneJobRunsForEachZoneAndAgainAfterALobby()
    {
        // "once" runs one lobby and build, "again" two of them, and "noLobby" a build with no
        // lobby.
        var once = Run(Placed, "lobby", "build", "show prefabs");
        var again = Run(Placed, "lobby", "build", "lobby", "build", "show prefabs");
        var noLobby = Run(Placed, "build", "show prefabs");

        // Only one crate is dumped although the level has two zones.
        Assert.Single(Regex.Matches(once, "  SupplyCrate at "));
        // Each lobby and build spawns the crate again, which is logged twice, yet the dump after
        // the second build holds only one crate.
        Assert.Equal(2, Regex.Matches(again, "Spawning Prefab: SupplyCrate ").Count);
        Assert.Single(Regex.Matches(again[again.LastIndexOf("> show prefabs")..], "  SupplyCrate at "));
        // With no lobby before the build, nothing is placed.
        Assert.DoesNotContain("SupplyCrate", noLobby);
    }
}
