namespace ExtraSettings.PluginInfo;

/// <summary>
/// Named only by a using static line in SyncingManager; no member is used.
/// </summary>
public static class SyncingConstants
{
}
