/*
 * Locates a terminal by zone, layer, dimension and index, with a switch for picking a terminal at
 * random, an uplink seed and the password part that is withheld. Defaults are Zone_0, MainLayer,
 * Reality, index 0, seed 0, RandomTerminal false and PasswordParts.Full.
 */
using GameData;
using LevelGeneration;

namespace ExtraSettings.ConfigFiles
{
    public class TerminalReactorInfoConfig
    {
        public eLocalZoneIndex TerminalZoneIndex { get; set; }
        public LG_LayerType TerminalLayerType { get; set; }
        public eDimensionIndex TerminalDimension { get; set; }
        public bool RandomTerminal { get; set; }
        public int TerminalIndex { get; set; }
        public uint TerminalUplinkSeed { get; set; }
        public PasswordParts PasswordPartWithHeld { get; set; }

        public TerminalReactorInfoConfig()
        {
            TerminalZoneIndex = eLocalZoneIndex.Zone_0;

            TerminalLayerType = LG_LayerType.MainLayer;

            TerminalDimension = eDimensionIndex.Reality;

            RandomTerminal = false;

            TerminalIndex = 0;

            TerminalUplinkSeed = 0;

            PasswordPartWithHeld = PasswordParts.Full;
        }
    }
}
