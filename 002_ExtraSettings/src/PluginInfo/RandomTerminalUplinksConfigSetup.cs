/*
 * Loads RandomTerminalUplinks.json from MTFO's custom path into TerminalUplinksInfo, and on first
 * run writes a one-entry template there. Load runs synchronously and does all its file IO on the
 * calling thread.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads random terminal uplinks; absent files get a one-entry default template written and loaded.
/// </summary>
public static class RandomTerminalUplinksConfigSetup
{
    public static string name { get; } = "RandomTerminalUplinks.json";

    /// <summary>
    /// Null before Load; afterwards it holds the parsed list, the one-entry default, or null if the
    /// file contains only the JSON literal null.
    /// </summary>
    public static List<RandomTerminalUplinksMainConfig> TerminalUplinksInfo;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        // Only existence is tested, so a present but empty file is passed to Deserialize and
        // throws rather than being regenerated.
        if (File.Exists(path))
        {
            TerminalUplinksInfo = JsonSerializer.Deserialize<List<RandomTerminalUplinksMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            TerminalUplinksInfo = new List<RandomTerminalUplinksMainConfig>();
            TerminalUplinksInfo.Add(new());
            var serialized = JsonSerializer.Serialize(TerminalUplinksInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // File.WriteAllText does not create directories and throws DirectoryNotFoundException
            // if the ExtraSettings folder is missing.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
