namespace ExtraSettings.ConfigFiles;

/// <summary>
/// Which existing activator prefab a custom HSU activator is copied from.
/// </summary>
public enum ActivatorType
{
    HSUActivator,
    HSUExtractor,
    DataExtractor,
    DataExtractorDataSphere
}
