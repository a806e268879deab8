/*
 * Holds a single terminal reference in a settable property and carries no logic.
 */
using ExtraSettings.ConfigFiles;
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Managers
{
    public class LightsOffObjectiveCollection
    {
        public LG_ComputerTerminal LightsOffTerminal { get; set; }
    }
}
