/*
 * Holds one game terminal reference in a settable property and has no behavior of its own.
 */
using ExtraSettings.ConfigFiles;
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Managers
{
    public class CorruptedReactorTerminalCollection
    {
        public LG_ComputerTerminal CorruptedTerminal { get; set; }
    }
}
