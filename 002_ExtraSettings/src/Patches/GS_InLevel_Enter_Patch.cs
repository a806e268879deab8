/*
 * Holds static state for in-level weapon handling: an interval flag and two lists. One list holds
 * WeaponInfo entries, which pair an inventory slot with its backpack item; the other holds
 * GunRetrievalInteract objects.
 */
using GTFO.API;
using HarmonyLib;
using SNetwork;
using UnityEngine;
using LevelGeneration;
using ExtraSettings.PluginInfo;
using ExtraSettings.GameScripts;
using ExtraSetting.Managers;
using System.Collections.Generic;
using ExtraSettings.StructFiles;
using Agents;
using GameData;
using Player;

namespace ExtraSettings.Patches
{
    public class WeaponInfo
    {
        public InventorySlot m_inventorySlot { get; set; }
        public BackpackItem m_backPackItem { get; set; }
    }
    public static class GS_InLevel_Enter_Postfix
    {
        public static bool IntervalActive = false;
        /// <summary>
        /// These lists are static, so their contents outlast any single level until something
        /// clears them.
        /// </summary>
        public static List<WeaponInfo> m_PlayerInventory = new List<WeaponInfo>();
        public static List<GunRetrievalInteract> m_WeaponContainers = new List<GunRetrievalInteract>();
    }
}
