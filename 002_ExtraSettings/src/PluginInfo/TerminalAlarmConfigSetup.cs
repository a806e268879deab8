/*
 * Reads TerminalAlarms.json from MTFO's custom path into TerminalAlarmsInfo, falling back to a
 * generated one-entry file when none exists. The path and both option sets are rebuilt on every
 * call, and nothing is cached between calls.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads terminal door alarms; absent files get a one-entry default template written and loaded.
/// </summary>
public static class TerminalAlarmConfigSetup
{
    public static string name { get; } = "TerminalAlarms.json";

    /// <summary>
    /// Assigned only by Load, so it is null until then, and it stays null after Load if the file's
    /// content is the literal null.
    /// </summary>
    public static List<TerminalAlarmMainConfig> TerminalAlarmsInfo;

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
            TerminalAlarmsInfo = JsonSerializer.Deserialize<List<TerminalAlarmMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            // The default list is assigned before it is serialized and saved, so even if writing
            // the file fails, the field already holds one default entry.
            TerminalAlarmsInfo = new List<TerminalAlarmMainConfig>();
            TerminalAlarmsInfo.Add(new());
            var serialized = JsonSerializer.Serialize(TerminalAlarmsInfo, new JsonSerializerOptions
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
