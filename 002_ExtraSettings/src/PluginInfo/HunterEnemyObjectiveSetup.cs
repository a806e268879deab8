/*
 * Turns HunterEnemyObjective.json into the static HuntedEnemiesInfo list. The file is parsed when
 * present; otherwise the list is seeded with one default entry, which is also saved as the file.
 * Load needs ConfigManager.CustomPath and PluginSetup.logSource to be set before it runs.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads hunt objectives; absent files get a one-entry default template written and loaded.
/// </summary>
public static class HunterEnemyObjectiveSetup
{
    public static string name { get; } = "HunterEnemyObjective.json";

    public static List<HunterMainConfig> HuntedEnemiesInfo;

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
            // A JSON array is expected; a top-level object or a syntax error throws JsonException
            // and leaves the previous list in place.
            HuntedEnemiesInfo = JsonSerializer.Deserialize<List<HunterMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            HuntedEnemiesInfo = new List<HunterMainConfig>();
            HuntedEnemiesInfo.Add(new());
            var serialized = JsonSerializer.Serialize(HuntedEnemiesInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // The list is assigned before this write, so an IO failure here still leaves
            // HuntedEnemiesInfo holding the default list.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
