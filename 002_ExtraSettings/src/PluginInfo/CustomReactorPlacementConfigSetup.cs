/*
 * Loads ExtraSettings/CustomReactorPlacement.json under MTFO's custom path into the public static
 * CustomReactorInfo list. Load must run before the list is read. Each call replaces the list with
 * either the parsed file or the newly built default.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads custom reactor placements; absent files get a one-entry default template written and
/// loaded.
/// </summary>
public static class CustomReactorPlacementConfigSetup
{
    public static string name { get; } = "CustomReactorPlacement.json";

    public static List<CustomReactorsMainConfig> CustomReactorInfo;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // IncludeFields lets public fields bind, not only properties, and comments in the file are
        // skipped rather than rejected.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            CustomReactorInfo = JsonSerializer.Deserialize<List<CustomReactorsMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            CustomReactorInfo = new List<CustomReactorsMainConfig>();
            // new() calls the parameterless constructor, so the template shows the values its
            // initializers give, and that same object is what this run uses.
            CustomReactorInfo.Add(new());
            var serialized = JsonSerializer.Serialize(CustomReactorInfo, new JsonSerializerOptions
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
