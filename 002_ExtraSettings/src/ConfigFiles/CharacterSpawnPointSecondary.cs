/*
 * Nested entries used by player spawn settings and by prefab child edits. WeaponLocationInfo names
 * a zone, layer, dimension and area plus a child path to an interaction, and lists the weapons to
 * give, ammo values and events. CharacterSpawnPointSecondary holds a warp position and inventory
 * edits for a spawn. ChildComponentOverride holds hide, transform and clone settings for one child
 * path. Several booleans sit next to the value they enable, such as ChangeChildPosition with
 * NewChildPosition, and the constructors start all of these flags at false.
 */
using GameData;
using LevelGeneration;
using System.Collections.Generic;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class WeaponLocationInfo
    {
        public eLocalZoneIndex WeaponZone { get; set; }
        public LG_LayerType WeaponLayer { get; set; }
        public eDimensionIndex WeaponDimension { get; set; }
        public int AreaIndex { get; set; }
        public string ChildPathToInteraction { get; set; }
        /// <summary>
        /// Starts as an empty array, not null.
        /// </summary>
        public int[] WeaponsToGive = new int[0];
        public Player.InventorySlot SlotToEquipAfter { get; set; }
        /// <summary>
        /// Created inline, so AmmoStorage is not null on a new instance, and its three values start
        /// at 0.
        /// </summary>
        public AmmoInformation AmmoStorage = new AmmoInformation();
        public List<WardenEventDataConfig> EventsOnRetrieveItem = new List<WardenEventDataConfig>();
    }

    /// <summary>
    /// No constructor or initializers, so all three values start at 0.
    /// </summary>
    public class AmmoInformation
    {
        public float StandardAmmoRel { get; set; }
        public float SpecialAmmoRel { get; set; }
        public float ClassAmmoRel { get; set; }
    }

    public class CharacterSpawnPointSecondary
    {
        public CharacterSpawnPointSecondary()
        {
            WarpPlayer = false;
            BlindPlayerDuringDrop = false;
            PlayerPosition = new Vector3(0,0,0);
            EditInventory = false;
            InventoryEdits = new List<CharacterInventoryEdit>();
            // Replaces the empty list from the field initializer, which runs first, with one
            // holding a single default edit.
            InventoryEdits.Add(new CharacterInventoryEdit());
        }

        public bool WarpPlayer { get; set; }
        public bool BlindPlayerDuringDrop { get; set; }
        public Vector3 PlayerPosition { get; set; }
        public bool EditInventory { get; set; }
        /// <summary>
        /// The constructor does not set SlotToEquip, so it keeps the enum's zero value.
        /// </summary>
        public Player.InventorySlot SlotToEquip { get; set; }
        public List<CharacterInventoryEdit> InventoryEdits = new List<CharacterInventoryEdit>();
    }

    public class ChildComponentOverride
    {
        public ChildComponentOverride()
        {
            ChildPath = "";
            CreateEmptyGameObject = false;
            name = "";
            HideObject = false;
            ReplaceTexture = false;
            // TexturePath starts as a fixed text value, not empty like ChildPath and name.
            TexturePath = "DOES NOT WORK";
            ChangeChildPosition = false;
            NewChildPosition = new Vector3(0, 0, 0);
            ChangeChildRotation = false;
            NewChildRotation = new Vector3(0, 0, 0);
            ChangeChildScale = false;
            // The default scale is zero on every axis, not one; the ChangeChildScale flag beside
            // it starts false.
            NewChildScale = new Vector3(0, 0, 0);
            CloneChild = false;
            NewChildInformation = new List<DuplicatedChildObject>();
            // NewChildInformation starts with one default DuplicatedChildObject, whose fields are
            // all empty strings, false flags and zero vectors.
            NewChildInformation.Add(new DuplicatedChildObject());
        }

        public string ChildPath { get; set; }
        public bool CreateEmptyGameObject { get; set; }
        public string name { get; set; }
        public bool HideObject { get; set; }
        public bool ReplaceTexture { get; set; }
        public string TexturePath { get; set; }
        public bool ChangeChildPosition { get; set; }
        public Vector3 NewChildPosition { get; set; }
        public bool ChangeChildRotation { get; set; }
        public Vector3 NewChildRotation { get; set; }
        public bool ChangeChildScale { get; set; }
        public Vector3 NewChildScale { get; set; }
        public bool CloneChild { get; set; }
        public List<DuplicatedChildObject> NewChildInformation = new List<DuplicatedChildObject>();
    }
}
