/*
 * Top-level prefab configuration with three lists: shader path entries, prefabs handled on game
 * start, and per-level prefab placements.
 */
using GameData;
using LevelGeneration;
using System.Collections.Generic;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CustomPrefabConfigMain
    {
        public CustomPrefabConfigMain()
        {
            // The constructor rebuilds all three lists after the initializers have run;
            // ShaderPathsForDictionary stays empty, while the other two each get one default
            // entry.
            ShaderPathsForDictionary = new List<ShaderDictionaryFind>();
            OnGameStart = new List<CustomPrefabOnGameStartConfig>();
            OnGameStart.Add(new CustomPrefabOnGameStartConfig());
            InLevelGeneration = new List<CustomPrefabSubMainConfig>();
            InLevelGeneration.Add(new CustomPrefabSubMainConfig());
        }

        public List<ShaderDictionaryFind> ShaderPathsForDictionary = new List<ShaderDictionaryFind>();
        public List<CustomPrefabOnGameStartConfig> OnGameStart = new List<CustomPrefabOnGameStartConfig>();
        public List<CustomPrefabSubMainConfig> InLevelGeneration = new List<CustomPrefabSubMainConfig>();
    }
}
