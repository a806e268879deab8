/*
 * Defines one heat band: body temperature thresholds, optional periodic damage, and optional
 * slowdowns for reloading and melee charge. The constructor turns every effect off and sets both
 * multipliers to 1, the value that leaves a product unchanged. Both thresholds and the damage
 * values start at 0.
 */
namespace ExtraSettings.ConfigFiles
{
    public class TemperatureZoneInfoConfig
    {
        public float HighThresholdBodyTemp { get; set; }
        public float LowThresholdBodyTemp { get; set; }
        public bool DealDamage { get; set; }
        public float Damage { get; set; }
        public float DamageTick { get; set; }
        public bool SlowDownReload { get; set; }
        public float SlowDownMultiplierForWeapon { get; set; }
        public bool SlowDownMeleeCharge { get; set; }
        public float SlowDownMultiplierForMelee { get; set; }

        public TemperatureZoneInfoConfig()
        {

            HighThresholdBodyTemp = 0;

            LowThresholdBodyTemp = 0;

            DealDamage = false;

            Damage = 0;

            DamageTick = 0;

            SlowDownReload = false;

            SlowDownMultiplierForWeapon = 1;

            SlowDownMeleeCharge = false;

            SlowDownMultiplierForMelee = 1;
        }
    }
}
