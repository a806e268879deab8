/*
 * Holds the enemy wave part of a warden event: wave settings and population, area distance, spawn
 * delay, an alarm switch and an intel message. The constructor sets every value to 0 or false, the
 * same values the properties would have without it. WardenEventDataConfig does not create one, so
 * its EnemyWaveData stays null until assigned.
 */
namespace ExtraSettings.ConfigFiles
{
    public class WardenEventGenericWave
    {
        //GenericEnemyWaveData (Inside GenericWardenObjectiveEvent)
        public uint WaveSettings { get; set; }
        public uint WavePopulation { get; set; }
        public int AreaDistance { get; set; }
        public float SpawnDelay { get; set; }
        public bool TriggerAlarm { get; set; }
        public uint IntelMessage { get; set; }

        //This Subclass is used in Warden Events Data

        public WardenEventGenericWave()
        {
            WavePopulation = 0;

            WaveSettings = 0;

            AreaDistance = 0;

            SpawnDelay = 0;

            TriggerAlarm = false;

            IntelMessage = 0;
        }
    }
}
