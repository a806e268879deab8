/*
 * Groups a security door lock with a chained puzzle ID, a wave flag and two wave setting IDs as
 * plain data with no logic.
 */
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Managers
{
    public class HackSecurityDoorCollection
    {
        public LG_SecurityDoor_Locks HackSecurityDoorLock { get; set; }

        public uint HackChainedPuzzleID { get; set; }

        public bool HackSpawnWave { get; set; }
        public uint HackSurvivalWaveSettings { get; set; }

        public uint HackSurvivalWavePopulation { get; set; }

       

      
        
    }
}
