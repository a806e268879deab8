/*
 * Plain data that pairs a dimension portal with a terminal, the text of a terminal command and its
 * description, a chained puzzle ID, and the dimension and local zone index that go with the
 * command.
 */
using GameData;
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Managers
{
    public class PortalCommandTerminalCollection
    {
        
        public LG_DimensionPortal CommandPortal { get; set; }
        public LG_ComputerTerminal CommandTerminal { get; set; }
        public string TerminalCommand { get; set; }
        public string TerminalCommandDescription { get; set; }
        public uint CommandChainedPuzzleID { get; set; }

        public eDimensionIndex CommandDimensionIndex { get; set; }

        public eLocalZoneIndex CommandDimensionZoneIndex { get; set; }
    }
}
