/*
 * Holds a zone's temperature config together with the LG_Zone it applies to. Setup stores both and
 * writes the zone number and heat level to the debug log.
 */
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using LevelGeneration;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    public class ZoneTemperatureScript : MonoBehaviour
    {
        public TemperatureZoneSecondaryConfig CurrentData;
        public LG_Zone CurrentZone;

        public void Setup(TemperatureZoneSecondaryConfig ZoneInfo, LG_Zone TargetedZone)
        {
            CurrentData = ZoneInfo;
            CurrentZone = TargetedZone;
            // The zone's NavInfo number is the one players see in ZONE_ names.
            PluginSetup.logSource.LogDebug($"ZONE_{TargetedZone.NavInfo.Number} HEAT: {ZoneInfo.HeatLevel}");
        }
    }
}
