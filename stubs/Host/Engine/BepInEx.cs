// Stand-in for the host: the BepInEx types that the plugins use. The stand-in game (stubs/GTFO)
// plays BepInEx's part in loading them.
namespace BepInEx
{
    /// <summary>
    /// The attribute types only store their arguments, and the logger prints to the console.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public string ProcessName { get; }

        public BepInProcess(string ProcessName) => this.ProcessName = ProcessName;
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }

        public ManualLogSource(string sourceName) => SourceName = sourceName;

        /// <summary>
        /// Takes the level as a string and writes straight to standard output, where BepInEx's Log
        /// takes a LogLevel and passes the entry to its log listeners.
        /// </summary>
        public void Log(string level, object data) => Console.WriteLine($"[{level}:{SourceName}] {data}");
        public void LogFatal(object data) => Log("Fatal", data);
        public void LogError(object data) => Log("Error", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogMessage(object data) => Log("Message", data);
        public void LogInfo(object data) => Log("Info", data);
        public void LogDebug(object data) => Log("Debug", data);
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        public BepInEx.Logging.ManualLogSource Log { get; set; }

        public abstract void Load();
    }
}

namespace BepInEx.Unity.IL2CPP.Utils
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>Runs the coroutine on the behaviour; the frames advance it.</summary>
        public static global::UnityEngine.Coroutine StartCoroutine(this global::UnityEngine.MonoBehaviour self, System.Collections.IEnumerator coroutine) =>
            self.StartCoroutine(coroutine);
    }
}

namespace BepInEx.Unity.IL2CPP.UnityEngine
{
    public enum KeyCode
    {
        Alpha8 = 56,
        Alpha9 = 57,
    }

    public static class Input
    {
        /// <summary>The keys held this frame; the stand-in game fills it.</summary>
        public static readonly HashSet<KeyCode> KeysHeld = new();

        public static bool GetKeyInt(KeyCode key) => KeysHeld.Contains(key);
    }
}
