namespace ExtraSettings.ConfigFiles;

/// <summary>
/// Which warden objective a custom prefab terminal is set up as.
/// </summary>
public enum eTerminalObjectiveType
{
    UplinkSetup,
    CorruptedUplinkSetup,
    TerminalGatherSetup,
    BackdoorCommandSetup
}
