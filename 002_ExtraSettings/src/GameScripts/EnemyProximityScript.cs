/*
 * Reacts to the local player while this enemy hibernates. It can drain the player's stamina on a
 * timer, and it can wake the enemy either at once or after heat builds up. Setup must run first.
 * Update checks the conditions each frame. Stamina drain is scheduled through Invoke, and
 * CanInvokeStamina keeps at most one UseStamina call pending; UseStamina sets the flag again on
 * both of its exits.
 */
using System;
using CullingSystem;
using Enemies;
using ExtraSettings.ConfigFiles;
using GameData;
using UnityEngine;
using UnityEngine.AI;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;

namespace ExtraSettings.GameScripts;
public class EnemyProximityScript : MonoBehaviour
{
    public EnemyAgent CurrentAgent;
    public EnemyStaminaProximityConfig CurrentData;
    public Player.PlayerAgent LocalPlayerAgent;
    public float CurrentHeat;
    public float AmountOfHeat;
    public bool CanInvokeStamina;
    public EnemyProximityScript(IntPtr value) : base(value)
    {
    }
    public void Setup(EnemyAgent enemyAgent, EnemyStaminaProximityConfig ConfigData)
    {
        CurrentAgent = enemyAgent;
        CurrentData = ConfigData;
        // Heat starts at zero. AmountOfHeat is the per-second gain, taken from HeatPerTick.
        CurrentHeat = 0f;
        AmountOfHeat = ConfigData.HeatPerTick;
        LocalPlayerAgent = Player.PlayerManager.GetLocalPlayerAgent();
        CanInvokeStamina = true;
    }
    public void UseStamina()
    {
        // Beyond the unblocked node distance no stamina is taken, but the flag is still reset so
        // Update can schedule the next tick.
        if (CurrentAgent.CourseNode.m_playerCoverage.GetNodeDistanceToPlayer_Unblocked() > CurrentData.NodedistanceUnblockedForStamina)
        {
            CanInvokeStamina = true;
            return;
        }
        // The same cost applies in and out of combat; only out of combat does it reset the resting
        // timer.
        PlayerStamina.ActionCost staminaCostType = new PlayerStamina.ActionCost
        {
            baseStaminaCostInCombat = CurrentData.DefaultStaminaCost,
            baseStaminaCostOutOfCombat = CurrentData.DefaultStaminaCost,
            resetRestingTimerOutOfCombat = true,
            resetRestingTimerInCombat = false
        };
        Player.PlayerManager.GetLocalPlayerAgent().Stamina.UseStamina(staminaCostType, 1f);
        CanInvokeStamina = true;
    }
    public void WakeUp()
    {
        CurrentAgent.Locomotion.HibernateWakeup.ActivateState(CurrentAgent.TargetLookDir, 0f, 0f, false);
    }
    public void Update()
    {
        if (CurrentData.IncreaseStaminaIfCloseBy)
        {
            if (CurrentAgent.Locomotion.CurrentStateEnum == ES_StateEnum.Hibernate)
            {
                // This is the straight-line distance to the local player. With a StaminaTickDelay
                // of 2, a player within MaximumDistanceToEnemy loses DefaultStaminaCost about
                // every 2 seconds.
                if (Vector3.Distance(CurrentAgent.transform.position, Player.PlayerManager.GetLocalPlayerAgent().transform.position) <= CurrentData.MaximumDistanceToEnemy)
                {
                    if (CurrentAgent.Locomotion.CurrentStateEnum == ES_StateEnum.Hibernate)
                    {
                        if (CanInvokeStamina)
                        {
                            base.Invoke(nameof(UseStamina), CurrentData.StaminaTickDelay);
                            CanInvokeStamina = false;
                        }
                    }
                }
            }
        }
        if (CurrentData.WakeUpOnProximity)
        {
            if (CurrentAgent.Locomotion.CurrentStateEnum == ES_StateEnum.Hibernate)
            {
                // This return ends the whole Update. The stamina block above has already run, so
                // only the wake-up checks are skipped.
                if (CurrentAgent.CourseNode.m_playerCoverage.GetNodeDistanceToPlayer_Unblocked() > CurrentData.NodeDistanceUnblockedForHeat)
                {
                    return;
                }
                if (CurrentData.WakeUpInstantly)
                {
                    if (Vector3.Distance(CurrentAgent.transform.position, Player.PlayerManager.GetLocalPlayerAgent().transform.position) <= CurrentData.DistanceToWakeup)
                    {
                        if (CurrentAgent.Locomotion.CurrentStateEnum == ES_StateEnum.Hibernate)
                        {
                            WakeUp();
                        }
                    }
                }
                if (CurrentData.UseHeat)
                {
                    if (Vector3.Distance(CurrentAgent.transform.position, Player.PlayerManager.GetLocalPlayerAgent().transform.position) <= CurrentData.DistanceToWakeup)
                    {
                        if (CurrentAgent.Locomotion.CurrentStateEnum == ES_StateEnum.Hibernate)
                        {
                            // Heat grows by HeatPerTick per second, so with HeatPerTick 10 and
                            // MaxHeat 50 the enemy wakes after 5 seconds in range. The heartbeat
                            // gets a quarter of the heat (20 heat gives 5) at a point 2 units
                            // ahead of the enemy.
                            CurrentHeat += AmountOfHeat * Time.deltaTime;
                            CurrentAgent.AI.m_locomotion.Hibernate.Heartbeat(CurrentHeat / 4f, CurrentAgent.AI.m_enemyAgent.Position + (CurrentAgent.AI.m_enemyAgent.transform.forward * 2f));
                            if (CurrentHeat >= CurrentData.MaxHeat)
                            {
                                WakeUp();
                            }
                        }
                    }
                    else
                    {
                        // This branch runs only when the player is farther than DistanceToWakeup.
                        // Heat then falls by 1 per second while the enemy still hibernates, and
                        // waking does not reset it.
                        if (Vector3.Distance(CurrentAgent.transform.position, Player.PlayerManager.GetLocalPlayerAgent().transform.position) >= CurrentData.DistanceToWakeup)
                        {
                            if (CurrentHeat > 0f)
                            {
                                if (CurrentAgent.Locomotion.CurrentStateEnum == ES_StateEnum.Hibernate)
                                {
                                    CurrentHeat -= 1 * Time.deltaTime;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
