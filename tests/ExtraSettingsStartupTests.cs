/*
 * Checks what the plugin does when the game starts. On an empty custom folder it writes a template
 * for each config in the list. With files present, it reads them, reports a malformed one through
 * the plugin loader while the other plugins carry on, and registers its injected types and network
 * events. The shared game covers the empty-folder case. The other cases start the game program
 * anew with their own folder and search what it printed.
 */
using ExtraSettings.PluginInfo;
using GTFO.API;
using Il2CppInterop.Runtime.Injection;
using Xunit;

namespace Tests;

public class ExtraSettingsStartupTests
{
    /// <summary>
    /// The templates written into an empty ExtraSettings folder; PouncerCustom.json and
    /// Elevator.json are not among them.
    /// </summary>
    static readonly string[] Templates =
    [
        "HackSecurityDoor.json", "OpenDoorOnScanComplete.json", "TerminalPortalCommand.json", "CustomReactorEvents.json",
        "EnemyHeartBeat.json", "TimedDoors.json", "HunterEnemyObjective.json", "MovableScanPositions.json", "RandomAlarms.json",
        "TerminalAlarms.json", "CustomReactorPlacement.json", "TemperatureZones.json", "LightsOnObjective.json",
        "CustomEnemySpawnPositions.json", "TimedExpedition.json", "CustomPrefabs.json", "RandomTerminalUplinks.json",
        "SpecializedCharacters.json", "ReactorInAnyZone.json", "CustomGear.json", "EnemyCost.json", "CustomSpawnPoints.json",
        "ExtractionPoint.json", "ExtraSecurityScans.json",
    ];

    [Fact]
    public void AnEmptyCustomFolderGetsATemplateOfEachConfigButThoseWithout()
    {
        _ = TestGame.Instance;

        var written = Directory.GetFiles(Path.Combine(TestGame.CustomPath, "ExtraSettings")).Select(Path.GetFileName);

        // Both sides are sorted so the check does not depend on the order of the directory
        // listing.
        Assert.Equal(Templates.Order(), written.Order());
        // Four character infos are loaded even though the folder started empty.
        Assert.Equal(4, SpecializedCharactersConfigSetup.CharacterInfos.Count);
    }

    [Fact]
    public void FilesPresentAreReadAndAJsonErrorIsReportedWhileTheOtherPluginsGoOn()
    {
        var custom = Directory.CreateTempSubdirectory("custom").FullName;
        Directory.CreateDirectory(Path.Combine(custom, "ExtraSettings"));
        foreach (var name in Templates)
            File.Copy(Path.Combine(AppContext.BaseDirectory, "custom", "ExtraSettings", name), Path.Combine(custom, "ExtraSettings", name));
        File.WriteAllText(Path.Combine(custom, "ExtraSettings", "PouncerCustom.json"), "[]");
        // The trailing comma and the missing closing bracket make this JSON malformed, so the
        // loader's error path is taken.
        File.WriteAllText(Path.Combine(custom, "ExtraSettings", "Elevator.json"), "[{ \"LevelID\": 1, }");

        // One frame and the menu are run so the output shows another plugin's work after the
        // plugin's load error.
        var output = TestGame.Run(custom, "frames 1", "show menu");

        foreach (var name in Templates.Append("PouncerCustom.json"))
            Assert.Contains($"[Debug:ExtraSettings] {name} Has Loaded Successfully!", output);
        // No template is created, since each templated file is already present.
        Assert.DoesNotContain("Created Successfully", output);
        // The JSON error is reported as a failed load of the plugin, yet the other files above
        // were still logged as loaded.
        Assert.Contains("[Error:BepInEx] Error loading [ExtraSettings 1.0.0]: System.Text.Json.JsonException", output);
        Assert.Contains("vanity item drops button hidden", output);
    }

    [Fact]
    public void StartupAppliesThePatchesRegistersTheTypesAndEventsAndRunsTheAssetEvents()
    {
        _ = TestGame.Instance;

        // The counts come from the shared game's startup: 31 injected types from the plugin's
        // assembly and 17 network events.
        Assert.Equal(31, ClassInjector.RegisteredTypes.Count(t => t.Assembly == typeof(CustomSpawnCapSetup).Assembly));
        Assert.Equal(17, NetworkAPI.RegisteredEvents.Count);

        // This run uses the example custom folder, whose asset events load a shard, add a shader
        // and create a pouncer container for ID 42 but none for ID 7.
        var output = TestGame.Run(Path.Combine(AppContext.BaseDirectory, "custom"));

        Assert.Contains("loading shard LEVEL_BUILDER/GEO_MINI_1x1_C", output);
        Assert.Contains("[Debug:ExtraSettings] Adding Shader: Standard With keyword: Plain", output);
        Assert.Contains("[Debug:ExtraSettings] Creating a data container for custom pouncer ID 42", output);
        Assert.DoesNotContain("custom pouncer ID 7", output);
    }
}
