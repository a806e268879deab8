/*
 * Harmony patch on reactor build completion. Its method is named Prefix, so Harmony runs it before
 * the reactor's own OnBuildDone. The method fills a missing mid-objective puzzle align with the
 * terminal align, then hands the reactor to ReactorScriptManager.SetupOnReactor. The static fields
 * declared here hold shared reactor state, and this method reads or writes none of them.
 */
using Audio;
using ChainedPuzzles;
using ExtraSettings.ConfigFiles;
using ExtraSettings.GameScripts;
using ExtraSettings.PluginInfo;
using HarmonyLib;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using LevelGeneration;
using SNetwork;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(LG_WardenObjective_Reactor), nameof(LG_WardenObjective_Reactor.OnBuildDone))]
    public static class LG_WardenObjective_OnBuildDone_Postfix
    {

        public static LG_WardenObjective_Reactor ConnectedReactor = null;
        public static LG_WardenObjective_Reactor LightsOffReactor = null;
        public static LG_HSUActivator_Core[] HSUCores = null;

        public static int ReactorIndexStatic = 0;

        public static float BackupMalfunctionTimer = 0;

        public static bool ShowTimer = false;

        public static bool StartMalfunction = false;
        public static bool CreateLightCollection = false;


        public static void Prefix(LG_WardenObjective_Reactor __instance)
        {
            // Because this runs before OnBuildDone, code that reads the mid-objective align gets
            // the terminal align instead of null.
            if (__instance.m_chainedPuzzleAlignMidObjective == null)
            {
                __instance.m_chainedPuzzleAlignMidObjective = __instance.m_chainedPuzzleAlign;
                PluginSetup.logSource.LogDebug("Got null MidChainedPuzzleAlarm! Replacing it with Terminal Align!");
            }
            // Reactors listed in the custom reactor events for this level get their wave tasks.
            ReactorScriptManager.SetupOnReactor(__instance);
        }

    }
}
