/*
 * Reads a JSON array of lights-on objective entries from the ExtraSettings folder under MTFO's
 * custom path into LightsOnInfo. The list stays null until Load has run once.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads zone repair (lights on) objectives; absent files get a one-entry default template written
/// and loaded.
/// </summary>
public static class CustomLightsOnObjectiveConfigSetup
{
    public static string name { get; } = "LightsOnObjective.json";

    public static List<LightsOnObjectiveMainConfig> LightsOnInfo;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // These reader options skip comments, match keys case-insensitively and fill public
        // fields, so the hand-written file need not match C# casing.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            LightsOnInfo = JsonSerializer.Deserialize<List<LightsOnObjectiveMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            // When no file exists, the default entry is both what gets saved and what this run
            // uses. The new file is not read back.
            LightsOnInfo = new List<LightsOnObjectiveMainConfig>();
            LightsOnInfo.Add(new());
            var serialized = JsonSerializer.Serialize(LightsOnInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // Written indented with fields included, so the template shows every field for
            // editing.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
