/*
 * Loads TimedDoors.json from the ExtraSettings folder of MTFO's custom path into TimedDoorsInfo.
 * The name property is the only place that sets the file name, which is used both in the path and
 * in the two log lines.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads timed door unlocks; absent files get a one-entry default template written and loaded.
/// </summary>
public static class TimedUnlockDoorsConfigSetup
{
    public static string name { get; } = "TimedDoors.json";

    /// <summary>
    /// Null until Load runs; Load replaces the reference each time rather than adding to an
    /// existing list, so entries never build up across calls.
    /// </summary>
    public static List<TimedDoorUnlockConfig> TimedDoorsInfo;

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
            // An empty array yields an empty list with no default entry, because the default is
            // built only when the file is missing.
            TimedDoorsInfo = JsonSerializer.Deserialize<List<TimedDoorUnlockConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            TimedDoorsInfo = new List<TimedDoorUnlockConfig>();
            TimedDoorsInfo.Add(new());
            var serialized = JsonSerializer.Serialize(TimedDoorsInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // Indented output keeps the template readable for hand editing; the Warning log that
            // follows marks that the file was generated.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
