/*
 * Settings for a generator cluster prefab: how many generators to spawn, the cluster name, a child
 * path for bio-scan alignment and the generator paths.
 */
using LevelGeneration;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CustomGenClusterPrefab
    {
        public CustomGenClusterPrefab()
        {
            AmountOfGeneratorsToSpawn = 0;
            GenClusterName = "";
            BioScanAlignChild = "";
            // GeneratorPaths starts as an empty array, not null.
            GeneratorPaths = new string[0];
        }
        public int AmountOfGeneratorsToSpawn { get; set; }
        public string GenClusterName { get; set; }
        public string BioScanAlignChild { get; set; }
        public string[] GeneratorPaths = new string[0];
    }
}
