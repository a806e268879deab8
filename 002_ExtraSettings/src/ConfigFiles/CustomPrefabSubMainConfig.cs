/*
 * One level's prefab placements, keyed by a level ID with a name and an enable flag.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class CustomPrefabSubMainConfig
    {
        public CustomPrefabSubMainConfig()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            // Replaces the initializer's empty list, so AllPrefabs starts with one default
            // placement.
            AllPrefabs = new List<CustomPrefabSecondaryConfig>();
            AllPrefabs.Add(new CustomPrefabSecondaryConfig());
        }
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<CustomPrefabSecondaryConfig> AllPrefabs = new List<CustomPrefabSecondaryConfig>();
    }
}
