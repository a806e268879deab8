/*
 * Links a portal, found by layer, zone and dimension, to a terminal found the same way plus an
 * index. It adds an optional terminal command, a chained puzzle ID and a target dimension and
 * zone. Every location defaults to MainLayer, Zone_0 and Reality, so a default instance puts the
 * portal, the terminal and the target in the same zone and dimension.
 */
using GameData;
using LevelGeneration;

namespace ExtraSettings.ConfigFiles
{
    public class TerminalPortalConfigSecondary
    {
        public LG_LayerType PortalLayerType { get; set; }
        public eLocalZoneIndex PortalZoneIndex { get; set; }
        public eDimensionIndex PortalDimensionIndex { get; set; }
        public LG_LayerType TerminalLayer { get; set; }
        public eLocalZoneIndex TerminalZoneIndex { get; set; }
        public eDimensionIndex TerminalDimensionIndex { get; set; }
        public int TerminalIndex { get; set; }
        /// <summary>
        /// AddTerminalCommand starts false in both the initializer and the constructor, and the
        /// constructor's value wins because it runs later.
        /// </summary>
        public bool AddTerminalCommand { get; set; } = false;
        public string TerminalCommand { get; set; }
        public string TerminalDescription { get; set; }
        public uint ChainedPuzzleID { get; set; }
        public eDimensionIndex TargetedDimensionIndex { get; set; }
        public eLocalZoneIndex TargetedDimensionZoneIndex { get; set; }

        // Default constructor with default values
        public TerminalPortalConfigSecondary()
        {
            PortalLayerType = LG_LayerType.MainLayer;
            PortalZoneIndex = eLocalZoneIndex.Zone_0;
            PortalDimensionIndex = eDimensionIndex.Reality;
            TerminalLayer = LG_LayerType.MainLayer;
            TerminalZoneIndex = eLocalZoneIndex.Zone_0;
            TerminalDimensionIndex = eDimensionIndex.Reality;
            TerminalIndex = 0;
            AddTerminalCommand = false;
            // Command text and description start as empty strings rather than null, and
            // ChainedPuzzleID starts at 4.
            TerminalCommand = "";
            TerminalDescription = "";
            ChainedPuzzleID = 4;
            TargetedDimensionIndex = eDimensionIndex.Reality;
            TargetedDimensionZoneIndex = eLocalZoneIndex.Zone_0;
        }
    }
}
