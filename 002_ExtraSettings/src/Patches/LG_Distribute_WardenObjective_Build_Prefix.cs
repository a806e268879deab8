/*
 * Harmony prefix on warden objective distribution that builds custom reactors once, while a custom
 * reactor setup is active. For each ReactorInfos entry of the selected config it finds the zone by
 * dimension, layer and zone index. It then adds reactor and terminal-item components to the chosen
 * area, picks a floor or mini terminal prefab, and creates three alignment objects placed from
 * config and parented to that area. Finally it runs the reactor's late build job. IsFirstTime
 * gates the whole pass; it is cleared afterwards, so later Build calls skip this work until it is
 * set true again.
 */
using GameData;
using GTFO.API;
using HarmonyLib;
using LevelGeneration;
using SNetwork;
using UnityEngine;
using ExtraSettings.PluginInfo;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(LG_Distribute_WardenObjective), nameof(LG_Distribute_WardenObjective.Build))]
    public static class LG_Distribute_WardenObjective_Build_Prefix
    {
        /// <summary>
        /// Defaults to false, so nothing is built until it is set true; the prefix clears it after
        /// one full pass.
        /// </summary>
        public static bool IsFirstTime;
        public static void Prefix()
        {
            if (Builder_Build_Postfix.CustomReactorActive && IsFirstTime)
            {
                // Each iteration handles one configured reactor of the selected custom reactor
                // entry.
                for (int i = 0; i < ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos.Count; i++)
                {
                    // An entry naming a zone that is not on this floor is skipped.
                    if (!Builder.CurrentFloor.TryGetZoneByLocalIndex(PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].NewReactorDimension,
                             PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].NewReactorLayer, PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].NewReactorZone, out var newReactorZone))
                        continue;
                    // AreaIndex indexes the zone's m_areas. An index out of range throws here,
                    // which stops the loop before IsFirstTime is cleared.
                    LG_WardenObjective_Reactor reactor = newReactorZone.m_areas[PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].AreaIndex].gameObject.AddComponent<LG_WardenObjective_Reactor>();
                    LG_GenericTerminalItem genericSpawn = newReactorZone.m_areas[PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].AreaIndex].gameObject.AddComponent<LG_GenericTerminalItem>();
                    // The terminal item spawns on the chosen area's course node.
                    genericSpawn.SpawnNode = newReactorZone.m_areas[PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].AreaIndex].m_courseNode;
                    reactor.m_terminalItemComp = genericSpawn;
                    reactor.m_reactorArea = newReactorZone.m_areas[PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].AreaIndex];
                    // The floor terminal is the default; isMiniTerminal switches to the mini
                    // prefab.
                    string prefabTerminalName = "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Floor.prefab";
                    if (PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].isMiniTerminal)
                        prefabTerminalName = "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Mini.prefab";
                    reactor.m_terminalPrefab = AssetAPI.GetLoadedAsset(prefabTerminalName).TryCast<GameObject>();
                    // Position and rotation are set before parenting; Unity's parent setter keeps
                    // world placement, so the config values are world-space coordinates.
                    GameObject TerminalAlignOBJ = new GameObject("TerminalAlign");
                    TerminalAlignOBJ.transform.position = PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].TerminalPositionAlign;
                    TerminalAlignOBJ.transform.eulerAngles = PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].TerminalRotationAlign;
                    TerminalAlignOBJ.transform.parent = newReactorZone.m_areas[PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].AreaIndex].transform;
                    reactor.m_terminalAlign = TerminalAlignOBJ.transform;
                    // Only the position is taken from config; this object keeps its default
                    // rotation.
                    GameObject ChainAlignOBJ = new GameObject("ReactorScanAlign");
                    ChainAlignOBJ.transform.position = PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].SequenceStartAlign;
                    reactor.m_chainedPuzzleAlign = ChainAlignOBJ.transform;
                    ChainAlignOBJ.transform.parent = newReactorZone.m_areas[PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].AreaIndex].transform;
                    GameObject MidObjectiveAlignOBJ = new GameObject("MidSequenceAlign");
                    MidObjectiveAlignOBJ.transform.position = PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].MidScanAlign;
                    reactor.m_chainedPuzzleAlignMidObjective = MidObjectiveAlignOBJ.transform;
                    MidObjectiveAlignOBJ.transform.parent = newReactorZone.m_areas[PluginInfo.ReactorInAnyZoneConfigSetup.CustomReactors[Builder_Build_Postfix.CustomReactorIndex].ReactorInfos[i].AreaIndex].transform;
                    // The reactor sound is placed at the terminal alignment point, so it is
                    // created after m_terminalAlign is assigned.
                    reactor.m_sound = new CellSoundPlayer(reactor.m_terminalAlign.position);
                    // Called only after every reactor reference above has been assigned.
                    reactor.OnLateBuildJob();
                    PluginInfo.PluginSetup.logSource.LogDebug(string.Format("Setting up reactor to ZONE_{0}", newReactorZone.NavInfo.Number));
                }
                // Reached only if the loop finishes without throwing.
                IsFirstTime = false;
            }
        }
    }
}
