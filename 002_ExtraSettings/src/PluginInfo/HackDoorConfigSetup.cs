/*
 * Loads the hack-door settings from HackSecurityDoor.json in the ExtraSettings folder into the
 * static SecurityInfo list. An existing file is parsed with comments skipped, property names
 * matched case-insensitively and public fields included. When the file is missing, a list holding
 * one default HackSecurityDoorConfig is written out as indented JSON to show the format and kept
 * as the loaded value.
 */
using ExtraSettings.ConfigFiles;
using GameData;
using MTFO.Managers;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.IO;
using UnityEngine;
using ExtraSettings.PluginInfo;
using UnityEngine.Video;
using CellMenu;

namespace ExtraSettings.PluginInfo
{
    public static class HackDoorConfigSetup
    {
        public static string name { get; } = "HackSecurityDoor.json";
        public static List<HackSecurityDoorConfig> SecurityInfo;
        public static void Load()
        {
            string filePath = Path.Combine(ConfigManager.CustomPath, "ExtraSettings", name);

            if (File.Exists(filePath))
            {
                // Malformed JSON makes the deserializer throw out of Load, and a file containing
                // only null leaves SecurityInfo null.
                SecurityInfo = JsonSerializer.Deserialize<List<HackSecurityDoorConfig>>(File.ReadAllText(filePath), new JsonSerializerOptions()
                {
                    ReadCommentHandling = JsonCommentHandling.Skip,
                    PropertyNameCaseInsensitive = true,
                    IncludeFields = true
                });
                PluginSetup.logSource.LogDebug($"{name} Has Loaded Successfully!");
            }
            else
            {
                SecurityInfo = new List<HackSecurityDoorConfig>();
                SecurityInfo.Add(new HackSecurityDoorConfig()); //One element to show the format
                string content = JsonSerializer.Serialize<List<HackSecurityDoorConfig>>(SecurityInfo, new JsonSerializerOptions()
                {
                    IncludeFields = true,
                    WriteIndented = true,
                    AllowTrailingCommas = true,
                    ReadCommentHandling = JsonCommentHandling.Skip,
                });
                // This branch runs only when the file is absent, so nothing is overwritten; the
                // folder must already exist, which PluginSetup.Load ensures.
                File.WriteAllText(filePath, content);
                PluginSetup.logSource.LogWarning($"{name} Has Been Created Successfully!");
            }
        }
    }
}
