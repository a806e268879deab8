using BepInEx;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using BepInEx.Logging;
using SNetwork;
using Player;
using static ExtraSettings.PluginInfo.StartGame_Awake_Postfix;

namespace ExtraSettings.PluginInfo
{
    /// <summary>
    /// The GUID is the plugin's identity to BepInEx, so changing it makes the loader treat this as
    /// a different plugin.
    /// </summary>
    [BepInPlugin("com.Zalrinor.ApparelRemover", "ApparelRemover", "1.0.0")]
    [BepInProcess("GTFO.exe")]
    public class PluginSetup : BasePlugin
    {
        public static ManualLogSource logSource;

        public override void Load()
        {
            logSource = Log;
            //Defines the logSource variable so I can use it anywhere.

            Harmony.CreateAndPatchAll(typeof(StartGame_Awake_Postfix));
            //Applies all patches in the class StartGame_Awake_Postfix, which run after StartMainGame.Awake().
        }
    }

    public static class StartGame_Awake_Postfix
    {

        [HarmonyPatch(typeof(StartMainGame), nameof(StartMainGame.Awake))]
        public static void Postfix()
        {
            // The menu patch is applied only once the main game has woken, so the rundown page
            // type is patched after the game has started.
            Harmony.CreateAndPatchAll(typeof(ApparelRemover.Patches.CM_PageRundown_New_Postfix));
            //When StartMainGame.Awake() is ran, it applies ApparelRemover.Patches.CM_PageRundown_New_Postfix.
        }
    }
}
