/*
 * Describes one terminal alarm tied to a door. It has a main terminal and a verification terminal,
 * each located by zone, layer, dimension and index and each with a chained puzzle ID and a command
 * slot. It also has options for verification codes, survival waves and events. The constructor
 * sets every property again after the initializers have run, so the constructor's values are the
 * ones a new instance keeps. A new instance has no custom codes, zero wave settings and one
 * default event entry.
 */
using System.Collections.Generic;
using GameData;
using LevelGeneration;

namespace ExtraSettings.ConfigFiles
{
    public class TerminalAlarmSecondaryConfig
    {
        public eLocalZoneIndex DoorIndex { get; set; }
        public LG_LayerType DoorLayer { get; set; }
        public eDimensionIndex DoorDimension { get; set; }
        public eLocalZoneIndex MainTerminalZoneIndex { get; set; }
        public LG_LayerType MainTerminalLayer { get; set; }
        public eDimensionIndex MainTerminalDimensionIndex { get; set; }
        public int MainTerminalIndex { get; set; }
        public uint ChainedPuzzleForMainTerminal { get; set; }
        public int MainCommandSlot { get; set; }
        public int VerificationCommandSlot { get; set; }
        public eLocalZoneIndex VerificationTerminalZoneIndex { get; set; }
        public LG_LayerType VerificationTerminalLayer { get; set; }
        public eDimensionIndex VerificationTerminalDimensionIndex { get; set; }
        public int VerificationTerminalIndex { get; set; }

        /// <summary>
        /// The constructor overwrites this default and the other "= false" initializers, because it
        /// runs after property initializers. A new default must be changed in the constructor to
        /// take effect.
        /// </summary>
        public bool RandomTerminal { get; set; } = false;

        public uint ChainedPuzzleForVerification { get; set; }

        public bool needVerificationCode { get; set; } = false;

        public bool CustomVerificationCode { get; set; } = false;

        public bool SwapNode { get; set; } = false;

        /// <summary>
        /// CustomVerificationCodes is a public field, not a property, and starts as an empty array
        /// rather than null.
        /// </summary>
        public string[] CustomVerificationCodes = new string[0];
        public bool SpawnSurvivalWaveDuringCodePhase { get; set; } = false;

        public bool DisableSurvivalWavesAfterCorrectVerificationInput { get; set; } = false;

        /// <summary>
        /// SurvivalWaveSettings, SurvivalWavePopulation and SpawnDelay all start at 0.
        /// </summary>
        public uint SurvivalWaveSettings { get; set; }
        public uint SurvivalWavePopulation { get; set; }

        public float SpawnDelay { get; set; }

        public SurvivalWaveSpawnType WaveSpawnType { get; set; }

        public List<WardenEventDataConfig> EventsOnCodeRetrieveStart = new List<WardenEventDataConfig>();
        public TerminalAlarmSecondaryConfig()
        {
            DoorIndex = eLocalZoneIndex.Zone_0;

            DoorLayer = LG_LayerType.MainLayer;

            DoorDimension = eDimensionIndex.Reality;

            MainTerminalZoneIndex = eLocalZoneIndex.Zone_0;

            MainTerminalLayer = LG_LayerType.MainLayer;

            MainTerminalDimensionIndex = eDimensionIndex.Reality;

            MainTerminalIndex = 0;

            // Both chained puzzle IDs default to 4: the main terminal's here and the verification
            // terminal's below.
            ChainedPuzzleForMainTerminal = 4;

            MainCommandSlot = 0;

            VerificationCommandSlot = 0;

            VerificationTerminalZoneIndex = eLocalZoneIndex.Zone_0;

            VerificationTerminalLayer = LG_LayerType.MainLayer;

            VerificationTerminalDimensionIndex = eDimensionIndex.Reality;

            VerificationTerminalIndex = 0;

            RandomTerminal = false;

            ChainedPuzzleForVerification = 4;

            needVerificationCode = false;

            CustomVerificationCode = false;

            SwapNode = false;

            CustomVerificationCodes = new string[0];

            SpawnSurvivalWaveDuringCodePhase = false;

            DisableSurvivalWavesAfterCorrectVerificationInput = false;

            SurvivalWaveSettings = 0;
            SurvivalWavePopulation = 0;

            SpawnDelay = 0;

            WaveSpawnType = SurvivalWaveSpawnType.InRelationToClosestAlivePlayer;

            EventsOnCodeRetrieveStart = new List<WardenEventDataConfig>();

            // The default event has every property at its type default, with EnemyWaveData null,
            // because WardenEventDataConfig declares no constructor.
            EventsOnCodeRetrieveStart.Add(new WardenEventDataConfig());
        }
    }
}
