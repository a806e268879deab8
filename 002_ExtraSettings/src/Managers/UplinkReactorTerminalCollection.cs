/*
 * Holds a single terminal reference in a settable property and has no behavior.
 */
using ExtraSettings.ConfigFiles;
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Managers
{
    public class UplinkReactorTerminalCollection
    {
        public LG_ComputerTerminal UplinkTerminal { get; set; }
    }
}
