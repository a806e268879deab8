/*
 * Fills OpenDoorInfo from OpenDoorOnScanComplete.json in the ExtraSettings folder of MTFO's custom
 * path. An existing file is parsed with case-insensitive names, and comments are skipped. A
 * missing file is replaced by a single default entry that is both saved and kept in memory.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads doors that open when their scan completes; absent files get a one-entry default template
/// written and loaded.
/// </summary>
public static class OpenDoorOnScanCompleteConfigSetup
{
    public static string name { get; } = "OpenDoorOnScanComplete.json";

    /// <summary>
    /// Public and mutable: Load assigns a new list rather than clearing the old one, so a reference
    /// taken before a second Load keeps the old entries.
    /// </summary>
    public static List<OpenDoorOnScanCompleteConfig> OpenDoorInfo;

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
            OpenDoorInfo = JsonSerializer.Deserialize<List<OpenDoorOnScanCompleteConfig>>(File.ReadAllText(path), serializeName);
            // Logged at Debug level; the create branch logs at Warning instead, so a newly
            // generated file stands out.
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            OpenDoorInfo = new List<OpenDoorOnScanCompleteConfig>();
            OpenDoorInfo.Add(new());
            var serialized = JsonSerializer.Serialize(OpenDoorInfo, new JsonSerializerOptions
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
