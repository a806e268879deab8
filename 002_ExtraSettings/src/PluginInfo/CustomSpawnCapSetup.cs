/*
 * Loads CustomEnemySpawnCap entries from EnemyCost.json in the ExtraSettings folder under the
 * custom data path into SpawnCapInfo. When the file is missing, it stores a one-entry default list
 * there and writes the same list out as that file, so later calls take the read branch.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using SNetwork;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class CustomSpawnCapSetup
{
    public static string name { get; } = "EnemyCost.json";

    public static List<CustomEnemySpawnCap> SpawnCapInfo;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            // These options differ from the write options below: names match regardless of case,
            // and comments in an edited file are skipped rather than failing the parse.
            SpawnCapInfo = JsonSerializer.Deserialize<List<CustomEnemySpawnCap>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            SpawnCapInfo = new List<CustomEnemySpawnCap>();
            SpawnCapInfo.Add(new());
            var serialized = JsonSerializer.Serialize(SpawnCapInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
