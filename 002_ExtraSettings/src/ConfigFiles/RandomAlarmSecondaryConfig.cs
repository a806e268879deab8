/*
 * Holds settings for a security door picked by zone index, layer and dimension, with two switches
 * and two arrays of chained puzzle IDs. The constructor leaves both arrays empty rather than null
 * and both switches false, so a new instance changes nothing until its fields are filled.
 */
using GameData;
using LevelGeneration;

namespace ExtraSettings.ConfigFiles
{
    public class RandomAlarmSecondaryConfig
    {
        public bool ChangeCheckpointChainedPuzzle { get; set; }
        public bool RandomCheckpointChainedPuzzle { get; set; }

        public uint[] CheckPointChainedPuzzles = new uint[0];

        public uint[] PossibleChainedPuzzleIDs = new uint[0];

        public eLocalZoneIndex DoorIndex { get; set; }
        public LG_LayerType DoorLayer { get; set; }
        public eDimensionIndex DoorDimension { get; set; }
        public RandomAlarmSecondaryConfig()
        {
            CheckPointChainedPuzzles = new uint[0];

            PossibleChainedPuzzleIDs = new uint[0];

            DoorIndex = eLocalZoneIndex.Zone_0;

            DoorLayer = LG_LayerType.MainLayer;

            DoorDimension = eDimensionIndex.Reality;

            ChangeCheckpointChainedPuzzle = false;

            RandomCheckpointChainedPuzzle = false;
        }
    }
}
