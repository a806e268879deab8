/*
 * Reads Elevator.json from the ExtraSettings folder under the custom data path into the shared
 * ElevatorInfos list, logging at debug level on success. No default file is created, so when the
 * file is absent ElevatorInfos stays null unless an earlier call set it.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class GetBackToElevatorConfigSetup
{
    public static string name { get; } = "Elevator.json";

    public static List<BackToElevatorMainConfig> ElevatorInfos;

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
            ElevatorInfos = JsonSerializer.Deserialize<List<BackToElevatorMainConfig>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
    }
}
