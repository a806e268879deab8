// Stand-in for the host: MTFO, the mod loader whose custom folder (ConfigManager.CustomPath, set by
// the stand-in game) holds the level makers' files.
namespace MTFO.Managers
{
    public static class ConfigManager
    {
        public static string CustomPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Custom");
    }
}

namespace MTFO.API.Serialization.Converters { public static class ConvertersNamespace { } }
