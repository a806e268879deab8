/*
 * Holds a level's temperature setup: heat gained for each player action, a list of zones with heat
 * levels and a list of heat definitions. A new instance is disabled and has LevelID 0, with all
 * five action heat amounts at 0. It has one default entry in each list, so ZoneInfo and
 * HeatDefinitions both start with Count 1.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TemperatureZoneMainConfig
    {
        public float JumpActionHeatGained { get; set; }
        public float SprintActionHeatGained { get; set; }
        public float CrouchActionHeatGained { get; set; }
        public float StandingActionHeatGained { get; set; }
        public float LadderClimbingActionHeatGained { get; set; }
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<TemperatureZoneSecondaryConfig> ZoneInfo = new List<TemperatureZoneSecondaryConfig>();

        public List<TemperatureZoneInfoConfig> HeatDefinitions = new List<TemperatureZoneInfoConfig>();

        public TemperatureZoneMainConfig()
        {
            JumpActionHeatGained = 0;
            SprintActionHeatGained = 0;
            CrouchActionHeatGained = 0;
            StandingActionHeatGained = 0;
            LadderClimbingActionHeatGained = 0;
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            ZoneInfo = new List<TemperatureZoneSecondaryConfig>();
            // The default zone entry has HeatLevel 0 in Zone_0, MainLayer and Reality. The default
            // heat definition has every effect off and both multipliers at 1.
            ZoneInfo.Add(new TemperatureZoneSecondaryConfig());

            HeatDefinitions = new List<TemperatureZoneInfoConfig>();
            HeatDefinitions.Add(new TemperatureZoneInfoConfig());
        }
    }
}
