using ExtraSettings.ConfigFiles;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using GameData;
using LevelGeneration;
using SNetwork;
using System;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    /// <summary>
    /// Sits on a reactor and holds its custom wave settings. On setup it hands each wave's tasks
    /// (generators, uplinks, backdoor command, terminal gather, corrupted uplinks, HSU inserts) to
    /// the scripts that count them toward that wave.
    /// </summary>
    public class ReactorScriptManager : MonoBehaviour
    {
        public LG_WardenObjective_Reactor ConnectedReactor;
        public CustomReactorEventsFixed CurrentData;

        /// <summary>
        /// Called for every reactor when it is built. Every enabled entry for this level whose
        /// dimension, layer and zone match the reactor's area gets a manager on the reactor.
        /// </summary>
        public static void SetupOnReactor(LG_WardenObjective_Reactor Reactor)
        {
            for (int i = 0; i < CustomReactorEventsConfigSetup.ReactorEventsInfo.Count; i++)
            {
                if (CustomReactorEventsConfigSetup.ReactorEventsInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData && CustomReactorEventsConfigSetup.ReactorEventsInfo[i].internalEnabled)
                {
                    foreach (CustomReactorEventsFixed info in CustomReactorEventsConfigSetup.ReactorEventsInfo[i].ReactorInfos)
                    {
                        // The area is used rather than a spawn node, because the reactors this
                        // plugin places itself only get m_reactorArea.
                        if (Reactor.m_reactorArea.m_courseNode.m_dimension.DimensionIndex == info.ReactorDimension
                            && Reactor.m_reactorArea.m_courseNode.LayerType == info.ReactorLayer
                            && Reactor.m_reactorArea.m_courseNode.m_zone.LocalIndex == info.ReactorZone)
                        {
                            Reactor.gameObject.AddComponent<ReactorScriptManager>().Setup(Reactor, info);
                        }
                    }
                }
            }
        }

        public void Setup(LG_WardenObjective_Reactor Reactor, CustomReactorEventsFixed Data)
        {
            ConnectedReactor = Reactor;
            CurrentData = Data;
            // The generator count and the UniqueCommand1/2/3 branches only respond while this is
            // set. The lobby reset clears it again.
            LG_PowerGenerator_Core_Setup_Postfix.ReactorActive = true;

            for (int i = 0; i < Data.WaveInfo.Count; i++)
            {
                CustomReactorWaveEventsConfig wave = Data.WaveInfo[i];
                // The count helpers read WaveInfo[WaveNumber - 1], so each script gets the 1-based
                // position of its own entry.
                int WaveNumber = i + 1;

                if (wave.PowerReactor)
                {
                    // Every generator set up in the wave's generator zone can take a cell for
                    // this wave.
                    foreach (LG_PowerGenerator_Core core in LG_PowerGenerator_Core_Setup_Postfix.PowerGeneratorsInLevel)
                    {
                        if (core.SpawnNode.m_dimension.DimensionIndex == wave.GeneratorsDimension
                            && core.SpawnNode.LayerType == wave.GeneratorsLayerType
                            && core.SpawnNode.m_zone.LocalIndex == wave.GeneratorsZoneIndex)
                        {
                            core.gameObject.AddComponent<GeneratorReactorScript>().Setup(core, Reactor, WaveNumber);
                        }
                    }
                }

                if (wave.UplinkReactor)
                {
                    foreach (TerminalReactorInfoConfig terminalInfo in wave.TerminalInfo)
                    {
                        LG_ComputerTerminal terminal = GetTerminal(terminalInfo);
                        terminal.gameObject.AddComponent<UplinkTerminalReactorScript>().Setup(terminal, Reactor, terminalInfo.TerminalUplinkSeed, WaveNumber);
                    }
                }

                if (wave.UseBackDoorCommand)
                {
                    LG_ComputerTerminal terminal = GetTerminal(wave.BackdoorCommandInfo);
                    terminal.gameObject.AddComponent<TerminalDummyBackDoorScript>().Setup(terminal, Reactor, WaveNumber, wave.BackDoorCommand, wave.BackDoorCommandDescription, wave.ChainedPuzzleToActivateBackdoorCommand, wave.ChainedPuzzleForMidObjectiveBackdoorCommand);
                }

                if (wave.TerminalGather)
                {
                    foreach (TerminalReactorInfoConfig terminalInfo in wave.GatherTerminalLocation)
                    {
                        LG_ComputerTerminal terminal = GetTerminal(terminalInfo);
                        terminal.gameObject.AddComponent<TerminalGatherReactorCheckScript>().Setup(wave.TerminalGatherDownloadingText, wave.TerminalGatherDownloadCompleteText, wave.TerminalGatherDownloadTime, terminal, Reactor, WaveNumber, wave.TerminalGatherCommand, wave.TerminalGatherCommandHelp);
                    }
                }

                if (wave.CorruptedUplinks)
                {
                    // The locations are read in pairs: the uplink terminal, then the terminal that
                    // receives its codes. The seed comes from the uplink terminal's entry.
                    for (int j = 0; j + 1 < wave.CorruptedUplinkLocations.Count; j += 2)
                    {
                        LG_ComputerTerminal mainTerminal = GetTerminal(wave.CorruptedUplinkLocations[j]);
                        LG_ComputerTerminal receiver = GetTerminal(wave.CorruptedUplinkLocations[j + 1]);
                        mainTerminal.gameObject.AddComponent<CorruptedTerminalDummyScript>().Setup(mainTerminal, receiver, Reactor, WaveNumber, wave.CorruptedUplinkLocations[j].TerminalUplinkSeed);
                    }
                }

                // HSUActivatorInfo is not set by the constructor, so it is null unless the config
                // gives it.
                if (wave.NeedToInsertBigPickupItem && wave.HSUActivatorInfo != null)
                {
                    // HSU_ActivatorIndex counts the activators found in the configured zone.
                    int activatorIndex = 0;
                    foreach (LG_HSUActivator_Core core in UnityEngine.Object.FindObjectsOfType<LG_HSUActivator_Core>())
                    {
                        if (core.SpawnNode.m_dimension.DimensionIndex == wave.HSUActivatorInfo.HSUActivatorDimension
                            && core.SpawnNode.LayerType == wave.HSUActivatorInfo.HSUActivatorLayer
                            && core.SpawnNode.m_zone.LocalIndex == wave.HSUActivatorInfo.HSUActivatorZone)
                        {
                            if (activatorIndex == wave.HSUActivatorInfo.HSU_ActivatorIndex)
                            {
                                core.gameObject.AddComponent<HSUActivatorReactorScript>().Setup(core);
                                // Each HSU that comes out of the activator again counts toward this
                                // wave.
                                core.OnHSUExitSequence += (Action<LG_HSUActivator_Core>)((LG_HSUActivator_Core activator) => OnHSUInserted(WaveNumber));
                                break;
                            }
                            activatorIndex++;
                        }
                    }
                }
            }

            PluginSetup.logSource.LogDebug($"Setting up custom waves on {Reactor.PublicName}. Wave entries: {Data.WaveInfo.Count}");
        }

        /// <summary>
        /// Same pattern as the other task counts: with 2 HSUs needed, the second insert shows 2 / 2
        /// and completes the wave. Only the master verifies.
        /// </summary>
        public void OnHSUInserted(int WaveNumber)
        {
            LG_WardenObjective_Reactor_Update_Postfix.NumberOfHSUInsertsDone++;
            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>HSU INSERTED. HSUS INSERTED: </color><color=orange>{LG_WardenObjective_Reactor_Update_Postfix.NumberOfHSUInsertsDone}" +
                $" / {CurrentData.WaveInfo[WaveNumber - 1].NumberOfInstertedBigPickupItemsNeeded}" +
                $"</color>", false);

            if (LG_WardenObjective_Reactor_Update_Postfix.NumberOfHSUInsertsDone >= CurrentData.WaveInfo[WaveNumber - 1].NumberOfInstertedBigPickupItemsNeeded)
            {
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>ALL HSUS INSERTED</color>", false);
                if (SNet.IsMaster)
                {
                    ConnectedReactor.OnTerminalStartupSequenceVerify();
                }
                LG_WardenObjective_Reactor_Update_Postfix.NumberOfHSUInsertsDone = 0;
            }
        }

        /// <summary>
        /// Picks the terminal by its index in the zone, or from the seeded session random when
        /// RandomTerminal is set, so every client picks the same one for the same seed.
        /// </summary>
        public LG_ComputerTerminal GetTerminal(TerminalReactorInfoConfig Info)
        {
            Builder.CurrentFloor.TryGetZoneByLocalIndex(Info.TerminalDimension, Info.TerminalLayerType, Info.TerminalZoneIndex, out LG_Zone zone);
            if (Info.RandomTerminal)
            {
                return zone.TerminalsSpawnedInZone[Builder.SessionSeedRandom.Range(0, zone.TerminalsSpawnedInZone.Count, "NO_TAG")];
            }
            return zone.TerminalsSpawnedInZone[Info.TerminalIndex];
        }
    }
}
