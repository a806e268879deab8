/*
 * Harmony patches that apply per-archetype gear options from CustomGearConfigSetup.GearInfos to
 * the local player's weapons, locally placed sentries and bullet damage dealt to enemies. Each
 * patch scans the whole GearInfos list and compares each entry's ArchetypeID with the archetype
 * persistentID of the weapon or sentry, so every matching entry applies, and duplicate entries act
 * more than once. Wielding a matched weapon can reload it and set its pack ammo to infinity. A
 * matched sentry gets a BioSentryScript once. The damage prefix can scale the damage and tag the
 * enemy before the game applies the hit.
 */
using UnityEngine;
using GameData;
using HarmonyLib;
using Player;
using Gear;
using GTFO.API;
using ExtraSettings.PluginInfo;
using static InteractionSetting;
using Agents;
using ExtraSettings.GameScripts;

namespace ExtraSettings.Patches;

    public static class BioGearSetup
    {
        [HarmonyPatch(typeof(BulletWeapon), nameof(BulletWeapon.OnWield))]
        public static void Postfix(BulletWeapon __instance) // Probably can work for player equiped bullet weapons for player Creativity
        {
            if (__instance.Owner.IsLocallyOwned) // So you don't force it for online players
            {
                for (int i = 0; i < CustomGearConfigSetup.GearInfos.Count; i++)
                {
                    // A match compares the config's ArchetypeID with the persistentID of the
                    // weapon's archetype.
                    if (CustomGearConfigSetup.GearInfos[i].ArchetypeID == __instance.ArchetypeData.persistentID)
                    {
                        if (CustomGearConfigSetup.GearInfos[i].NoReloadRequired)
                        {
                            // Reloading on wield means the weapon starts with a full magazine as
                            // soon as it is drawn.
                            __instance.Owner.Inventory.DoReload();
                        }
                        if (CustomGearConfigSetup.GearInfos[i].InfiniteAmmo)
                        {
                            // The reserve slot is picked by indexing the local backpack's ammo
                            // storage with the weapon's AmmoType cast to int.
                            var _ammo = PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage[(int)__instance.AmmoType];
                            _ammo.AmmoInPack = float.PositiveInfinity;
                        }
                    }
                }
            }
        }

        [HarmonyPatch(typeof(SentryGunInstance), nameof(SentryGunInstance.Update))]
        public static void Postfix(SentryGunInstance __instance)
        {
            // Once BioSentryScript is added, later Update calls skip this block, so each sentry is
            // set up once, and only when the local player placed it during a level.
            if (!__instance.gameObject.GetComponent<BioSentryScript>() && __instance.LocallyPlaced && GameStateManager.CurrentStateName == eGameStateName.InLevel)
            {
                for (int i = 0; i < CustomGearConfigSetup.GearInfos.Count; i++)
                {
                    if (CustomGearConfigSetup.GearInfos[i].ArchetypeID == __instance.ArchetypeData.persistentID && CustomGearConfigSetup.GearInfos[i].isSentry)
                    {
                        // The new component receives both the sentry and the config entry that
                        // matched it.
                        __instance.gameObject.AddComponent<BioSentryScript>().Setup(__instance, CustomGearConfigSetup.GearInfos[i]);
                    }
                }
            }
        }

        [HarmonyPatch(typeof(Dam_EnemyDamageBase), nameof(Dam_EnemyDamageBase.BulletDamage))]
        public static void Prefix(ref float dam, ref Agent sourceAgent, Dam_EnemyDamageBase __instance)
        {
            for (int i = 0; i < CustomGearConfigSetup.GearInfos.Count; i++)
            {
                if (sourceAgent.Type == AgentType.Normal)
                {
                    // The source agent is cast to PlayerAgent only after its type is checked as
                    // AgentType.Normal.
                    PlayerAgent player = sourceAgent.TryCast<PlayerAgent>();
                    // The gear is matched by the player's currently wielded item, not by any data
                    // carried with the bullet.
                    if (player.Inventory.WieldedItem.ArchetypeData != null && player.Inventory.WieldedItem.ArchetypeData.persistentID == CustomGearConfigSetup.GearInfos[i].ArchetypeID) // Checks to make sure the gun exists
                    {
                        if (CustomGearConfigSetup.GearInfos[i].DealMoreDamageIfEnemyTagged && __instance.Owner.IsTagged) // Make the bullet do more damage on a tagged enemy if option is enabled on it's gear slots
                            dam = dam * CustomGearConfigSetup.GearInfos[i].DamageMultiplier;
                        if(CustomGearConfigSetup.GearInfos[i].TagEnemiesOnHit)
                        {
                            // With RetagEnemies set, a tag request goes out on every hit, which
                            // refreshes the tag; otherwise only an untagged enemy is tagged.
                            if(CustomGearConfigSetup.GearInfos[i].RetagEnemies) // Retags an enemy, because it's taken away after like 10-15 seconds, but theirs a checkbox just in-case
                            {
                                ToolSyncManager.WantToTagEnemy(__instance.Owner);
                            }
                            else if (!__instance.Owner.IsTagged && !CustomGearConfigSetup.GearInfos[i].RetagEnemies)
                            {
                                ToolSyncManager.WantToTagEnemy(__instance.Owner);
                            }
                        }
                    }
                }
            }
        }

    }
