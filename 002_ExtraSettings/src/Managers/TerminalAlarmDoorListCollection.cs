/*
 * Holds a single terminal reference in a settable property and has no behavior.
 */
using ExtraSettings.ConfigFiles;
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace ExtraSettings.Managers
{
    public class TerminalAlarmDoorListCollection
    {
        public LG_ComputerTerminal TerminalAlarmMainTerminal { get; set; }

       
    }
}
