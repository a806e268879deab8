namespace ExtraSettings.ConfigFiles;

/// <summary>
/// Whether an oxygen refill station can be used without limit or only AmountofUses times.
/// </summary>
public enum OxygenStationSetupType
{
    InfiniteUses,
    LimitedUses
}
