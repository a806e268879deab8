/*
 * Harmony postfix on player agent setup that overwrites the local agent's player data, health and
 * backpack ammo caps with the character stats configured for the local player's slot. It acts only
 * when the agent is locally owned, the slot's entry in
 * SpecializedCharactersConfigSetup.CharacterInfos has internalEnabled set, and that entry's
 * ChangeNonBoosterEffects is true. Every value is a straight copy from NonBoosterEffects, with no
 * scaling or clamping.
 */
using ExtraSettings.PluginInfo;
using HarmonyLib;
using Player;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(PlayerAgent), nameof(PlayerAgent.Setup))]
    public static class PlayerAgent_Setup_Postfix
    {
        /// <summary>
        /// Applies the configured character stats of the local player's slot to the local player's
        /// agent. The player data and the backpack written here are the local player's, so another
        /// player's agent is left to that player's own game.
        /// </summary>
        public static void Postfix(PlayerAgent __instance)
        {

            // IsLocallyOwned is tested first, so remote agents never reach the lookup. The index
            // comes from PlayerManager, not from the agent. A slot with no entry in CharacterInfos
            // makes this lookup throw before any value is applied.
            if(__instance.IsLocallyOwned && SpecializedCharactersConfigSetup.CharacterInfos[PlayerManager.GetLocalPlayerSlotIndex()].internalEnabled)
            {
                // Reads the same entry again. The condition above has already shown it is enabled.
                var Info = SpecializedCharactersConfigSetup.CharacterInfos[PlayerManager.GetLocalPlayerSlotIndex()];

                // When this is false, the enabled entry changes nothing on the agent.
                if(Info.ChangeNonBoosterEffects)
                {
                    // HealthMax is set here and again further down, next to Health, so both the
                    // cap and the current health end at the configured Health.
                    __instance.PlayerData.health = Info.NonBoosterEffects.Health;
                    __instance.Damage.HealthMax = Info.NonBoosterEffects.Health;

                    // Health regeneration timing and limits, taken exactly as the config holds
                    // them.
                    __instance.PlayerData.healthRegenStartDelayAfterDamage = Info.NonBoosterEffects.healthRegenStartDelayAfterDamage;
                    __instance.PlayerData.healthRegenRelMax = Info.NonBoosterEffects.healthRegenRelMax;
                    __instance.PlayerData.healthRegenDelay = Info.NonBoosterEffects.healthRegenDelay;
                    __instance.PlayerData.healthRegenPerSecond = Info.NonBoosterEffects.healthRegenPerSecond;

                    // Fall damage height thresholds and damage amounts, copied as a group from the
                    // config.
                    __instance.PlayerData.fallDamageMinHeight = Info.NonBoosterEffects.fallDamageMinHeight;
                    __instance.PlayerData.fallDamageMaxHeight = Info.NonBoosterEffects.fallDamageMaxHeight;
                    __instance.PlayerData.fallDamageMin = Info.NonBoosterEffects.fallDamageMin;
                    __instance.PlayerData.fallDamageMax = Info.NonBoosterEffects.fallDamageMax;

                    // Movement speeds for each way of moving, replacing the agent's defaults in
                    // full.
                    __instance.PlayerData.walkMoveSpeed = Info.NonBoosterEffects.walkMoveSpeed;
                    __instance.PlayerData.runMoveSpeed = Info.NonBoosterEffects.runMoveSpeed;
                    __instance.PlayerData.airMoveSpeed = Info.NonBoosterEffects.airMoveSpeed;
                    __instance.PlayerData.crouchMoveSpeed = Info.NonBoosterEffects.crouchMoveSpeed;
                    __instance.PlayerData.ladderMoveSpeed = Info.NonBoosterEffects.ladderMoveSpeed;

                    // Footstep lengths for walking, running and crouching.
                    __instance.PlayerData.walkFootstepLength = Info.NonBoosterEffects.walkFootstepLength;
                    __instance.PlayerData.runFootstepLength = Info.NonBoosterEffects.runFootstepLength;
                    __instance.PlayerData.crouchFootstepLength = Info.NonBoosterEffects.crouchFootstepLength;

                    // Throttle smoothing for accelerating, stopping and vertical movement.
                    __instance.PlayerData.throttleSmoothAcc = Info.NonBoosterEffects.throttleSmoothAcc;
                    __instance.PlayerData.throttleSmoothStop = Info.NonBoosterEffects.throttleSmoothStop;
                    __instance.PlayerData.throttleSmoothVertical = Info.NonBoosterEffects.throttleSmoothVertical;

                    // Jump start velocity, gravity multipliers for each jump phase and the
                    // vertical speed cap.
                    __instance.PlayerData.jumpVelInitial = Info.NonBoosterEffects.jumpVelInitial;
                    __instance.PlayerData.jumpGravityMulDefault = Info.NonBoosterEffects.jumpGravityMulDefault;
                    __instance.PlayerData.jumpGravityMulButtonReleased = Info.NonBoosterEffects.jumpGravityMulButtonReleased;
                    __instance.PlayerData.jumpGravityMulAfterPeak = Info.NonBoosterEffects.jumpGravityMulAfterPeak;
                    __instance.PlayerData.jumpGravityMulFalling = Info.NonBoosterEffects.jumpGravityMulFalling;
                    __instance.PlayerData.jumpVerticalVelocityMax = Info.NonBoosterEffects.jumpVerticalVelocityMax;

                    // Standard ammo: initial, drop-in, max cap and resource pack cap. The max cap
                    // is also written to backpack slot 0 below, because that slot has its own
                    // AmmoMaxCap field.
                    __instance.PlayerData.AmmoStandardInitial = Info.NonBoosterEffects.AmmoStandardInitial;
                    __instance.PlayerData.AmmoStandardInitialOnDropin = Info.NonBoosterEffects.AmmoStandardInitialOnDropin;
                    __instance.PlayerData.AmmoStandardMaxCap = Info.NonBoosterEffects.AmmoStandardMaxCap;
                    __instance.PlayerData.AmmoStandardResourcePackMaxCap = Info.NonBoosterEffects.AmmoStandardResourcePackMaxCap;

                    // Special ammo values. The max cap is mirrored to backpack slot 1 below.
                    __instance.PlayerData.AmmoSpecialInitial = Info.NonBoosterEffects.AmmoSpecialInitial;
                    __instance.PlayerData.AmmoSpecialInitialOnDropin = Info.NonBoosterEffects.AmmoSpecialInitialOnDropin;
                    __instance.PlayerData.AmmoSpecialMaxCap = Info.NonBoosterEffects.AmmoSpecialMaxCap;
                    __instance.PlayerData.AmmoSpecialResourcePackMaxCap = Info.NonBoosterEffects.AmmoSpecialResourcePackMaxCap;

                    // Class ammo values. The max cap is mirrored to backpack slot 2 below.
                    __instance.PlayerData.AmmoClassInitial = Info.NonBoosterEffects.AmmoClassInitial;
                    __instance.PlayerData.AmmoClassInitialOnDropin = Info.NonBoosterEffects.AmmoClassInitialOnDropin;
                    __instance.PlayerData.AmmoClassMaxCap = Info.NonBoosterEffects.AmmoClassMaxCap;
                    __instance.PlayerData.AmmoClassResourcePackMaxCap = Info.NonBoosterEffects.AmmoClassResourcePackMaxCap;

                    // Turns breathing stamina on or off and sets the time before resting starts.
                    __instance.PlayerData.breathingStaminaEnabled = Info.NonBoosterEffects.breathingStaminaEnabled;
                    __instance.PlayerData.StaminaTimeBeforeResting = Info.NonBoosterEffects.StaminaTimeBeforeResting;

                    // Stamina regeneration rates for resting or not resting, in and out of combat.
                    __instance.PlayerData.StaminaRegenRestingInCombat = Info.NonBoosterEffects.StaminaRegenRestingInCombat;
                    __instance.PlayerData.StaminaRegenRestingInCombat = Info.NonBoosterEffects.StaminaRegenRestingInCombat;
                    __instance.PlayerData.StaminaRegenNotRestingInCombat = Info.NonBoosterEffects.StaminaRegenNotRestingInCombat;
                    __instance.PlayerData.StaminaRegenNotRestingOutOfCombat = Info.NonBoosterEffects.StaminaRegenNotRestingOutOfCombat;
                    __instance.PlayerData.StaminaRegenRestingInCombat = Info.NonBoosterEffects.StaminaRegenRestingInCombat;

                    __instance.PlayerData.StaminaRegenRestingOutOfCombat = Info.NonBoosterEffects.StaminaRegenRestingOutOfCombat;
                    // How stamina scales movement speed: an enable flag, high and low modifiers
                    // and the curve exponent.
                    __instance.PlayerData.StaminaEnableAffectMoveSpeed = Info.NonBoosterEffects.StaminaEnableAffectMoveSpeed;
                    __instance.PlayerData.StaminaHighMovespeedModifier = Info.NonBoosterEffects.StaminaHighMovespeedModifier;
                    __instance.PlayerData.StaminaLowMovespeedModifier = Info.NonBoosterEffects.StaminaLowMovespeedModifier;
                    __instance.PlayerData.StaminaMoveSpeedCurveExponent = Info.NonBoosterEffects.StaminaMoveSpeedCurveExponent;
                    // The same three-part scaling as for movement, applied here to melee speed.
                    __instance.PlayerData.StaminaEnableAffectMeleeSpeed = Info.NonBoosterEffects.StaminaEnableAffectMeleeSpeed;
                    __instance.PlayerData.StaminaHighMeleeSpeedModifier = Info.NonBoosterEffects.StaminaHighMeleeSpeedModifier;
                    __instance.PlayerData.StaminaLowMeleeSpeedModifier = Info.NonBoosterEffects.StaminaLowMeleeSpeedModifier;
                    __instance.PlayerData.StaminaMeleeSpeedCurveExponent = Info.NonBoosterEffects.StaminaMeleeSpeedCurveExponent;
                    // Drama link and the stamina caps in and out of combat, including how fast the
                    // combat cap falls.
                    __instance.PlayerData.StaminaUsageAffectedByDrama = Info.NonBoosterEffects.StaminaUsageAffectedByDrama;
                    __instance.PlayerData.StaminaMinimumCapWhenNotInCombat = Info.NonBoosterEffects.StaminaMinimumCapWhenNotInCombat;
                    __instance.PlayerData.StaminaMaximumCapWhenInCombat = Info.NonBoosterEffects.StaminaMaximumCapWhenInCombat;
                    __instance.PlayerData.StaminaMaximumCapWhenInCombatFallRate = Info.NonBoosterEffects.StaminaMaximumCapWhenInCombatFallRate;


                    // Health is written after HealthMax, so the agent starts at full configured
                    // health. Example: a configured Health of 40 gives HealthMax 40 and Health 40.
                    __instance.Damage.HealthMax = Info.NonBoosterEffects.Health;
                    __instance.Damage.Health = Info.NonBoosterEffects.Health;


                    // Backpack indices 0, 1 and 2 match the standard, special and class caps
                    // copied above. LocalBackpack is the local player's, which fits the
                    // IsLocallyOwned check.
                    PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage[0].AmmoMaxCap = Info.NonBoosterEffects.AmmoStandardMaxCap;
                    PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage[1].AmmoMaxCap = Info.NonBoosterEffects.AmmoSpecialMaxCap;
                    PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage[2].AmmoMaxCap = Info.NonBoosterEffects.AmmoClassMaxCap;
                }
            }


        }
    }
}
