/*
 * Collects one character's health, fall damage, movement, jump, ammo and stamina numbers as plain
 * settable properties. The constructor is empty, so every float and int starts at 0 and every bool
 * at false. An instance that is never filled in has Health 0 and every move speed 0.
 */
using GTFO.API.Utilities;

namespace ExtraSettings.ConfigFiles
{
    public class SpecializedCharactersNonBoosterEffects
    {
        public float Health { get; set; }
        /// <summary>
        /// Health is followed by four regeneration values: a start delay after damage, a relative
        /// max, a delay and a per-second rate.
        /// </summary>
        public float healthRegenStartDelayAfterDamage { get; set; }
        public float healthRegenRelMax { get; set; }
        public float healthRegenDelay { get; set; }
        public float healthRegenPerSecond { get; set; }
        /// <summary>
        /// Fall damage is given as two pairs of floats, a min and max height and a min and max
        /// amount.
        /// </summary>
        public float fallDamageMinHeight { get; set; }
        public float fallDamageMaxHeight { get; set; }
        public float fallDamageMin { get; set; }
        public float fallDamageMax { get; set; }
        /// <summary>
        /// Move speeds cover five modes: walk, run, air, crouch and ladder.
        /// </summary>
        public float walkMoveSpeed { get; set; }
        public float runMoveSpeed { get; set; }
        public float airMoveSpeed { get; set; }
        public float crouchMoveSpeed { get; set; }
        public float ladderMoveSpeed { get; set; }
        /// <summary>
        /// Footstep lengths exist only for walk, run and crouch, with none for air or ladder.
        /// </summary>
        public float walkFootstepLength { get; set; }
        public float runFootstepLength { get; set; }
        public float crouchFootstepLength { get; set; }
        public float throttleSmoothAcc { get; set; }
        public float throttleSmoothStop { get; set; }
        public float throttleSmoothVertical { get; set; }
        /// <summary>
        /// Jump settings are an initial velocity, four gravity multipliers for the default,
        /// button-released, after-peak and falling phases, and a maximum vertical velocity.
        /// </summary>
        public float jumpVelInitial { get; set; }
        public float jumpGravityMulDefault { get; set; }
        public float jumpGravityMulButtonReleased { get; set; }
        public float jumpGravityMulAfterPeak { get; set; }
        public float jumpGravityMulFalling { get; set; }
        public float jumpVerticalVelocityMax { get; set; }
        /// <summary>
        /// Ammo comes in three kinds, standard, special and class, each with the same four ints:
        /// initial amount, amount on drop-in, max cap and resource pack max cap, twelve ints in
        /// all.
        /// </summary>
        public int AmmoStandardInitial { get; set; }
        public int AmmoStandardInitialOnDropin { get; set; }
        public int AmmoStandardMaxCap { get; set; }
        public int AmmoStandardResourcePackMaxCap { get; set; }
        public int AmmoSpecialInitial { get; set; }
        public int AmmoSpecialInitialOnDropin { get; set; }
        public int AmmoSpecialMaxCap { get; set; }
        public int AmmoSpecialResourcePackMaxCap { get; set; }
        public int AmmoClassInitial { get; set; }
        public int AmmoClassInitialOnDropin { get; set; }
        public int AmmoClassMaxCap { get; set; }
        public int AmmoClassResourcePackMaxCap { get; set; }
        public bool breathingStaminaEnabled { get; set; }
        /// <summary>
        /// Four regen rates cover each pairing of resting or not resting with in combat or out of
        /// combat.
        /// </summary>
        public float StaminaTimeBeforeResting { get; set; }
        public float StaminaRegenRestingInCombat { get; set; }
        public float StaminaRegenNotRestingInCombat { get; set; }
        public float StaminaRegenRestingOutOfCombat { get; set; }
        public float StaminaRegenNotRestingOutOfCombat { get; set; }
        /// <summary>
        /// StaminaEnableAffectMoveSpeed and StaminaEnableAffectMeleeSpeed each head a group of
        /// three floats: a high modifier, a low modifier and a curve exponent.
        /// </summary>
        public bool StaminaEnableAffectMoveSpeed { get; set; }
        public float StaminaHighMovespeedModifier { get; set; }
        public float StaminaLowMovespeedModifier { get; set; }
        public float StaminaMoveSpeedCurveExponent { get; set; }
        public bool StaminaEnableAffectMeleeSpeed { get; set; }
        public float StaminaHighMeleeSpeedModifier { get; set; }
        public float StaminaLowMeleeSpeedModifier { get; set; }
        public float StaminaMeleeSpeedCurveExponent { get; set; }
        public bool StaminaUsageAffectedByDrama { get; set; }
        public float StaminaMinimumCapWhenNotInCombat { get; set; }
        public float StaminaMaximumCapWhenInCombat { get; set; }
        public float StaminaMaximumCapWhenInCombatFallRate { get; set; }

        public SpecializedCharactersNonBoosterEffects()
        {
        }
    }
}
