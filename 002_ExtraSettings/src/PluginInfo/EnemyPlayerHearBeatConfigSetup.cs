/*
 * Reads EnemyHeartBeat.json from the ExtraSettings folder under MTFO's custom path into EnemyInfo,
 * or writes and uses a default when the file is missing. Only the file's existence is checked, so
 * an empty or broken file goes straight to Deserialize and throws there.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads the sleeping-enemy proximity (stamina and heartbeat) settings; absent files get a
/// one-entry default template written and loaded.
/// </summary>
public static class EnemyPlayerHearBeatConfigSetup
{
    public static string name { get; } = "EnemyHeartBeat.json";

    public static List<EnemyStaminaProximityConfig> EnemyInfo;

    public static void Load()
    {
        // The path is the custom path joined with ExtraSettings and the file name; Path.Combine
        // inserts separators where they are needed.
        var path = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);
        var serializeName = new JsonSerializerOptions()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        if (File.Exists(path))
        {
            EnemyInfo = JsonSerializer.Deserialize<List<EnemyStaminaProximityConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            EnemyInfo = new List<EnemyStaminaProximityConfig>();
            EnemyInfo.Add(new());
            var serialized = JsonSerializer.Serialize(EnemyInfo, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // The indented output is the file a mission author edits; the next Load finds it and
            // takes the File.Exists branch instead.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
