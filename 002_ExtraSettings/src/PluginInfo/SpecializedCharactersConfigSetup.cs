/*
 * Reads SpecializedCharacters.json into CharacterInfos, or writes and keeps a generated template
 * when the file is absent. Rather than one blank entry, the template holds entries tagged with
 * CharacterIndex 0 to 3, so a generated file already pairs every entry with a slot.
 */
using ExtraSettings.ConfigFiles;
using MTFO.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ExtraSettings.PluginInfo;

/// <summary>
/// Loads per-slot character settings; absent files get a template with one entry per player slot
/// (0..3) written and loaded, since callers index the list by the local player's slot.
/// </summary>
public static class SpecializedCharactersConfigSetup
{
    public static string name { get; } = "SpecializedCharacters.json";

    public static List<SpecializedCharacters> CharacterInfos;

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
            // A loaded file is used as is: nothing checks that it has four entries or that they
            // appear in slot order. Indexing by slot therefore depends on the file keeping entry N
            // at position N.
            CharacterInfos = JsonSerializer.Deserialize<List<SpecializedCharacters>>(File.ReadAllText(path), serializeName);
            PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
        }
        else
        {
            CharacterInfos = new List<SpecializedCharacters>();
            // slot runs 0, 1, 2, 3, giving four entries whose CharacterIndex equals their position
            // in the list.
            for (int slot = 0; slot < 4; slot++)
                CharacterInfos.Add(new SpecializedCharacters { CharacterIndex = slot });
            var serialized = JsonSerializer.Serialize(CharacterInfos, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip
            });

            // The ExtraSettings folder must already exist, because File.WriteAllText creates the
            // file but not a missing directory.
            File.WriteAllText(path, serialized);
            PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
        }
    }
}
