/*
 * Loads CharacterSpawnPointMain entries from CustomSpawnPoints.json in the ExtraSettings folder
 * under the custom data path into CharacterSpawnInfos. A missing file is replaced by a newly
 * written one holding a single default entry, and that same list becomes the in-memory value.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class CustomSpawnPointSetup
{
    public static string name { get; } = "CustomSpawnPoints.json";

    /// <summary>
    /// Null until Load assigns it.
    /// </summary>
    public static List<CharacterSpawnPointMain> CharacterSpawnInfos;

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
            CharacterSpawnInfos = JsonSerializer.Deserialize<List<CharacterSpawnPointMain>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            CharacterSpawnInfos = new List<CharacterSpawnPointMain>();
            CharacterSpawnInfos.Add(new());
            // IncludeFields puts public fields in the written JSON alongside properties, and
            // WriteIndented spreads each member onto its own line.
            var serialized = JsonSerializer.Serialize(CharacterSpawnInfos, new JsonSerializerOptions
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
