/*
 * Provides the ReactorInAnyZone settings as a List<ReactorCustomZone> built from JSON under MTFO's
 * custom path. If the file exists, it is parsed. If not, a single default ReactorCustomZone is
 * created, serialized with indentation and saved so it can be edited.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads reactors placed in any zone; absent files get a one-entry default template written and
/// loaded.
/// </summary>
public static class ReactorInAnyZoneConfigSetup
{
    public static string name { get; } = "ReactorInAnyZone.json";

    public static List<ReactorCustomZone> CustomReactors;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // Both option sets set IncludeFields; without it, public fields would be ignored on read
        // and left out on write.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            CustomReactors = JsonSerializer.Deserialize<List<ReactorCustomZone>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            CustomReactors = new List<ReactorCustomZone>();
            // Adding the entry before serializing makes the written template an array with exactly
            // one object rather than an empty array.
            CustomReactors.Add(new());
            var serialized = JsonSerializer.Serialize(CustomReactors, new JsonSerializerOptions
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
