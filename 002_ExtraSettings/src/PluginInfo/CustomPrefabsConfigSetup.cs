/*
 * Reads a JSON array of custom prefab entries from the ExtraSettings folder under MTFO's custom
 * path into CustomPrefabInfo. The list is null until Load runs.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads custom prefabs; absent files get a one-entry default template written and loaded.
/// </summary>
public static class CustomPrefabsConfigSetup
{
    public static string name { get; } = "CustomPrefabs.json";

    public static List<CustomPrefabConfigMain> CustomPrefabInfo;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // The reader skips comments, ignores key casing and fills public fields as well as
        // properties.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            CustomPrefabInfo = JsonSerializer.Deserialize<List<CustomPrefabConfigMain>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            // With no file present, one default entry becomes both the saved template and the list
            // for this run. The new file is not read back.
            CustomPrefabInfo = new List<CustomPrefabConfigMain>();
            CustomPrefabInfo.Add(new());
            var serialized = JsonSerializer.Serialize(CustomPrefabInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // Written indented, with fields included, so every default field appears in the file
            // for editing.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
