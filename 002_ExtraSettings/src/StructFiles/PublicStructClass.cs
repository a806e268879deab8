namespace ExtraSettings.StructFiles;

/// <summary>
/// Holds the network packet structs sent through GTFO.API's NetworkAPI (payloads must be structs).
/// </summary>
public static class PublicStructClass
{
    /// <summary>
    /// Carries no data; receiving the event is the signal itself.
    /// </summary>
    public struct DummyStruct
    {
    }

    public struct BoosterSync
    {
        public int CharacterIndex;
        public int BoosterEffectModifierInt;
        public float BoosterEffectAmount;
    }

    public struct TimeSync
    {
        public bool TimerActive;
        public float Time;
        public int Minutes;
        public int Seconds;
    }

    public struct ElevatorSync
    {
        public bool TimerStarted;
    }

    public struct DoorChangeStruct
    {
        public int DoorDimensionIndex;
        public int DoorLayerType;
        public int DoorZoneIndex;
        public bool CheckPointChanged;
        public int CheckPointID;
        public int ChainedPuzzleID;
    }

    public struct RandomTerminalAlarmSync
    {
        public int TerminalDimension;
        public int TerminalLayerType;
        public int TerminalZoneIndex;
        public int VerificationTerminalDimension;
        public int VerificationTerminalLayerType;
        public int DoorDimension;
        public int DoorLayerType;
        public int DoorZoneIndex;
    }

    public struct LightsOnTerminalObjectiveStruct
    {
        public int TargetedLayer;
    }

    public struct OutputSyncStruct
    {
        public int TerminalDimension;
        public int TerminalLayer;
        public int TerminalZoneIndex;
        public int TerminalIndex;
        public bool isTerminalAlarm;
        public bool isTimedDoorUnlock;
        public bool isLightsOnObjective;
        public bool isVerificationOutput;
    }

    public struct SecurityTokenStruct
    {
        public int DoorZoneIndex;
        public int DoorLayer;
        public int DoorDimensionIndex;
        public int CurrentCount;
        public int CollectedOrbIndex;
    }

    public struct CodeSyncTerminalAlarm
    {
        public string VerificationCode;
    }
}

/// <summary>
/// Holds the hunt objective's kill count packet.
/// </summary>
public static class EnemyCounterSync
{
    public struct EnemySync
    {
        public int LG_Layer;
        public int CounterBeforeIncrease;
    }
}

/// <summary>
/// Named only by a using static line in SyncingManager; no member is used.
/// </summary>
public static class PublicSyncClasses
{
}
