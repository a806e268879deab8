/*
 * Reads CustomGear.json from the ExtraSettings folder under the custom data path into the shared
 * GearInfos list. If the file is absent, it builds a list holding one default PublicGearModifier,
 * writes it as indented JSON to that path and logs a warning.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

public static class CustomGearConfigSetup
{
    public static string name { get; } = "CustomGear.json";

    public static List<PublicGearModifier> GearInfos;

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
            GearInfos = JsonSerializer.Deserialize<List<PublicGearModifier>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            GearInfos = new List<PublicGearModifier>();
            // The single default entry gives the created file one object with each public field
            // and property at its default value.
            GearInfos.Add(new PublicGearModifier());
            var serialized = JsonSerializer.Serialize(GearInfos, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // File.WriteAllText does not create folders, so the ExtraSettings folder must already
            // exist or this call throws.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
