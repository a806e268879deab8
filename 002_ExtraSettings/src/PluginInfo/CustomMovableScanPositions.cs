/*
 * Reads a JSON array of movable scan position entries from the ExtraSettings folder under MTFO's
 * custom path into ChainedPuzzleInfo. The list stays null until Load runs.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads movable scan positions; absent files get a one-entry default template written and loaded.
/// </summary>
public static class CustomMovableScanPositions
{
    public static string name { get; } = "MovableScanPositions.json";

    public static List<CustomScanPositionsMainConfig> ChainedPuzzleInfo;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // Comments are skipped, key case is ignored and public fields are filled, so a file edited
        // by hand binds even with comments or different casing.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            ChainedPuzzleInfo = JsonSerializer.Deserialize<List<CustomScanPositionsMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            // The default entry saved to disk is the same list kept in memory, so this run uses
            // that entry without reading the file back.
            ChainedPuzzleInfo = new List<CustomScanPositionsMainConfig>();
            ChainedPuzzleInfo.Add(new());
            var serialized = JsonSerializer.Serialize(ChainedPuzzleInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // Only a missing file is written. An existing one is left as it is and only read.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
