/*
 * Reads RandomAlarms.json into RandomizedDoorsInfo, or creates the file from one default
 * RandomAlarmMainConfig when it is absent. The two branches use separate option sets. Reading
 * tolerates comments and any letter case, while writing produces indented JSON that includes
 * public fields.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads randomized door alarms; absent files get a one-entry default template written and loaded.
/// </summary>
public static class RandomAlarmConfigSetup
{
    /// <summary>
    /// A getter with an initializer, so the file name is fixed; it also appears in both log
    /// messages.
    /// </summary>
    public static string name { get; } = "RandomAlarms.json";

    public static List<RandomAlarmMainConfig> RandomizedDoorsInfo;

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
            // An empty JSON array gives an empty list, not the default entry; the default is added
            // only when the file does not exist.
            RandomizedDoorsInfo = JsonSerializer.Deserialize<List<RandomAlarmMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            RandomizedDoorsInfo = new List<RandomAlarmMainConfig>();
            RandomizedDoorsInfo.Add(new());
            var serialized = JsonSerializer.Serialize(RandomizedDoorsInfo, new JsonSerializerOptions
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
