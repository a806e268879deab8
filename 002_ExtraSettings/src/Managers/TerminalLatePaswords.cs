/*
 * Pairs a terminal with a list of zone selection entries and has no behavior of its own.
 */
using ExtraSettings.ConfigFiles;
using LevelGeneration;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Managers
{
    public class TerminalLatePaswords
    {
        public LG_ComputerTerminal Terminal { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so callers can Add entries without creating it
        /// first.
        /// </summary>
        public List<MakeShiftTerminalZoneSelectionData> SelectionData = new List<MakeShiftTerminalZoneSelectionData>();

    }
}
