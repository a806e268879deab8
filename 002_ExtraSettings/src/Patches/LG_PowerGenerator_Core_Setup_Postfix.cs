/*
 * Harmony postfix on generator setup that appends each generator that finishes Setup to a shared
 * static list. It also holds the static reactor flag that the generator status patch reads.
 */
using ExtraSettings.GameScripts;
using GameData;
using HarmonyLib;
using LevelGeneration;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(LG_PowerGenerator_Core), nameof(LG_PowerGenerator_Core.Setup))]
    public static class LG_PowerGenerator_Core_Setup_Postfix
    {

        /// <summary>
        /// Starts false, and the generator status-change patch does nothing until it is set to
        /// true.
        /// </summary>
        public static bool ReactorActive = false;
        public static void Postfix(LG_PowerGenerator_Core __instance)
        {
            PowerGeneratorsInLevel.Add(__instance);
            
        }

        public static List<LG_PowerGenerator_Core> PowerGeneratorsInLevel = new List< LG_PowerGenerator_Core >();

    }
}
