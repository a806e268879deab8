/*
 * Applies gear config to a sentry gun. While HaveSound is false it recycles the sentry's sound
 * player, and for a locally placed sentry it asks ToolSyncManager to tag enemies within range.
 * Setup must run before Update. CanInvoke keeps at most one DetectEnemies call pending: Update
 * schedules one and clears the flag, and DetectEnemies sets the flag again when it finishes, so a
 * scan runs every SentryPingTime seconds.
 */
using Agents;
using Enemies;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using Il2CppInterop.Runtime.Attributes;
using Player;
using UnityEngine;
using ExtraSettings.Patches;
using ExtraSettings.Managers;

namespace ExtraSettings.GameScripts;
public class BioSentryScript : MonoBehaviour
{
    public SentryGunInstance SentryGun;
    public PublicGearModifier ConfigData;
    public bool CanInvoke;
    public void Setup(SentryGunInstance Sentry, PublicGearModifier Config)
    {
        SentryGun = Sentry;
        ConfigData = Config;
        CanInvoke = true;
    }
    public void Update()
    {
        // This check runs every frame, so the sound player is recycled again on each frame while
        // HaveSound is false.
        if (!ConfigData.HaveSound)
        {
            SentryGun.Sound.Recycle();
        }
        // Only the client that placed the sentry schedules scans.
        if (SentryGun.LocallyPlaced && ConfigData.SentryTagsEnemiesStatically)
        {
            if (CanInvoke)
            {
                base.Invoke(nameof(DetectEnemies), ConfigData.SentryPingTime);
                CanInvoke = false;
            }
        }
    }
    public void DetectEnemies()
    {
        // An enemy that has several colliders in range is handled once for each collider.
        foreach (Collider collider in Physics.OverlapSphere(SentryGun.transform.position, ConfigData.DetectionRadius, LayerManager.MASK_SENTRYGUN_DETECTION_TARGETS))
        {
            if (collider.GetComponentInParent<EnemyRagdollBodyController>())
            {
                EnemyAgent Enemy = collider.GetComponentInParent<EnemyRagdollBodyController>().m_owner;
                if (ConfigData.CanTagHibernating)
                {
                    switch (Enemy.Locomotion.CurrentStateEnum)
                    {
                        case Enemies.ES_StateEnum.Hibernate:
                        case Enemies.ES_StateEnum.Scout:
                            // An untagged enemy is always tagged, and an already tagged one is
                            // tagged again only when RetagEnemies is set. With CanTagHibernating,
                            // only enemies in the Hibernate or Scout state get this far.
                            if (ConfigData.RetagEnemies && Enemy.IsTagged)
                            {
                                ToolSyncManager.WantToTagEnemy(Enemy);
                            }
                            else if (!Enemy.IsTagged)
                            {
                                ToolSyncManager.WantToTagEnemy(Enemy);
                            }
                            break;
                    }
                }
                else
                {
                    // Without CanTagHibernating the enemy's state is not checked, so every enemy
                    // found goes through the same retag rule.
                    if (ConfigData.RetagEnemies && Enemy.IsTagged)
                    {
                        ToolSyncManager.WantToTagEnemy(Enemy);
                    }
                    else if (!Enemy.IsTagged)
                    {
                        ToolSyncManager.WantToTagEnemy(Enemy);
                    }
                }
            }
        }
        CanInvoke = true;
    }
}
