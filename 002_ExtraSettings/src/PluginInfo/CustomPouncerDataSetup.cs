/*
 * Reads PouncerCustom.json from the ExtraSettings folder under the custom data path into the
 * shared PouncerInfos list. With no file present nothing is written, and the field keeps its prior
 * value, which is null if it was never set.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class CustomPouncerDataSetup
{
    public static string name { get; } = "PouncerCustom.json";

    public static List<PouncerConfigData> PouncerInfos;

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
            // Malformed JSON makes Deserialize throw before the log line, and a file holding the
            // JSON literal null yields a null list.
            PouncerInfos = JsonSerializer.Deserialize<List<PouncerConfigData>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
    }
}
