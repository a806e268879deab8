/*
 * Holds a single terminal reference in a settable property and has no behavior.
 */
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Managers
{
    public class ReactorBackDoorListCollection
    {
        public LG_ComputerTerminal ReactorBackdoorTargetedTerminal { get; set; }

    }
}
