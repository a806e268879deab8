/*
 * Holds the settings for one area: whether to add an area component, the sub-complex type for its
 * gates, two path strings, the gate paths, and lists of markers and prefab spawners.
 */
using LevelGeneration;
using Expedition;
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class AreaInfo
    {
        public bool AddAreaComponent { get; set; }
        public SubComplex SubComplexTypeForGates { get; set; }
        public string ChildPathForArea { get; set; }
        public string AIGraphSourcePath { get; set; }
        public string[] GatePaths = new string[0];
        public List<MarkerInfo> Markers = new List<MarkerInfo>();
        public List<PrefabSpawnerConfig> PrefabSpawners = new List<PrefabSpawnerConfig>();


        public AreaInfo()
        {
            AddAreaComponent = false;
            SubComplexTypeForGates = SubComplex.None;
            ChildPathForArea = "";
            AIGraphSourcePath = "";
            GatePaths = new string[0];

            // Both lists start with one default entry each rather than empty, so a new instance
            // already carries one marker and one spawner.
            Markers = new List<MarkerInfo>();
            Markers.Add(new MarkerInfo());
            PrefabSpawners = new List<PrefabSpawnerConfig>();
            PrefabSpawners.Add(new PrefabSpawnerConfig());


        }
    }
}
