/*
 * Places a reactor by zone, layer, dimension and area index, with a mini terminal switch and four
 * Vector3 alignments for the terminal's position and rotation, the sequence start and the mid
 * scan. Defaults are Zone_0, MainLayer, Reality, area 0 and isMiniTerminal false.
 */
using GameData;
using LevelGeneration;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class ReactorCustomZoneSecondary
    {
        public eLocalZoneIndex NewReactorZone { get; set; }
        public LG_LayerType NewReactorLayer { get; set; }
        public eDimensionIndex NewReactorDimension { get; set; }
        public int AreaIndex { get; set; }
        public bool isMiniTerminal { get; set; }
        public Vector3 TerminalPositionAlign { get; set; }
        public Vector3 TerminalRotationAlign { get; set; }
        public Vector3 SequenceStartAlign { get; set; }
        public Vector3 MidScanAlign { get; set; }


        public ReactorCustomZoneSecondary()
        {
            NewReactorZone = eLocalZoneIndex.Zone_0;

            NewReactorLayer = LG_LayerType.MainLayer;

            NewReactorDimension = eDimensionIndex.Reality;

            AreaIndex = 0;

            isMiniTerminal = false;

            // All four alignment vectors start at (0, 0, 0), the same value as Vector3.zero, and
            // the constructor builds each one separately.
            TerminalPositionAlign = new Vector3(0, 0, 0);

            TerminalRotationAlign = new Vector3(0, 0, 0);

            SequenceStartAlign = new Vector3(0, 0, 0);

            MidScanAlign = new Vector3(0, 0, 0);
        }
    }
}
