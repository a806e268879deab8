// Stand-in for the host: BepInEx's part of the stand-in game. It loads the plugin DLLs that sit
// in the game's folder, honours [BepInProcess], creates each [BepInPlugin] class, sets its Log
// and calls Load(). A plugin that fails to load is reported and the others go on.
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;

namespace GTFO;

public static class Chainloader
{
    static readonly ManualLogSource log = new("BepInEx");

    public static List<BasePlugin> Plugins { get; } = new();

    public static void Load(string folder, string processName)
    {
        // Plugins load in ordinal file-name order from this folder alone, and [BepInDependency]
        // plays no part in that order; BepInEx itself sorts plugins so that each one loads after
        // the plugins it depends on.
        foreach (var file in Directory.GetFiles(folder, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
        {
            foreach (var type in PluginTypes(file))
            {
                var info = type.GetCustomAttribute<BepInPlugin>();
                var processes = type.GetCustomAttributes<BepInProcess>().ToList();
                if (processes.Count > 0 && !processes.Any(p => SameProcess(p.ProcessName, processName)))
                {
                    log.LogWarning($"Skipping [{info.Name} {info.Version}]: it runs only in {string.Join(", ", processes.Select(p => p.ProcessName))}");
                    continue;
                }
                log.LogMessage($"Loading [{info.Name} {info.Version}]");
                try
                {
                    var plugin = (BasePlugin)Activator.CreateInstance(type);
                    plugin.Log = new ManualLogSource(info.Name);
                    plugin.Load();
                    Plugins.Add(plugin);
                }
                catch (Exception e)
                {
                    log.LogError($"Error loading [{info.Name} {info.Version}]: {(e as TargetInvocationException)?.InnerException ?? e}");
                }
            }
        }
    }

    static bool SameProcess(string a, string b) =>
        string.Equals(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b), StringComparison.OrdinalIgnoreCase);

    static IEnumerable<Type> PluginTypes(string file)
    {
        Type[] types;
        try
        {
            types = Assembly.LoadFrom(file).GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            types = e.Types.Where(t => t != null).ToArray();
        }
        catch (BadImageFormatException)
        {
            return [];
        }
        return types.Where(t => !t.IsAbstract && typeof(BasePlugin).IsAssignableFrom(t) && t.GetCustomAttribute<BepInPlugin>() != null);
    }
}
