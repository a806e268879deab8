/*
 * Per-level player spawn setup: a level ID, a name and enable flag, whether bots are included,
 * weapon pickup locations, and a list of spawn entries.
 */
using Player;
using System.Collections.Generic;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CharacterSpawnPointMain
    {
        public CharacterSpawnPointMain()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            IncludeBots = false;
            // Field initializers run before the constructor body, so this replaces the
            // initializer's empty list with one holding a single default entry; a new instance
            // never has an empty CharacterSpawns.
            CharacterSpawns = new List<CharacterSpawnPointSecondary>();
            CharacterSpawns.Add(new CharacterSpawnPointSecondary());
        }

        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public bool IncludeBots { get; set; }
        /// <summary>
        /// The constructor does not assign this, so it stays false, and WeaponLocations stays
        /// empty.
        /// </summary>
        public bool NeedToRetrieveWeapons { get; set; }
        public List<WeaponLocationInfo> WeaponLocations = new List<WeaponLocationInfo>();
        public List<CharacterSpawnPointSecondary> CharacterSpawns = new List<CharacterSpawnPointSecondary>();
    }
}
