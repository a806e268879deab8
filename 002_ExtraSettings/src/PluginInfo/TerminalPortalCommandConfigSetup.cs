/*
 * Builds PortalInfo, a list of TerminalPortalConfigMain, from TerminalPortalCommand.json in the
 * ExtraSettings folder. A present file is parsed with comments skipped and case-insensitive names.
 * A missing one is replaced by a single-entry template written in indented form.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads terminal commands that start dimension portals; absent files get a one-entry default
/// template written and loaded.
/// </summary>
public static class TerminalPortalCommandConfigSetup
{
    public static string name { get; } = "TerminalPortalCommand.json";

    public static List<TerminalPortalConfigMain> PortalInfo;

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
            // A syntax error, or a top-level object instead of an array, throws JsonException and
            // leaves Load before PortalInfo is assigned.
            PortalInfo = JsonSerializer.Deserialize<List<TerminalPortalConfigMain>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            PortalInfo = new List<TerminalPortalConfigMain>();
            // The entry comes from the parameterless constructor, so the template shows whatever
            // values the constructor and field initializers set.
            PortalInfo.Add(new());
            var serialized = JsonSerializer.Serialize(PortalInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // Requires the ExtraSettings folder to exist; File.WriteAllText creates the file but
            // not a missing directory.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
