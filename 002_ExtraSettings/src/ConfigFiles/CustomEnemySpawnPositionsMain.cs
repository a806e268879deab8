/*
 * Per-level list of custom enemy spawn entries, with a level ID, a name and an enable flag.
 */
using Enemies;
using GameData;
using LevelGeneration;
using System.Collections.Generic;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CustomEnemySpawnPositionsMain
    {
        public CustomEnemySpawnPositionsMain()
        {
            LevelID = 0; 
            internalName = "Test";
            internalEnabled = false;
            // Replaces the initializer's empty list with one holding a single default entry, so
            // EnemyList starts with one element.
            EnemyList = new List<CustomEnemySpawnPositionSecondary>();
            EnemyList.Add(new CustomEnemySpawnPositionSecondary());
        }

        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<CustomEnemySpawnPositionSecondary> EnemyList = new List<CustomEnemySpawnPositionSecondary>();
    }
}
