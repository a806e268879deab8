/*
 * Loads TemperatureZones.json, kept in the ExtraSettings folder of MTFO's custom path, into the
 * static TemperatureInfo list. Load must run before the list is read. Each call re-reads the file
 * and replaces the list.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads temperature zones; absent files get a one-entry default template written and loaded.
/// </summary>
public static class TemperatureZoneConfigSetup
{
    /// <summary>
    /// The file name, TemperatureZones.json, is combined into the path and used in both log lines.
    /// </summary>
    public static string name { get; } = "TemperatureZones.json";

    public static List<TemperatureZoneMainConfig> TemperatureInfo;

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
            // The read options skip comments and ignore letter case but do not enable trailing
            // commas, so a file that contains one throws JsonException.
            TemperatureInfo = JsonSerializer.Deserialize<List<TemperatureZoneMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            TemperatureInfo = new List<TemperatureZoneMainConfig>();
            TemperatureInfo.Add(new());
            var serialized = JsonSerializer.Serialize(TemperatureInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // After this write, the next Load finds the file and parses it, so edits made to the
            // template take effect from then on.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
