/*
 * Applies per-character booster modifiers and optional base player stats to a player agent, and
 * removes the modifiers when the game reaches the after-level screen or the lobby. Setup stores
 * the agent and the character config, arms clearing, and adds each configured trait as a modifier.
 * For each trait it also sends a Booster_Sync packet carrying the character index, the modifier
 * type as an int and the amount. OnCheckPointSpawnedIn rebinds to the respawned agent, optionally
 * overwrites PlayerData and health from the config, then adds and sends the traits again. Update
 * watches the game state each frame and clears the modifiers once per visit to those states, using
 * CanClearBoosters as the latch.
 */
using Player;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using UnityEngine;
using ExtraSettings.StructFiles;

namespace ExtraSettings.GameScripts;

public class PlayerAgentBoosterEffectHandler : MonoBehaviour
{
    /// <summary>
    /// Agent that modifiers are added to and cleared from. It is replaced on checkpoint respawn, so
    /// Update clears whichever agent was bound most recently.
    /// </summary>
    public PlayerAgent? CurrentPlayeragent = null;
    /// <summary>
    /// Character config kept from Setup. OnCheckPointSpawnedIn dereferences it, so Setup must run
    /// before any checkpoint respawn.
    /// </summary>
    public SpecializedCharacters? CurrentData = null;
    /// <summary>
    /// Latch for Update: while true, the next AfterLevel or Lobby frame clears the modifiers.
    /// </summary>
    public bool CanClearBoosters;

    /// <summary>
    /// Traits are applied in list order, and an empty trait list applies and sends nothing. Each
    /// trait goes out as its own packet, so a config with three traits raises three Booster_Sync
    /// events.
    /// </summary>
    public void Setup(PlayerAgent AgentToApply, SpecializedCharacters ConfigInfo)
    {
        CurrentPlayeragent = AgentToApply;
        CurrentData = ConfigInfo;
        CanClearBoosters = true;
        if (ConfigInfo.CharacterTraits.Count > 0)
        {
            foreach (BoosterEffectsConfig item in ConfigInfo.CharacterTraits)
            {
                // The modifier is added on the local agent before the packet is built, so the
                // local effect does not depend on the network send.
                AgentModifierManager.AddModifierValue(
                    AgentToApply,
                    item.ModifierType,
                    item.Amount,
                    0f
                );
                // The modifier type travels as its int enum value, so sender and receiver need the
                // same enum ordering for the number to mean the same modifier.
                PublicStructClass.BoosterSync PacketToSend = new()
                {
                    CharacterIndex = ConfigInfo.CharacterIndex,
                    BoosterEffectModifierInt = (int)item.ModifierType,
                    BoosterEffectAmount = item.Amount
                };

                // Sends to the players in PlayersInLobby, taken from the GameStateManager_Update
                // postfix. The event name string is the key that the receiving side registers
                // under.
                GTFO.API.NetworkAPI.InvokeEvent("Booster_Sync", PacketToSend, ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby);
                // DecimalPercantageToTraitPercentage is used here only to format the log line.
                PluginSetup.logSource.LogDebug(
                    $"Applying booster effect {item.ModifierType} With amount {item.Amount}|| Relative Percentage {AgentModifierManager.DecimalPercantageToTraitPercentage(item.Amount)} ||to PlayerAgent {AgentToApply.PlayerName}"
                );
            }
        }
    }

    /// <summary>
    /// Does not touch CanClearBoosters, which keeps whatever Update last set. The traits are added
    /// to the agent passed in, which is also stored as the current agent.
    /// </summary>
    public void OnCheckPointSpawnedIn(PlayerAgent NewAgentToApply)
    {
        CurrentPlayeragent = NewAgentToApply;
        // When this flag is off, the new agent keeps its existing PlayerData and only the traits
        // are reapplied.
        if (CurrentData.ChangeNonBoosterEffects)
        {
            // PlayerData.health and Damage.HealthMax get the same configured value. Current health
            // is set at the end of the block so the agent starts full.
            CurrentPlayeragent!.PlayerData.health = CurrentData.NonBoosterEffects.Health;
            CurrentPlayeragent.Damage!.HealthMax = CurrentData.NonBoosterEffects.Health;
            CurrentPlayeragent!.PlayerData.healthRegenStartDelayAfterDamage = CurrentData.NonBoosterEffects.healthRegenStartDelayAfterDamage;
            CurrentPlayeragent.PlayerData.healthRegenRelMax = CurrentData.NonBoosterEffects.healthRegenRelMax;
            CurrentPlayeragent.PlayerData.healthRegenDelay = CurrentData.NonBoosterEffects.healthRegenDelay;
            CurrentPlayeragent.PlayerData.healthRegenPerSecond = CurrentData.NonBoosterEffects.healthRegenPerSecond;
            
            // Fall damage heights and damage bounds are copied as pairs without range checks, so
            // their ordering comes from the config.
            CurrentPlayeragent!.PlayerData.fallDamageMinHeight = CurrentData.NonBoosterEffects.fallDamageMinHeight;
            CurrentPlayeragent!.PlayerData.fallDamageMaxHeight = CurrentData.NonBoosterEffects.fallDamageMaxHeight;
            CurrentPlayeragent!.PlayerData.fallDamageMin = CurrentData.NonBoosterEffects.fallDamageMin;
            CurrentPlayeragent!.PlayerData.fallDamageMax = CurrentData.NonBoosterEffects.fallDamageMax;

            // Movement group: move speeds, footstep lengths and throttle smoothing, copied field
            // by field.
            CurrentPlayeragent!.PlayerData.walkMoveSpeed = CurrentData.NonBoosterEffects.walkMoveSpeed;
            CurrentPlayeragent.PlayerData.runMoveSpeed = CurrentData.NonBoosterEffects.runMoveSpeed;
            CurrentPlayeragent.PlayerData.airMoveSpeed = CurrentData.NonBoosterEffects.airMoveSpeed;
            CurrentPlayeragent.PlayerData.crouchMoveSpeed = CurrentData.NonBoosterEffects.crouchMoveSpeed;
            CurrentPlayeragent.PlayerData.ladderMoveSpeed = CurrentData.NonBoosterEffects.ladderMoveSpeed;
            CurrentPlayeragent.PlayerData.walkFootstepLength = CurrentData.NonBoosterEffects.walkFootstepLength;
            CurrentPlayeragent.PlayerData.runFootstepLength = CurrentData.NonBoosterEffects.runFootstepLength;
            CurrentPlayeragent.PlayerData.crouchFootstepLength = CurrentData.NonBoosterEffects.crouchFootstepLength;
            CurrentPlayeragent.PlayerData.throttleSmoothAcc = CurrentData.NonBoosterEffects.throttleSmoothAcc;
            CurrentPlayeragent.PlayerData.throttleSmoothStop = CurrentData.NonBoosterEffects.throttleSmoothStop;
            CurrentPlayeragent.PlayerData.throttleSmoothVertical = CurrentData.NonBoosterEffects.throttleSmoothVertical;

            // Jump tuning: initial velocity, gravity multipliers for each jump phase, and the
            // vertical speed cap.
            CurrentPlayeragent.PlayerData.jumpVelInitial = CurrentData.NonBoosterEffects.jumpVelInitial;
            CurrentPlayeragent.PlayerData.jumpGravityMulDefault = CurrentData.NonBoosterEffects.jumpGravityMulDefault;
            CurrentPlayeragent.PlayerData.jumpGravityMulButtonReleased = CurrentData.NonBoosterEffects.jumpGravityMulButtonReleased;
            CurrentPlayeragent.PlayerData.jumpGravityMulAfterPeak = CurrentData.NonBoosterEffects.jumpGravityMulAfterPeak;
            CurrentPlayeragent.PlayerData.jumpGravityMulFalling = CurrentData.NonBoosterEffects.jumpGravityMulFalling;
            CurrentPlayeragent.PlayerData.jumpVerticalVelocityMax = CurrentData.NonBoosterEffects.jumpVerticalVelocityMax;

            // Ammo for the standard, special and class pools, each with an initial amount, a
            // drop-in initial amount, a max cap and a resource-pack cap.
            CurrentPlayeragent.PlayerData.AmmoStandardInitial = CurrentData.NonBoosterEffects.AmmoStandardInitial;
            CurrentPlayeragent.PlayerData.AmmoStandardInitialOnDropin = CurrentData.NonBoosterEffects.AmmoStandardInitialOnDropin;
            CurrentPlayeragent.PlayerData.AmmoStandardMaxCap = CurrentData.NonBoosterEffects.AmmoStandardMaxCap;
            CurrentPlayeragent.PlayerData.AmmoStandardResourcePackMaxCap = CurrentData.NonBoosterEffects.AmmoStandardResourcePackMaxCap;
            CurrentPlayeragent.PlayerData.AmmoSpecialInitial = CurrentData.NonBoosterEffects.AmmoSpecialInitial;
            CurrentPlayeragent.PlayerData.AmmoSpecialInitialOnDropin = CurrentData.NonBoosterEffects.AmmoSpecialInitialOnDropin;
            CurrentPlayeragent.PlayerData.AmmoSpecialMaxCap = CurrentData.NonBoosterEffects.AmmoSpecialMaxCap;
            CurrentPlayeragent.PlayerData.AmmoSpecialResourcePackMaxCap = CurrentData.NonBoosterEffects.AmmoSpecialResourcePackMaxCap;
            CurrentPlayeragent.PlayerData.AmmoClassInitial = CurrentData.NonBoosterEffects.AmmoClassInitial;
            CurrentPlayeragent.PlayerData.AmmoClassInitialOnDropin = CurrentData.NonBoosterEffects.AmmoClassInitialOnDropin;
            CurrentPlayeragent.PlayerData.AmmoClassMaxCap = CurrentData.NonBoosterEffects.AmmoClassMaxCap;
            CurrentPlayeragent.PlayerData.AmmoClassResourcePackMaxCap = CurrentData.NonBoosterEffects.AmmoClassResourcePackMaxCap;

            // Stamina settings are copied one to one; a field added to the config has no effect
            // until it is assigned here as well.
            CurrentPlayeragent.PlayerData.breathingStaminaEnabled = CurrentData.NonBoosterEffects.breathingStaminaEnabled;
            CurrentPlayeragent.PlayerData.StaminaTimeBeforeResting = CurrentData.NonBoosterEffects.StaminaTimeBeforeResting;
            CurrentPlayeragent.PlayerData.StaminaRegenRestingInCombat = CurrentData.NonBoosterEffects.StaminaRegenRestingInCombat;
            CurrentPlayeragent.PlayerData.StaminaRegenRestingInCombat = CurrentData.NonBoosterEffects.StaminaRegenRestingInCombat;
            CurrentPlayeragent.PlayerData.StaminaRegenNotRestingInCombat = CurrentData.NonBoosterEffects.StaminaRegenNotRestingInCombat;
            CurrentPlayeragent.PlayerData.StaminaRegenNotRestingOutOfCombat = CurrentData.NonBoosterEffects.StaminaRegenNotRestingOutOfCombat;
            CurrentPlayeragent.PlayerData.StaminaRegenRestingInCombat = CurrentData.NonBoosterEffects.StaminaRegenRestingInCombat;
            CurrentPlayeragent.PlayerData.StaminaRegenRestingOutOfCombat = CurrentData.NonBoosterEffects.StaminaRegenRestingOutOfCombat;
            CurrentPlayeragent.PlayerData.StaminaEnableAffectMoveSpeed = CurrentData.NonBoosterEffects.StaminaEnableAffectMoveSpeed;
            CurrentPlayeragent.PlayerData.StaminaHighMovespeedModifier = CurrentData.NonBoosterEffects.StaminaHighMovespeedModifier;
            CurrentPlayeragent.PlayerData.StaminaLowMovespeedModifier = CurrentData.NonBoosterEffects.StaminaLowMovespeedModifier;
            CurrentPlayeragent.PlayerData.StaminaMoveSpeedCurveExponent = CurrentData.NonBoosterEffects.StaminaMoveSpeedCurveExponent;
            CurrentPlayeragent.PlayerData.StaminaEnableAffectMeleeSpeed = CurrentData.NonBoosterEffects.StaminaEnableAffectMeleeSpeed;
            CurrentPlayeragent.PlayerData.StaminaHighMeleeSpeedModifier = CurrentData.NonBoosterEffects.StaminaHighMeleeSpeedModifier;
            CurrentPlayeragent.PlayerData.StaminaLowMeleeSpeedModifier = CurrentData.NonBoosterEffects.StaminaLowMeleeSpeedModifier;
            CurrentPlayeragent.PlayerData.StaminaMeleeSpeedCurveExponent = CurrentData.NonBoosterEffects.StaminaMeleeSpeedCurveExponent;
            CurrentPlayeragent.PlayerData.StaminaUsageAffectedByDrama = CurrentData.NonBoosterEffects.StaminaUsageAffectedByDrama;
            CurrentPlayeragent.PlayerData.StaminaMinimumCapWhenNotInCombat = CurrentData.NonBoosterEffects.StaminaMinimumCapWhenNotInCombat;
            CurrentPlayeragent.PlayerData.StaminaMaximumCapWhenInCombat = CurrentData.NonBoosterEffects.StaminaMaximumCapWhenInCombat;
            CurrentPlayeragent.PlayerData.StaminaMaximumCapWhenInCombatFallRate = CurrentData.NonBoosterEffects.StaminaMaximumCapWhenInCombatFallRate;

            // HealthMax is written before Health, so current health is set against the new
            // maximum. For example, Health 50 in the config gives HealthMax 50 and current health
            // 50.
            CurrentPlayeragent!.Damage!.HealthMax = CurrentData.NonBoosterEffects.Health;
            CurrentPlayeragent!.Damage!.Health = CurrentData.NonBoosterEffects.Health;
        }

        // Same trait loop as in Setup, run against the respawned agent.
        if (CurrentData.CharacterTraits.Count > 0)
        {
            foreach (BoosterEffectsConfig item in CurrentData.CharacterTraits)
            {
                AgentModifierManager.AddModifierValue(
                    NewAgentToApply,
                    item.ModifierType,
                    item.Amount,
                    0f
                );
                PublicStructClass.BoosterSync PacketToSend = new()
                {
                    CharacterIndex = CurrentData.CharacterIndex,
                    BoosterEffectModifierInt = (int)item.ModifierType,
                    BoosterEffectAmount = item.Amount
                };
                // Unlike in Setup, no recipient list is passed with this send.
                GTFO.API.NetworkAPI.InvokeEvent("Booster_Sync", PacketToSend);
                PluginSetup.logSource.LogDebug(
                    $"Reapplying booster effect {item.ModifierType} With amount {item.Amount}|| Relative Percentage {AgentModifierManager.DecimalPercantageToTraitPercentage(item.Amount)} ||to PlayerAgent {NewAgentToApply.PlayerName}"
                );
            }
        }
    }

    /// <summary>
    /// Clears modifiers once when the state becomes AfterLevel or Lobby. Only another state re-arms
    /// the flag, so the next visit to those states clears again.
    /// </summary>
    public void Update()
    {
        // Example: InLevel to AfterLevel clears once; AfterLevel to Lobby does not clear again
        // because the flag is still false; Lobby to any other state re-arms it, and the next Lobby
        // frame clears again.
        if (CanClearBoosters && (GameStateManager.CurrentStateName == eGameStateName.AfterLevel
            || GameStateManager.CurrentStateName == eGameStateName.Lobby))
        {
            // Uses the stored agent, so after a checkpoint respawn it is the most recent agent
            // that gets cleared.
            AgentModifierManager.ClearAllModifiersOnAgent(CurrentPlayeragent);
            PluginSetup.logSource.LogDebug("Clearing all boosterEffects on "+ CurrentPlayeragent.PlayerName);
            CanClearBoosters = false;
            return;
        }
        else if (GameStateManager.CurrentStateName != eGameStateName.AfterLevel
            && GameStateManager.CurrentStateName != eGameStateName.Lobby) {
            // Re-arms on every frame spent outside both states.
            CanClearBoosters = true;
        }
    }

    /// <summary>
    /// Destroying the component leaves the modifiers in place; only Update clears them.
    /// </summary>
    public void OnDestroy()
    {   
    }
}
