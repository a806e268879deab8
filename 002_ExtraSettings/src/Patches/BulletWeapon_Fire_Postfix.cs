using UnityEngine;
using HarmonyLib;
using ExtraSettings.PluginInfo;
using Gear;
using GameData;
using GTFO.API.JSON;

namespace ExtraSettings.Patches;

    /// <summary>
    /// Postfixes on sentry, shotgun and bullet weapon fire. Each shot can throw a configured item
    /// and can spray foam globs, with settings taken from the gear entries that match the weapon
    /// archetype.
    /// </summary>
    public static class BulletWeapon_Fire_Postfix
    {
        [HarmonyPatch(typeof(SentryGunInstance_Firing_Bullets), (nameof(SentryGunInstance_Firing_Bullets.FireBullet)))]
        public static void Postfix(SentryGunInstance_Firing_Bullets __instance) // Probably can work for player equiped bullet weapons for player Creativity
        {
            if(__instance.m_core.Owner.IsLocallyOwned) // So you don't force it for online players
            {
                for (int i = 0; i < CustomGearConfigSetup.GearInfos.Count; i++)
                {
                    // For sentries both item firing and foam need FoamBullets; with it off,
                    // FiresItem alone does nothing on a sentry.
                    if (CustomGearConfigSetup.GearInfos[i].ArchetypeID == __instance.ArchetypeData.persistentID && CustomGearConfigSetup.GearInfos[i].FoamBullets)
                    {
                        if(CustomGearConfigSetup.GearInfos[i].FiresItem) // Checks if it has an item to be fired inside it
                        {
                            Player.pItemData pItemData = new()
                            {
                                itemID_gearCRC = CustomGearConfigSetup.GearInfos[i].ItemIdToFire
                            };

                            // The throw velocity is the normalized muzzle direction times
                            // ForceApplied, so a ForceApplied of 20 gives a speed of 20 whatever
                            // the muzzle scale.
                            ItemReplicationManager.ThrowItem(pItemData, null, ItemMode.Dropped, __instance.MuzzleAlign.position, Quaternion.LookRotation(__instance.MuzzleAlign.forward), __instance.MuzzleAlign.forward.normalized * CustomGearConfigSetup.GearInfos[i].ForceApplied, __instance.MuzzleAlign.position, __instance.m_core.Owner.CourseNode, __instance.m_core.Owner);
                           
                        }
                        // With AmountOfPellets at 0, 1 or below, the else branch still fires
                        // exactly one glob per shot.
                        if(CustomGearConfigSetup.GearInfos[i].AmountOfPellets > 1) // just easier on the engine if it checks this, it's not that important haha
                        {
                            for (int j = 0; j < CustomGearConfigSetup.GearInfos[i].AmountOfPellets; j++) // Fires extra Bullets (I know this is especially for shotguns but the Player configs are so messy
                            {
                                // The sentry spawns glue at its own transform position, aimed
                                // along MuzzleAlign.forward; that direction is not normalized.
                                ProjectileManager.WantToFireGlue(__instance.m_core.Owner, __instance.transform.position, __instance.MuzzleAlign.forward * CustomGearConfigSetup.GearInfos[i].ForceApplied, -1f, true);
                            }
                        }
                        else
                        {
                            ProjectileManager.WantToFireGlue(__instance.m_core.Owner, __instance.transform.position, __instance.MuzzleAlign.forward * CustomGearConfigSetup.GearInfos[i].ForceApplied, -1f, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as the sentry patch: FiresItem is only checked when FoamBullets is set.
        /// </summary>
        [HarmonyPatch(typeof(Shotgun), (nameof(Shotgun.Fire)))]
        public static void Postfix(Shotgun __instance) // Probably can work for player equiped bullet weapons for player Creativity
        {
            if (__instance.Owner.IsLocallyOwned) // So you don't force it for online players
            {
                for (int i = 0; i < CustomGearConfigSetup.GearInfos.Count; i++)
                {
                    if (CustomGearConfigSetup.GearInfos[i].ArchetypeID == __instance.ArchetypeData.persistentID && CustomGearConfigSetup.GearInfos[i].FoamBullets)
                    {
                        if(CustomGearConfigSetup.GearInfos[i].FiresItem) // Checks if it has an item to be fired inside it
                        {
                            Player.pItemData pItemData = new()
                            {
                                itemID_gearCRC = CustomGearConfigSetup.GearInfos[i].ItemIdToFire
                            };

                            ItemReplicationManager.ThrowItem(pItemData, null, ItemMode.Dropped, __instance.MuzzleAlign.position, Quaternion.LookRotation(__instance.MuzzleAlign.forward), __instance.MuzzleAlign.forward.normalized * CustomGearConfigSetup.GearInfos[i].ForceApplied, __instance.MuzzleAlign.position, __instance.Owner.CourseNode, __instance.Owner);
                           
                        }
                        if(CustomGearConfigSetup.GearInfos[i].AmountOfPellets > 1) // just easier on the engine if it checks this, it's not that important haha
                        {
                            for (int j = 0; j < CustomGearConfigSetup.GearInfos[i].AmountOfPellets; j++) // Fires extra Bullets (I know this is especially for shotguns but the Player configs are so messy
                            {
                                // Unlike the item throw above, the glue direction here uses
                                // transform.forward and not MuzzleAlign, so the foam can leave at
                                // a different angle from the thrown item.
                                ProjectileManager.WantToFireGlue(__instance.Owner, __instance.transform.position, __instance.transform.forward * CustomGearConfigSetup.GearInfos[i].ForceApplied, -1f, true);
                            }
                        }
                        else
                        {
                            ProjectileManager.WantToFireGlue(__instance.Owner, __instance.transform.position, __instance.transform.forward * CustomGearConfigSetup.GearInfos[i].ForceApplied, -1f, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In this generic patch FiresItem works without FoamBullets, unlike the sentry and shotgun
        /// patches.
        /// </summary>
        [HarmonyPatch(typeof(BulletWeapon), (nameof(BulletWeapon.Fire)))]
        public static void Postfix(BulletWeapon __instance) // Probably can work for player equiped bullet weapons for player Creativity
        {
            if (__instance.Owner.IsLocallyOwned) // So you don't force it for online players
            {
                for (int i = 0; i < CustomGearConfigSetup.GearInfos.Count; i++)
                {
                    if (CustomGearConfigSetup.GearInfos[i].ArchetypeID == __instance.ArchetypeData.persistentID)
                    {
                        if(CustomGearConfigSetup.GearInfos[i].FiresItem) // Checks if it has an item to be fired inside it
                        {
                            Player.pItemData pItemData = new()
                            {
                                itemID_gearCRC = CustomGearConfigSetup.GearInfos[i].ItemIdToFire
                            };

                            ItemReplicationManager.ThrowItem(pItemData, null, ItemMode.Dropped, __instance.MuzzleAlign.position, Quaternion.LookRotation(__instance.MuzzleAlign.forward), __instance.MuzzleAlign.forward.normalized * CustomGearConfigSetup.GearInfos[i].ForceApplied, __instance.MuzzleAlign.position, __instance.Owner.CourseNode, __instance.Owner);
                           
                        }
                        // Only foam depends on FoamBullets here. A gear entry can throw items,
                        // spray foam, or do both.
                        if(CustomGearConfigSetup.GearInfos[i].FoamBullets)
                        {
                            if(CustomGearConfigSetup.GearInfos[i].AmountOfPellets > 1) // just easier on the engine if it checks this, it's not that important haha
                            {
                                for (int j = 0; j < CustomGearConfigSetup.GearInfos[i].AmountOfPellets; j++) // Fires extra Bullets (I know this is especially for shotguns but the Player configs are so messy
                                {
                                    // Three pellets give three glue requests per shot, each with
                                    // the same start point and velocity.
                                    ProjectileManager.WantToFireGlue(__instance.Owner, __instance.transform.position, __instance.transform.forward * CustomGearConfigSetup.GearInfos[i].ForceApplied, -1f, true);
                                }
                            }
                            else
                            {
                                ProjectileManager.WantToFireGlue(__instance.Owner, __instance.transform.position, __instance.transform.forward * CustomGearConfigSetup.GearInfos[i].ForceApplied, -1f, true);
                            }
                        }
                    }
                }
            }
        }
    }
