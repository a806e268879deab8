/*
 * Ties a door to a terminal, each found by zone, layer and dimension, with a terminal index, an
 * unlock time, an open-after-completion switch, a SwapNode flag and a list of enemy waves. All
 * locations default to Zone_0, MainLayer and Reality. TimeUntilUnlock defaults to 0, and both
 * switches default to false.
 */
using GameData;
using LevelGeneration;
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TimedDoorUnlockInfoConfig
    {
        public eLocalZoneIndex DoorIndex { get; set; }
        public LG_LayerType DoorLayer { get; set; }
        public eDimensionIndex DoorDimensionIndex { get; set; }
        public eLocalZoneIndex TerminalZoneIndex { get; set; }
        public LG_LayerType TerminalLayer { get; set; }
        public eDimensionIndex TerminalDimension { get; set; }
        public int TerminalIndex { get; set; }
        public float TimeUntilUnlock { get; set; }
        public bool OpenDoorAfterCompletion { get; set; }
        /// <summary>
        /// SwapNode is set false both here and in the constructor. Only the constructor's
        /// assignment matters, because it runs last.
        /// </summary>
        public bool SwapNode { get; set; } = false;

        public List<EnemyWaveInfo> EnemyWaves = new List<EnemyWaveInfo>();

        public TimedDoorUnlockInfoConfig()
        {
            DoorIndex = eLocalZoneIndex.Zone_0;

            DoorLayer = LG_LayerType.MainLayer;

            DoorDimensionIndex = eDimensionIndex.Reality;

            TerminalZoneIndex = eLocalZoneIndex.Zone_0;

            TerminalLayer = LG_LayerType.MainLayer;

            TerminalDimension = eDimensionIndex.Reality;

            TerminalIndex = 0;

            TimeUntilUnlock = 0;

            OpenDoorAfterCompletion = false;

            SwapNode = false;

            // EnemyWaves is replaced by a new list holding one default EnemyWaveInfo, so a new
            // instance has Count 1.
            EnemyWaves = new List<EnemyWaveInfo>();

            EnemyWaves.Add(new EnemyWaveInfo());
        }
    }
}
