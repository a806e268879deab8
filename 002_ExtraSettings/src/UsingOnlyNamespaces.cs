// Only a using line names each of these namespaces (PlayerOxygenManager.cs and
// PlayerTemperatureManager.cs: ZoneManagement; TerminalAlarm.cs: Utility and AssetBundleLoaders). A
// namespace needs at least one type to exist, so each holds one empty placeholder.

namespace ExtraSettings.ZoneManagement
{
    internal static class ZoneManagementPlaceholder
    {
    }
}

namespace ExtraSettings.Utility
{
    internal static class UtilityPlaceholder
    {
    }
}

namespace ExtraSettings.AssetBundleLoaders
{
    internal static class AssetBundleLoadersPlaceholder
    {
    }
}
