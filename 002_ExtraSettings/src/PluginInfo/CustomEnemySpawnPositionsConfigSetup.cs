/*
 * Reads a JSON array of enemy spawn position entries from the ExtraSettings folder under MTFO's
 * custom path into a static list. EnemySpawnPositionsInfo stays null until Load runs.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads custom enemy spawn positions; absent files get a one-entry default template written and
/// loaded.
/// </summary>
public static class CustomEnemySpawnPositionsConfigSetup
{
    public static string name { get; } = "CustomEnemySpawnPositions.json";

    public static List<CustomEnemySpawnPositionsMain> EnemySpawnPositionsInfo;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // Comments in the file are skipped, key casing is ignored and public fields bind as well
        // as properties, so hand-edited files still load.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            EnemySpawnPositionsInfo = JsonSerializer.Deserialize<List<CustomEnemySpawnPositionsMain>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            // The single default entry written to disk is also the list used for this run, so the
            // new file is not read back.
            EnemySpawnPositionsInfo = new List<CustomEnemySpawnPositionsMain>();
            EnemySpawnPositionsInfo.Add(new());
            var serialized = JsonSerializer.Serialize(EnemySpawnPositionsInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // An existing file is never overwritten; only a missing one is created.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
