/*
 * Loads a list of ExitSpawnPointOverride entries from ExtractionPoint.json in the ExtraSettings
 * folder under the custom data path. When that file is missing, it instead seeds the list with one
 * default entry and writes that list out as a new file. ExtractionPoints is assigned only here, so
 * Load must run before anything reads it.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class CustomExtractionSetup
{
    public static string name { get; } = "ExtractionPoint.json";

    public static List<ExitSpawnPointOverride> ExtractionPoints;

    public static void Load()
    {
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        // Reading matches property names regardless of case, skips JSON comments, and fills public
        // fields as well as properties; trailing commas are not allowed and make the read throw.
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            ExtractionPoints = JsonSerializer.Deserialize<List<ExitSpawnPointOverride>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            ExtractionPoints = new List<ExitSpawnPointOverride>();
            ExtractionPoints.Add(new());
            var serialized = JsonSerializer.Serialize(ExtractionPoints, new JsonSerializerOptions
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
