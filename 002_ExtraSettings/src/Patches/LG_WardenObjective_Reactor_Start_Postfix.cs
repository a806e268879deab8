/*
 * Harmony postfix on reactor Start. When custom reactor placement is active, it scans the reactor
 * entries of the current placement config and destroys this reactor component if any entry sets
 * DestroyReactorComponent.
 */
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using HarmonyLib;
using LevelGeneration;
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(LG_WardenObjective_Reactor), nameof(LG_WardenObjective_Reactor.Start))]
    public static class LG_WardenObjective_Reactor_Start_Postfix
    {
        public static void Postfix(LG_WardenObjective_Reactor __instance)
        {

            if (Builder_Build_Postfix.CustomReactorPlacementActive)
            {
                // The config is chosen by Builder_Build_Postfix.CustomReactorStaticIndex. The loop
                // keeps going after a match, so several flagged entries call Destroy on the same
                // component more than once.
                for (int reactorinfo = 0; reactorinfo < CustomReactorPlacementConfigSetup.CustomReactorInfo[Builder_Build_Postfix.CustomReactorStaticIndex].ReactorInfo.Count; reactorinfo++)
                {

                    //Checking if reactor component should be destroyed
                    if (CustomReactorPlacementConfigSetup.CustomReactorInfo[Builder_Build_Postfix.CustomReactorStaticIndex].ReactorInfo[reactorinfo].DestroyReactorComponent)
                    {
                        // Removes only the reactor component and leaves its GameObject. Unity
                        // defers the actual destruction to the end of the frame.
                        UnityEngine.Object.Destroy(__instance);


                    }
                }

            }
        }
    }
}
