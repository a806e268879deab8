/*
 * Keeps weapons whose gear config sets NoReloadRequired topped up: each time the game updates a
 * locally owned BulletWeapon's ammo status, this postfix looks for a GearInfos entry matching the
 * weapon archetype's persistentID and calls DoReload on the owner's inventory.
 */
using ExtraSettings.PluginInfo;
using GameData;
using Gear;
using HarmonyLib;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Il2CppInterop.Runtime.Runtime;
using Player;
using UnityEngine;
using static InteractionSetting;
using static Messages_ENUM;


namespace ExtraSettings.Patches;

public static class BulletWeapon_UpdateAmmoStatus_Postfix
{
    [HarmonyPatch(typeof(BulletWeapon), nameof(BulletWeapon.UpdateAmmoStatus))]
    public static void Postfix(BulletWeapon __instance)
    {
        if (__instance.Owner.IsLocallyOwned) // So you don't force it for online players
        {
            for (int i = 0; i < CustomGearConfigSetup.GearInfos.Count; i++)
            {
                if (CustomGearConfigSetup.GearInfos[i].ArchetypeID == __instance.ArchetypeData.persistentID && CustomGearConfigSetup.GearInfos[i].NoReloadRequired)
                {
                    __instance.Owner.Inventory.DoReload();
                }
            }
        }
    }
}
