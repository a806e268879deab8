/*
 * Makes a timed interaction into a one-use box that gives the local player back stored weapons.
 * Setup labels the prompt with the weapon count, hooks the trigger and registers the box in
 * GS_InLevel_Enter_Postfix.m_WeaponContainers. On the first trigger the box respawns each
 * configured weapon from the inventory snapshot in GS_InLevel_Enter_Postfix.m_PlayerInventory. It
 * then equips the configured slot, fires the configured warden events and gives ammo. After that
 * the interaction is disabled.
 */
using System;
using ExtraSetting.Managers;
using ExtraSettings.ConfigFiles;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using Gear;
using LevelGeneration;
using Player;
using SNetwork;
using UnityEngine;

namespace ExtraSettings.GameScripts;

public class GunRetrievalInteract : MonoBehaviour
{
    public Interact_Timed? m_interact;
    public WeaponLocationInfo? m_connectedData;

    public bool m_HasWeapons;

    public void Setup(WeaponLocationInfo Data)
    {
        m_HasWeapons = true;
        m_interact = gameObject.GetComponent<Interact_Timed>();
        m_connectedData = Data;
        // The count is the array length, so duplicate entries are counted too. Three entries give
        // "RETRIEVE 3 WEAPONS FROM BOX".
        m_interact.InteractionMessage = $"RETRIEVE {Data.WeaponsToGive.Length} WEAPONS FROM BOX";
        // The triggering agent is discarded; the handler always acts on the local player's
        // backpack.
        m_interact.OnInteractionTriggered += (Action<PlayerAgent>)((PlayerAgent PlayerAgent) =>
        {
            OnInteractionTriggered();
        });
        GS_InLevel_Enter_Postfix.m_WeaponContainers.Add(this);
        PluginSetup.logSource.LogDebug("Setting up weapon container");
    }

    public void OnInteractionTriggered()
    {
        if (m_HasWeapons)
        {
            // Each entry is used as a key into the stored inventory, so every configured key must
            // be present there.
            foreach (var weaponConnected in m_connectedData.WeaponsToGive)
            {
                PlayerBackpackManager.LocalBackpack.SpawnAndEquipGearAsync(
                    GS_InLevel_Enter_Postfix.m_PlayerInventory[weaponConnected].m_inventorySlot,
                    GS_InLevel_Enter_Postfix.m_PlayerInventory[weaponConnected].m_backPackItem.GearIDRange);
                PluginSetup.logSource.LogDebug("Giving the player back their weapons");
            }

            // Standard maps to stored entry 1, special to 2 and class to 3. Slot 10 and any
            // unlisted slot fall back to entry 0. Slot 11 instead equips the first gear
            // GearManager lists for that slot.
            switch (m_connectedData.SlotToEquipAfter)
            {
                case InventorySlot.GearStandard:
                    PlayerBackpackManager.EquipLocalGearAsync(
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[1].m_inventorySlot,
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[1].m_backPackItem.GearIDRange);
                    break;
                case InventorySlot.GearSpecial:
                    PlayerBackpackManager.EquipLocalGearAsync(
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[2].m_inventorySlot,
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[2].m_backPackItem.GearIDRange);
                    break;
                case InventorySlot.GearClass:
                    PlayerBackpackManager.EquipLocalGearAsync(
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[3].m_inventorySlot,
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[3].m_backPackItem.GearIDRange);
                    break;
                case (InventorySlot)10:
                    PlayerBackpackManager.EquipLocalGearAsync(
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[0].m_inventorySlot,
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[0].m_backPackItem.GearIDRange);
                    break;
                case (InventorySlot)11:
                    PlayerBackpackManager.EquipLocalGearAsync((InventorySlot)11,
                        GearManager.GetAllGearForSlot((InventorySlot)11)[0]);
                    break;
                default:
                    PlayerBackpackManager.EquipLocalGearAsync(
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[0].m_inventorySlot,
                        GS_InLevel_Enter_Postfix.m_PlayerInventory[0].m_backPackItem.GearIDRange);
                    break;
            }

            // Each configured event is converted and triggered together with its own enemy wave
            // data.
            foreach (var wardenEventDataConfig in m_connectedData.EventsOnRetrieveItem)
                SyncingManager.ConvertAndTriggerEvent(wardenEventDataConfig, wardenEventDataConfig.EnemyWaveData);

            m_interact.InteractionMessage = "";
            // Ammo amounts come from the box config's relative values for the standard, special
            // and class pools.
            PlayerBackpackManager.GiveAmmoToPlayer(SNet.LocalPlayer, m_connectedData.AmmoStorage.StandardAmmoRel,
                m_connectedData.AmmoStorage.SpecialAmmoRel, m_connectedData.AmmoStorage.ClassAmmoRel);
        }

        // These run even when the box is already empty, so any later trigger only disables the
        // interaction again.
        m_HasWeapons = false;
        m_interact.SetActive(false);
    }

    /// <summary>
    /// Does nothing, so an emptied box stays empty.
    /// </summary>
    public void OnCheckPointReload()
    {
    }
}
