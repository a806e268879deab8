/*
 * Runs a timed repair of a security door from a terminal. Setup adds a one-use repair command and
 * a scan. The first use of the command by an interacting player prints scan output, starts the
 * scan and broadcasts that output. Solving the scan starts a countdown in the objective timer.
 * While it runs, the master triggers the configured enemy waves one per frame until the list is
 * used up. At zero the door is opened or unlocked. A checkpoint reload sets isReset, and the next
 * in-level Update rebuilds the command state, the header and the wave index.
 */
using ChainedPuzzles;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using GameData;
using GTFO.API;
using Il2CppInterop.Runtime;
using LevelGeneration;
using SNetwork;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using ExtraSettings.StructFiles;
using Localization;

namespace ExtraSettings.GameScripts
{
    public class TimedDoorUnlock : MonoBehaviour
    {
        public LG_SecurityDoor ConnectedDoor;
        public LG_ComputerTerminal ConnectedTerminal;
        public List<EnemyWaveInfo> EnemyWavesList;
        public ChainedPuzzleDataBlock ChainedPuzzleData;
        public ChainedPuzzleInstance chainedPuzzleInstance;
        public float TimeUntilUnlock;
        /// <summary>
        /// Only SyncStartTimer and SyncStopTimer change this flag. While it is true and the game is
        /// in level, Update counts down, triggers waves and checks for zero.
        /// </summary>
        public bool TimerisActive = false;
        /// <summary>
        /// True while the scan output has not yet run for the current use of the command. Setup
        /// sets it, and so does a reload that finds the command still present. SyncOutput and
        /// Update clear it.
        /// </summary>
        public bool FirstTimeCommand;
        /// <summary>
        /// The index of the next EnemyWavesList entry to trigger. It goes up by one for each
        /// triggered wave and returns to 0 on a checkpoint reload.
        /// </summary>
        public int CurrentWaveIndex = 0;
        public bool UsingUniqueFive = false;
        public bool OpenDoorOnComplete = false;
        public TERM_Command SelectedCommand;
        /// <summary>
        /// Set by ResetOnCheckPoint. Update clears it after doing the reload work in level.
        /// </summary>
        public bool isReset = false;
        /// <summary>
        /// Sent as TerminalIndex in the output sync packet, along with the terminal's dimension,
        /// layer and zone index.
        /// </summary>
        public int TerminalIndexMain;
        public LG_Zone TargetZone;

        /// <summary>
        /// Ties the terminal to the door: adds the repair command and the scan whose completion
        /// starts the countdown, prints the header, and registers the door for checkpoint reloads.
        /// UseUniqueFive picks UniqueCommand5 for the command, otherwise UniqueCommand4.
        /// </summary>
        public void Setup(LG_SecurityDoor Door, LG_ComputerTerminal Terminal, float TimeToUnlock, List<EnemyWaveInfo> EnemyWaves, int TerminalIndex, bool OpenDoorAfterCompletion, bool SwapNode, bool UseUniqueFive)
        {
            ConnectedDoor = Door;
            ConnectedTerminal = Terminal;
            TimeUntilUnlock = TimeToUnlock;
            EnemyWavesList = EnemyWaves;
            TerminalIndexMain = TerminalIndex;
            OpenDoorOnComplete = OpenDoorAfterCompletion;
            UsingUniqueFive = UseUniqueFive;
            // The zone named in the finish message is node A of the door's portal, or node B when
            // SwapNode is set.
            TargetZone = SwapNode ? Door.Gate.CoursePortal.m_nodeB.m_zone : Door.Gate.CoursePortal.m_nodeA.m_zone;
            // The chosen command is kept so that Update can test CommandIsUsed and RemovedCommands
            // against the same ID.
            SelectedCommand = UsingUniqueFive ? TERM_Command.UniqueCommand5 : TERM_Command.UniqueCommand4;
            // OnlyOnce: after a reload Update checks whether the command is already gone.
            Terminal.m_command.AddCommand(SelectedCommand, $"REPAIR_SECDOOR_{Door.m_serialNumber}", new LocalizedText { UntranslatedText = $"START THE REPAIR PROCEDURE FOR SECDOOR_{Door.m_serialNumber}" }, TERM_CommandRule.OnlyOnce);

            // The config has no puzzle ID, so the scan uses ID 4, the default the other configs use.
            ChainedPuzzleData = GameDataBlockBase<ChainedPuzzleDataBlock>.GetBlock(4);
            chainedPuzzleInstance = ChainedPuzzleManager.CreatePuzzleInstance(4, Terminal.SpawnNode.m_area, Terminal.m_wardenObjectiveSecurityScanAlign.position, Terminal.transform);
            // The countdown starts only from this handler, so the timer cannot run until the scan
            // is solved.
            chainedPuzzleInstance.OnPuzzleSolved += (Action)OnChainedPuzzleSolved;

            // Lets the first use of the command run SyncOutput exactly once.
            FirstTimeCommand = true;
            Terminal.AddLine($"<color=orange>MAINTENANCE CONTROL TERMINAL FOR SECDOOR_{Door.m_serialNumber}</color>");

            // Records the terminal, door, time, waves and open flag in SyncingManager's list. The
            // logged count is the size of the list after the add.
            ExtraSetting.Managers.SyncingManager.TimedDoorsCollection.Add(new ExtraSettings.Managers.TimedUnlockDoorsListCollection
            {
                TimedUnlockDoorTerminal = Terminal,
                TimedSecurityDoor = Door,
                TimedDoorTimer = TimeToUnlock,
                TimedDoorWaveInfo = EnemyWaves,
                TimedDoorOpen = OpenDoorAfterCompletion
            });
            PluginSetup.logSource.LogDebug($"Setting up timed door SECDOOR_{Door.m_serialNumber} on TERMINAL_{Terminal.m_serialNumber}. Count: {ExtraSetting.Managers.SyncingManager.TimedDoorsCollection.Count}");
        }

        #region ResetOnCheckpoint
        /// <summary>
        /// Sets the remaining time to the restored value and hides the timer at once. The command
        /// state, header and wave index are redone only later, by Update, once the game is back in
        /// level.
        /// </summary>
        public void ResetOnCheckPoint(float Time)
        {
            //Reset the other settings, needed for it to work correctly on checkpoint load.
            TimeUntilUnlock = Time;
            SyncStopTimer();
            isReset = true;
            PluginSetup.logSource.LogDebug("RESETONCHECKPOINT CALLED!");
        }

        public void SyncOutput()
        {
            // Queues three progress lines of 1, 1 and 1.3 seconds and then an empty line.
            ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Processing Command", 1);
            ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Biometric Scan Needed", 1);
            ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Preparing Scan", 1.3f);
            ConnectedTerminal.m_command.AddOutputEmptyLine();
            // OnEndOfQueue is assigned rather than added to, so this replaces any earlier handler.
            // The scan activates when the queued lines finish.
            ConnectedTerminal.m_command.OnEndOfQueue = (Action)(() =>
            {
                chainedPuzzleInstance.AttemptInteract(eChainedPuzzleInteraction.Activate);
                PluginSetup.logSource.LogDebug("Starting chainedpuzzle");
            });


            // Clearing the flag stops Update from calling SyncOutput again for the same use of the
            // command.
            FirstTimeCommand = false;
        }

        public void Update()
        {


            if(isReset && (GameStateManager.CurrentStateName == eGameStateName.InLevel))
            {
                // If the command was removed before the checkpoint, it was already used, so its
                // output is not replayed. If it is still present, it can start the scan again.
                if (ConnectedTerminal.m_stateReplicator.State.RemovedCommands.Contains(SelectedCommand))
                {
                    FirstTimeCommand = false;
                }
                else
                {
                    FirstTimeCommand = true;
                }

                // Waves restart from the first entry when the countdown runs again.
                CurrentWaveIndex = 0;

                ConnectedTerminal.AddLine($"<color=orange>MAINTENANCE CONTROL TERMINAL FOR SECDOOR_{ConnectedDoor.m_serialNumber}</color>");
                SyncStopTimer();
                PluginSetup.logSource.LogDebug("ONCHECKPOINTLOADED: TIMEDDOOR LATE SETUP");



                isReset = false;
            }

            // Runs on the machine whose player is at the terminal. It plays the output locally,
            // then sends Sync_Terminal_Output, which locates the terminal by index, dimension,
            // layer and zone and is flagged as timed-door output.
            if (ConnectedTerminal.CommandIsUsed(SelectedCommand) && ConnectedTerminal.m_hasInteractingPlayer && FirstTimeCommand)
            {
                SyncOutput();
                NetworkAPI.InvokeEvent("Sync_Terminal_Output", new PublicStructClass.OutputSyncStruct 
                {
                    TerminalIndex = TerminalIndexMain,
                    TerminalDimension = (int)ConnectedTerminal.SpawnNode.m_dimension.DimensionIndex,
                    TerminalLayer = (int)ConnectedTerminal.SpawnNode.m_zone.Layer.m_type,
                    TerminalZoneIndex = (int)ConnectedTerminal.SpawnNode.m_zone.LocalIndex,
                    isTimedDoorUnlock = true,
                    isTerminalAlarm = false,
                    isLightsOnObjective = false,
                    isVerificationOutput = false
                }, SNet_ChannelType.GameNonCritical);
                FirstTimeCommand = false;
            }

            // Each frame takes deltaTime off the shared field and the local copy.
            if (TimerisActive && GameStateManager.CurrentStateName == eGameStateName.InLevel)
            {
                // Example: with 30 seconds left and a frame of 0.016 seconds, both values become
                // 29.984, and that figure is shown as the timer text.
                float time = TimeUntilUnlock -= 1 * Time.deltaTime;
                GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle("<color=white>TIME UNTIL THE DOOR IS REPAIRED:</color>");
                GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerText(time, time, Color.yellow);

                // Prepare to exit loop when there is no more waveusage
                if (CurrentWaveIndex < EnemyWavesList.Count)
                {
                    // Only the master triggers waves, one entry per frame. With three entries,
                    // indices 0, 1 and 2 fire in the first three counting frames. After that
                    // CurrentWaveIndex equals Count and no more waves start.
                    if (SNet.IsMaster && EnemyWavesList.Count > 0)
                    {
                        // An override spawns the wave in area AreaIndex of the zone found by
                        // dimension, layer and local index. The config must name a zone that
                        // exists and an area index within that zone's areas.
                        if (EnemyWavesList[CurrentWaveIndex].OverrideSpawnZone)
                        {
                            // Override the area the wave will spawn in
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(EnemyWavesList[CurrentWaveIndex].SpawnSettings.DimensionForSpawn, EnemyWavesList[CurrentWaveIndex].SpawnSettings.LayerForSpawn, EnemyWavesList[CurrentWaveIndex].SpawnSettings.ZoneForSpawn, out LG_Zone zoneForSpawn);
                            
                            Mastermind.Current.TriggerSurvivalWave(zoneForSpawn.m_areas[EnemyWavesList[CurrentWaveIndex].SpawnSettings.AreaIndex].m_courseNode, EnemyWavesList[CurrentWaveIndex].SurvivalWaveSettingsID, EnemyWavesList[CurrentWaveIndex].SurvivalWavePopulationID, out ushort mainWave, EnemyWavesList[CurrentWaveIndex].WaveSpawnType, EnemyWavesList[CurrentWaveIndex].Delay);
                            PluginSetup.logSource.LogDebug($"Overriding spawn zone for wave settings: {CurrentWaveIndex}");
                        }
                        else
                        {
                            // Without an override, the wave spawns at the course node of the
                            // terminal's area. It uses the entry's settings, population, spawn
                            // type and delay.
                            Mastermind.Current.TriggerSurvivalWave(ConnectedTerminal.SpawnNode.m_area.m_courseNode, EnemyWavesList[CurrentWaveIndex].SurvivalWaveSettingsID, EnemyWavesList[CurrentWaveIndex].SurvivalWavePopulationID, out ushort mainWave, EnemyWavesList[CurrentWaveIndex].WaveSpawnType, EnemyWavesList[CurrentWaveIndex].Delay);
                        }


                        CurrentWaveIndex++;
                    }
                }

                if (TimeUntilUnlock <= 0)
                {
                    // Stopping the timer first clears TimerisActive, so the countdown, the waves
                    // and this block do not run again on later frames.
                    SyncStopTimer();
                    PluginSetup.logSource.LogDebug("Stopping Timer");

                    // Check if we just need to open or unlock the door.
                    if (OpenDoorOnComplete)
                    {
                        SyncOpenDoor(ConnectedDoor);
                        // The zone number comes from TargetZone, which Setup took from node A or
                        // node B of the door's portal.
                        GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"REPAIR PROCEDURE FINISHED. DOOR TO </color><color=orange>ZONE_{TargetZone.NavInfo.Number} OPENING</color>");
                    }
                    else if (!OpenDoorOnComplete)
                    {
                        SyncUnlockDoor(ConnectedDoor);
                        GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"REPAIR PROCEDURE FINISHED. DOOR TO </color><color=orange>ZONE_{TargetZone.NavInfo.Number} UNLOCKED</color>");
                    }

                    
                }
            }

            if(GameStateManager.CurrentStateName == eGameStateName.AfterLevel)
            {
                // Once the level has ended, the timer is hidden and the countdown stops.
                SyncStopTimer();
            }
        }

        /// <summary>
        /// Does nothing for a door that is open or destroyed. A door still waiting on an unsolved
        /// chained puzzle gets ForceStartAlarm if that puzzle triggers an alarm on activation, and
        /// Generic otherwise. A door with no pending puzzle gets OpenWithoutPower.
        /// </summary>
        public void SyncUnlockDoor(LG_SecurityDoor securityDoor)
        {
            if (securityDoor.LastStatus != eDoorStatus.Open && securityDoor.LastStatus != eDoorStatus.Destroyed)
            {
                if (securityDoor.m_locks.ChainedPuzzleToSolve != null && !securityDoor.m_locks.ChainedPuzzleToSolve.IsSolved)
                {
                    if (securityDoor.m_locks.ChainedPuzzleToSolve.Data.TriggerAlarmOnActivate)
                    {
                        securityDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.ForceStartAlarm);
                    }
                    else
                    {
                        securityDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Generic);
                    }
                }
                else
                {
                    securityDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.OpenWithoutPower);
                }
            }
        }

        /// <summary>
        /// Sends an Open interaction unless the door is already open or destroyed.
        /// </summary>
        public void SyncOpenDoor(LG_SecurityDoor securityDoor)
        {
            if (securityDoor.LastStatus != eDoorStatus.Open && securityDoor.LastStatus != eDoorStatus.Destroyed)
            {
                securityDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Open);
            }
        }

        /// <summary>
        /// With StartTimer false nothing changes. Otherwise the countdown is enabled and the
        /// objective timer and its text are shown.
        /// </summary>
        public void SyncStartTimer(bool StartTimer = true)
        {
            if (StartTimer)
            {
                TimerisActive = true;
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true, true);
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(true);
            }
        }

        /// <summary>
        /// The reverse of SyncStartTimer. It is called by ResetOnCheckPoint, by Update when time
        /// reaches zero, by the reload branch, and after the level ends.
        /// </summary>
        public void SyncStopTimer(bool StopTimer = true)
        {
            if (StopTimer)
            {
                TimerisActive = false;
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, false);
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
            }
        }

        /// <summary>
        /// Subscribed to the scan in Setup. Solving the scan starts the countdown, and with it the
        /// waves.
        /// </summary>
        private void OnChainedPuzzleSolved()
        {
            SyncStartTimer();
            PluginSetup.logSource.LogDebug($"Scan sequence solved: EnemyWaveCount: {EnemyWavesList.Count}");
        }
    }

    #endregion
} // End namespace
