/*
 * Loads TriggersTokensMain entries from ExtraSecurityScans.json in the ExtraSettings folder under
 * the custom data path into TokenInfos. When that file does not exist, it creates it from a
 * one-entry default list.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class TokenConfigSetup
{
    public static string name { get; } = "ExtraSecurityScans.json";

    public static List<TriggersTokensMain> TokenInfos;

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
            // A parse error throws out of Load before the debug message, and a file holding only
            // null leaves TokenInfos null.
            TokenInfos = JsonSerializer.Deserialize<List<TriggersTokensMain>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            TokenInfos = new List<TriggersTokensMain>();
            TokenInfos.Add(new());
            var serialized = JsonSerializer.Serialize(TokenInfos, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // Once this file is written, the next Load finds it and parses it back through the
            // branch above.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
