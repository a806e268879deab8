/*
 * One enemy group placement: the zone, layer, dimension and area to spawn in, the group type,
 * spawn type and group datablock ID, a position, a population score and a line vector, plus
 * whether to respawn on checkpoint.
 */
using Enemies;
using GameData;
using LevelGeneration;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CustomEnemySpawnPositionSecondary
    {
        public CustomEnemySpawnPositionSecondary()
        {
            RespawnOnCheckpoint = false;
            EnemySpawnZoneIndex = 0;
            EnemySpawnLayer = 0;
            EnemySpawnDimension = 0;
            EnemySpawnArea = 0;
            EnemyGroupType = 0;
            EnemyGroupSpawnType = 0;
            EnemyGroupDataBlockID = 0;
            EnemyPosition = new Vector3(0, 0, 0);
            // PopulationScore starts at -1; every other default in this class is zero, false or a
            // zero vector.
            PopulationScore = -1;
            SpawnOnLineVec = new Vector3(0, 0, 0);
        }
        public bool RespawnOnCheckpoint { get; set; }
        public eLocalZoneIndex EnemySpawnZoneIndex { get; set; }
        public LG_LayerType EnemySpawnLayer { get; set; }
        public eDimensionIndex EnemySpawnDimension { get; set; }
        public int EnemySpawnArea { get; set; }
        public EnemyGroupType EnemyGroupType { get; set; }
        public eEnemyGroupSpawnType EnemyGroupSpawnType { get; set; }
        public uint EnemyGroupDataBlockID { get; set; }
        public Vector3 EnemyPosition { get; set; }
        public float PopulationScore { get; set; }
        public Vector3 SpawnOnLineVec { get; set; }
    }
}
