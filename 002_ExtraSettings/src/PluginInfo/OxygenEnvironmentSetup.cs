/*
 * Reads OxygenConfigMain entries from Oxygen.json in the ExtraSettings folder under the custom
 * data path into OxygenSettings. Property names match without regard to case and JSON comments are
 * skipped. When the file is missing, nothing is written and the list keeps its earlier value.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class OxygenEnvironmentSetup
{
    public static string name { get; } = "Oxygen.json";

    public static List<OxygenConfigMain> OxygenSettings;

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
            OxygenSettings = JsonSerializer.Deserialize<List<OxygenConfigMain>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
    }
}
