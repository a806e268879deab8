/*
 * Describes one terminal uplink: a terminal located by zone, layer, dimension and a terminal
 * index, plus a corrupted switch, a status for after the uplink, a seed and a list of completion
 * events. The constructor puts one WardenEventDataConfig into that list. That class declares no
 * constructor, so the entry has every property at its type default, including a null
 * EnemyWaveData.
 */
using GameData;
using LevelGeneration;
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class RandomTerminalUplinkSecondConfig
    {
        public eLocalZoneIndex TerminalZone { get; set; }
        public LG_LayerType TerminalLayer { get; set; }
        public eDimensionIndex TerminalDimension { get; set; }
        public int TerminalIndex { get; set; }
        public bool isCorruptedUplink { get; set; }
        public eWardenSubObjectiveStatus SubWardenStatusAfterUplink { get; set; }

        public uint UplinkSeed { get; set; }

        public List<WardenEventDataConfig> EventsOnUplinkCompete = new List<WardenEventDataConfig>();

        public RandomTerminalUplinkSecondConfig()
        {
            TerminalZone = eLocalZoneIndex.Zone_0;

            TerminalLayer = LG_LayerType.MainLayer;

            TerminalDimension = eDimensionIndex.Reality;

            TerminalIndex = 0;

            isCorruptedUplink = false;

            SubWardenStatusAfterUplink = eWardenSubObjectiveStatus.GoToZone;

            UplinkSeed = 0;

            EventsOnUplinkCompete = new List<WardenEventDataConfig>();

            EventsOnUplinkCompete.Add(new WardenEventDataConfig());
        }
    }
}
