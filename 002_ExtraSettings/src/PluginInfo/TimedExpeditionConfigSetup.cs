/*
 * Parses TimedExpedition.json under MTFO's custom path into TimerSettingsMain, or creates that
 * file from a single default entry when it is missing. Load is the only method, and
 * TimerSettingsMain is the only thing it sets.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads expedition fail timers; absent files get a one-entry default template written and loaded.
/// </summary>
public static class TimedExpeditionConfigSetup
{
    public static string name { get; } = "TimedExpedition.json";

    public static List<TimedExpeditionMainConfig> TimerSettingsMain;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // Case-insensitive matching lets keys that differ from member names only in letter case
        // still bind, and comments are skipped.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            TimerSettingsMain = JsonSerializer.Deserialize<List<TimedExpeditionMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            TimerSettingsMain = new List<TimedExpeditionMainConfig>();
            // A single entry makes a minimal template that shows each public field with its
            // initial value.
            TimerSettingsMain.Add(new());
            var serialized = JsonSerializer.Serialize(TimerSettingsMain, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            File.WriteAllText(path, serialized);
            // Warning level marks that a file was generated rather than read; a successful read
            // logs at Debug.
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
