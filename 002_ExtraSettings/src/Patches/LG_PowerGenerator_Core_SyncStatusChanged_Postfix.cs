/*
 * Harmony postfix on a generator's status sync that counts powered generators toward the linked
 * reactor's current wave. It acts only when the reactor flag from the setup patch is set, the
 * generator has a GeneratorReactorScript and the new status is PoweredOn. It then walks the wave
 * entries of the connected reactor's ReactorScriptManager. For every entry whose dimension, layer
 * and zone match the generator's spawn node, it calls UpdateGeneratorCount with the generator's
 * active wave number.
 */
using ExtraSettings.ConfigFiles;
using ExtraSettings.GameScripts;
using HarmonyLib;
using LevelGeneration;
using SNetwork;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(LG_PowerGenerator_Core), nameof(LG_PowerGenerator_Core.SyncStatusChanged))]
    public static class LG_PowerGenerator_Core_SyncStatusChanged_Postfix
    {
        
        public static void Postfix(LG_PowerGenerator_Core __instance, pPowerGeneratorState state)
        {
            if(LG_PowerGenerator_Core_Setup_Postfix.ReactorActive)
            {
                if (__instance.gameObject.GetComponent<GeneratorReactorScript>())
                {
                    if (state.status == ePowerGeneratorStatus.PoweredOn)
                    {
                        foreach (CustomReactorWaveEventsConfig info in __instance.gameObject.GetComponent<GeneratorReactorScript>().ConnectedReactor.gameObject.GetComponent<ReactorScriptManager>().CurrentData.WaveInfo)
                        {
                            // All three location fields must match. If two wave entries name the
                            // same location, this one status change bumps the generator count
                            // twice.
                            if (__instance.SpawnNode.m_dimension.DimensionIndex == info.GeneratorsDimension &&
                                __instance.SpawnNode.LayerType == info.GeneratorsLayerType
                                && __instance.SpawnNode.m_zone.LocalIndex == info.GeneratorsZoneIndex)
                                
                            {
                                LG_WardenObjective_Reactor_Update_Postfix.UpdateGeneratorCount(__instance.GetComponent<GeneratorReactorScript>().ConnectedReactor, __instance.GetComponent<GeneratorReactorScript>().WaveNumberActive);
                            }
                        }
                       
                    }
                }
            }

           

        }
    }
}
