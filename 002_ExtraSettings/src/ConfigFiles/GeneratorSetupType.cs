namespace ExtraSettings.ConfigFiles;

/// <summary>
/// How a spawned generator is set up: power cell distribution or central generator cluster.
/// </summary>
public enum GeneratorSetupType
{
    DistributePowercell,
    GeneratorClusterGenerator
}
