/*
 * Lists the settings of one warden event: condition, trigger, type, location, timing, enemy wave,
 * intel, sound, fog, enemy spawn, terminal command and an object filter. The class declares no
 * constructor, so the compiler's parameterless one leaves every uint, int and float at 0 and every
 * bool false. Position starts at (0, 0, 0), both strings and EnemyWaveData start null, and the
 * remaining properties keep their type defaults. The default entries added to the uplink and
 * terminal alarm event lists are in exactly this state.
 */
using GameData;
using LevelGeneration;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class WardenEventDataConfig
    {
        public WorldEventConditionPair Condition { get; set; }
        public eWardenObjectiveEventTrigger Trigger { get; set; }
        public uint ChainPuzzle { get; set; }
        public bool UseStaticBioscanPoints { get; set; }
        public LG_LayerType Layer { get; set; }
        public eDimensionIndex DimensionIndex { get; set; }
        public eLocalZoneIndex LocalIndex { get; set; }
        public float Delay { get; set; }
        public float Duration { get; set; }

        public WardenEventGenericWave EnemyWaveData { get; set; }

        public bool ClearDimension { get; set; }

        public uint WardenInteluint { get; set; }

        public string WardenIntelString { get; set; }

        public uint CustomSubObjectiveHeader { get; set; }

        public uint CustomSubObjective { get; set; }

        public uint SoundID { get; set; }
        public uint SoundSubtitle { get; set; }
        public uint DialogueID { get; set; }
        public uint FogSetting { get; set; }
        public float FogTransitionDuration { get; set; }
        public uint EnemyID { get; set; }
        public Vector3 Position { get; set; }
        public int Count { get; set; }
        public bool Enabled { get; set; }
        public TERM_Command TerminalCommand { get; set; }
        public eWardenObjectiveEventType Type { get; set; }
        public TERM_CommandRule TerminalCommandRule { get; set; }
        public string WorldEventObjectFilter { get; set; }


    }
}
