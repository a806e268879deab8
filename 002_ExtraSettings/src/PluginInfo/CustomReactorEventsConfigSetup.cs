/*
 * Reads a JSON array from the ExtraSettings folder under MTFO's custom path into a public static
 * list. Load is the only entry point and nothing is cached or merged. Each call replaces the list
 * with either the parsed file or the newly written default.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads custom reactor wave tasks; absent files get a one-entry default template written and
/// loaded.
/// </summary>
public static class CustomReactorEventsConfigSetup
{
    public static string name { get; } = "CustomReactorEvents.json";

    /// <summary>
    /// Null until Load is first called; if the file holds only the JSON literal null, Deserialize
    /// leaves it null as well.
    /// </summary>
    public static List<CustomReactorEventsConfig> ReactorEventsInfo;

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
            // Comments are skipped and names match regardless of case, but a trailing comma or
            // malformed JSON throws JsonException out of Load.
            ReactorEventsInfo = JsonSerializer.Deserialize<List<CustomReactorEventsConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            ReactorEventsInfo = new List<CustomReactorEventsConfig>();
            ReactorEventsInfo.Add(new());
            var serialized = JsonSerializer.Serialize(ReactorEventsInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // File.WriteAllText does not create folders, so the ExtraSettings folder must already
            // exist under the custom path.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
