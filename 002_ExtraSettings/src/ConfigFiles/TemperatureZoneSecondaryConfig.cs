using GameData;
using LevelGeneration;

namespace ExtraSettings.ConfigFiles
{
    /// <summary>
    /// Heat level for one zone, chosen by zone index, layer and dimension.
    /// </summary>
    public class TemperatureZoneSecondaryConfig
    {
        public eLocalZoneIndex ZoneIndex { get; set; }
        public LG_LayerType ZoneLayer { get; set; }
        public eDimensionIndex ZoneDimension { get; set; }
        public float HeatLevel { get; set; }

        public TemperatureZoneSecondaryConfig()
        {
            ZoneIndex = eLocalZoneIndex.Zone_0;

            ZoneLayer = LG_LayerType.MainLayer;

            ZoneDimension = eDimensionIndex.Reality;

            HeatLevel = 0;
        }
    }
}
