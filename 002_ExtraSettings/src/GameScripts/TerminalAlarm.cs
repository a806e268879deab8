/*
 * Runs a door-control sequence for a security door from a terminal. A command on the main terminal
 * starts a download, then an optional scan, then an optional search for a verification code kept
 * in a log on a second terminal, and finally a door action. Setup wires everything once at build.
 * After that, Update polls each frame: it calls SyncOutput the first time the door command is
 * used, and during the code phase it spawns a wave and runs events. The puzzle-solved callbacks
 * and DoorInfoVerify move the sequence forward. Most steps are queued as terminal output and
 * finished in OnEndOfQueue handlers. Boolean one-shot flags shared by these methods stop steps
 * from repeating, and OnCheckPointReload resets them.
 */
using AK;
using BepInEx.Unity.IL2CPP.Utils;
using ChainedPuzzles;
using CullingSystem;
using ExtraSetting.Managers;
using ExtraSettings.AssetBundleLoaders;
using ExtraSettings.ConfigFiles;
using ExtraSettings.Managers;
using ExtraSettings.Utility;
using GameData;
using GTFO.API;
using GameData;
using Globals;
using GTFO.API.Resources;
using HarmonyLib;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.Injection;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using LevelGeneration;
using LayerManagement;
using Player;
using SNetwork;
using Agents;
using SurvivalModeManagement;
using System;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;
using static ExtraSettings.PluginInfo.PluginSetup;
using Il2CppSystem.Collections.Generic;
using Il2CppSystem.Runtime.Remoting.Messaging;
using ExtraSettings.StructFiles;
using GameEvent;

namespace ExtraSettings.GameScripts
{
    /// <summary>
    /// Holds one door-control sequence for one main terminal. Setup fills the fields, and the
    /// methods below then read them and flip the flags.
    /// </summary>
    public class TerminalAlarm : MonoBehaviour
    {
        public LG_SecurityDoor ConnectedDoor;
        public LG_Zone TargetZone;
        public LG_ComputerTerminal ConnectedTerminal;
        /// <summary>
        /// Terminal whose log holds the code. It is null when no code is needed and is read only on
        /// the code-phase paths.
        /// </summary>
        public LG_ComputerTerminal ConnectedCodeTerminal;
        /// <summary>
        /// Both slots are resolved from the config's numbers by Commands.GetCommandSlot in Setup.
        /// </summary>
        public TERM_Command SpecialCommandSlot;
        public TERM_Command CodeVerificationSlot;
        /// <summary>
        /// These four values go unchanged into Mastermind.TriggerSurvivalWave when the code phase
        /// spawns its wave.
        /// </summary>
        public uint SurvivalSettings;
        public uint SurvivalPopulation;
        public float WaveDelay;
        public SurvivalWaveSpawnType SurvivalSpawnType;
        public bool VerificationCodeNeeded;
        public ChainedPuzzleDataBlock ChainedPuzzleInfo;
        public ChainedPuzzleDataBlock VerifyScanInfo;
        /// <summary>
        /// Each puzzle instance is created in Setup only when its config ID is nonzero, and is
        /// otherwise null. Every use is guarded by the matching UsingChainedPuzzleFor flag.
        /// </summary>
        public ChainedPuzzleInstance MainChainedPuzzle;
        public ChainedPuzzleInstance VerifyChainedPuzzle;
        public bool UsingChainedPuzzleForVerify = false;
        public bool UsingChainedPuzzleForMain = false;
        /// <summary>
        /// The code DoorInfoVerify compares against. It stays null when no code is needed.
        /// </summary>
        public string OverrideCode;
        /// <summary>
        /// Lets Update start SyncOutput. It is cleared after SyncOutput runs, and a reload sets it
        /// again only if the door command is still available.
        /// </summary>
        public bool isFirstTime;
        /// <summary>
        /// Set only by OnCheckPointReload. Update consumes it to print the terminal's header line
        /// again once the game is in the level.
        /// </summary>
        public bool hasBeenReset = false;
        /// <summary>
        /// True from the end of the download or main scan until a door action runs. Update's wave,
        /// event and timer logic runs only while it is set.
        /// </summary>
        public bool RetrievingCodePhase = false;
        public bool SpawnWavesWhileGettingCode = false;
        /// <summary>
        /// One-shot, so each code phase spawns at most one wave.
        /// </summary>
        public bool CanSpawnWave = false;
        /// <summary>
        /// ID of the spawned wave, set only on the master. A value of 0 means no wave is tracked.
        /// </summary>
        public ushort SurvivalWaveEventID = 0;
        /// <summary>
        /// Lets a correct code act on the alarm once. It is cleared by the first correct entry and
        /// by a reload after the command was used.
        /// </summary>
        public bool CanStopWave = false;
        /// <summary>
        /// Set by a reload that rearms the sequence, so the next code phase redraws the timer
        /// banner in Update.
        /// </summary>
        public bool LateGuiUpdate = false;
        /// <summary>
        /// One-shot, so the code-retrieve events fire once per code phase.
        /// </summary>
        public bool CanExecuteEvents = false;
        /// <summary>
        /// Packet carrying OverrideCode, built in Setup when a code is needed.
        /// </summary>
        public PublicStructClass.CodeSyncTerminalAlarm CodeSync;
        public TerminalAlarmSecondaryConfig CurrentData;

        /// <summary>
        /// Called once at build on the main terminal. It adds the door control command and its
        /// scan, and when a code is needed the verify command, its scan and the log holding the
        /// code on codeTerminal. codeTerminal is null when no code is needed.
        /// </summary>
        public void Setup(LG_ComputerTerminal mainTerminal, LG_SecurityDoor door, TerminalAlarmSecondaryConfig data, LG_ComputerTerminal codeTerminal)
        {
            ConnectedTerminal = mainTerminal;
            ConnectedDoor = door;
            CurrentData = data;
            ConnectedCodeTerminal = codeTerminal;
            // The config holds slot numbers; the command slots themselves come from the lookup.
            SpecialCommandSlot = Commands.GetCommandSlot(data.MainCommandSlot);
            CodeVerificationSlot = Commands.GetCommandSlot(data.VerificationCommandSlot);
            SurvivalSettings = data.SurvivalWaveSettings;
            SurvivalPopulation = data.SurvivalWavePopulation;
            WaveDelay = data.SpawnDelay;
            SurvivalSpawnType = data.WaveSpawnType;
            VerificationCodeNeeded = data.needVerificationCode;
            SpawnWavesWhileGettingCode = data.SpawnSurvivalWaveDuringCodePhase;
            // The zone the door leads to is node A of its portal, or node B when SwapNode is set.
            TargetZone = data.SwapNode ? door.Gate.CoursePortal.m_nodeB.m_zone : door.Gate.CoursePortal.m_nodeA.m_zone;
            // Fresh state: the door command has not been used yet, every one-shot is armed, there
            // is no code phase and no header reprint is pending.
            isFirstTime = true;
            CanSpawnWave = true;
            CanStopWave = true;
            CanExecuteEvents = true;
            RetrievingCodePhase = false;
            hasBeenReset = false;

            // OnlyOnce: after a reload OnCheckPointReload reads a removed command as a sequence
            // already used.
            mainTerminal.m_command.AddCommand(SpecialCommandSlot, "DOOR_OVERRIDE", new Localization.LocalizedText { UntranslatedText = string.Format("DOWNLOAD THE OVERRIDE FOR SECDOOR_{0}", door.m_serialNumber) }, TERM_CommandRule.OnlyOnce);

            // A puzzle ID of 0 means no scan for that step.
            UsingChainedPuzzleForMain = data.ChainedPuzzleForMainTerminal != 0;
            if (UsingChainedPuzzleForMain)
            {
                // The instance is placed at the terminal's security scan align point and parented
                // to the terminal's transform.
                ChainedPuzzleInfo = GameDataBlockBase<ChainedPuzzleDataBlock>.GetBlock(data.ChainedPuzzleForMainTerminal);
                MainChainedPuzzle = ChainedPuzzleManager.CreatePuzzleInstance(data.ChainedPuzzleForMainTerminal, mainTerminal.SpawnNode.m_area, mainTerminal.m_wardenObjectiveSecurityScanAlign.position, mainTerminal.transform);
                // The cast to Action is needed to attach a managed method to the game's delegate.
                // When the scan is solved, OnMainChainedPuzzleSolved chooses between the code
                // phase and the door action.
                MainChainedPuzzle.OnPuzzleSolved += (Action)OnMainChainedPuzzleSolved;
            }

            if (VerificationCodeNeeded)
            {
                // A custom code is picked from the seeded session random, so every client picks the
                // same one for the same seed.
                if (data.CustomVerificationCode)
                {
                    OverrideCode = data.CustomVerificationCodes[Builder.SessionSeedRandom.Range(0, data.CustomVerificationCodes.Length, "NO_TAG")];
                }
                else
                {
                    // Without custom codes, the code is a word from the game's serial generator.
                    OverrideCode = SerialGenerator.GetCodeWord();
                }
                CodeSync = new PublicStructClass.CodeSyncTerminalAlarm { VerificationCode = OverrideCode };
                // The log's file name and text both carry the door serial. For example, serial 42
                // gives SECDOOR_42_VERIFICATION.LOG.
                codeTerminal.AddLocalLog(new TerminalLogFileData()
                {
                    FileName = string.Format("SECDOOR_{0}_VERIFICATION.LOG", door.m_serialNumber),
                    FileContent = new()
                    {
                        UntranslatedText = string.Format("THE VERIFICATION CODE FOR SECDOOR_{0} IS {1}", door.m_serialNumber, OverrideCode),
                    }
                }, true);
                // The code is typed on the main terminal; a wrong code may be retried.
                mainTerminal.m_command.AddCommand(CodeVerificationSlot, "DOOR_VERIFY", new Localization.LocalizedText { UntranslatedText = "ENTER THE VERIFICATION CODE FOR THE DOOR OVERRIDE" });

                // As with the main scan, an ID of 0 means the correct code leads straight to the
                // door action.
                UsingChainedPuzzleForVerify = data.ChainedPuzzleForVerification != 0;
                if (UsingChainedPuzzleForVerify)
                {
                    VerifyScanInfo = GameDataBlockBase<ChainedPuzzleDataBlock>.GetBlock(data.ChainedPuzzleForVerification);
                    VerifyChainedPuzzle = ChainedPuzzleManager.CreatePuzzleInstance(data.ChainedPuzzleForVerification, mainTerminal.SpawnNode.m_area, mainTerminal.m_wardenObjectiveSecurityScanAlign.position, mainTerminal.transform);
                    // Solving this scan ends the sequence through FinishDoorSequence.
                    VerifyChainedPuzzle.OnPuzzleSolved += (Action)OnVerifyChainedPuzzleSolved;
                }
            }

            // Update prints this same header line again after a reload.
            mainTerminal.AddLine(string.Format("<color=orange>DOOR CONTROL TERMINAL FOR SECDOOR_{0}</color>", door.m_serialNumber), true);

            // Registers the main terminal in the shared collection. The log line reports the
            // collection's size after this terminal is added.
            SyncingManager.TerminalAlarmCollection.Add(new TerminalAlarmDoorListCollection
            {
                TerminalAlarmMainTerminal = mainTerminal
            });
            PluginSetup.logSource.LogDebug($"Setting up terminal alarm for SECDOOR_{door.m_serialNumber} on TERMINAL_{mainTerminal.m_serialNumber}. Count: {SyncingManager.TerminalAlarmCollection.Count}");
        }

        /// <summary>
        /// The main scan leads to the code phase when a code is needed, otherwise to the door
        /// action.
        /// </summary>
        private void OnMainChainedPuzzleSolved()
        {
            // Shows the objective timer as a banner with only a title naming the code terminal. It
            // then enters the code phase that Update acts on.
            if (VerificationCodeNeeded)
            {
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true, true);
                GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle(string.Format("VERIFICATION CODE NEEDED FROM THE LOGS OF <color=orange>TERMINAL_{0}</color>", ConnectedCodeTerminal.m_serialNumber));
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                RetrievingCodePhase = true;
            }
            else
            {
                FinishDoorSequence();
            }
        }

        /// <summary>
        /// Reached only when a verify scan exists, and DoorInfoVerify activates that scan only
        /// after a correct code.
        /// </summary>
        private void OnVerifyChainedPuzzleSolved()
        {
            FinishDoorSequence();
        }

        /// <summary>
        /// The same door branching as SyncOutput and DoorInfoVerify: Close for an unsolved scan
        /// with an alarm, Lock_Intact for an unsolved scan without one, otherwise Unlock.
        /// </summary>
        private void FinishDoorSequence()
        {
            // On every branch the banner shows first and names the zone of portal node A.
            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", string.Format("<color=red>DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_{0}</color><color=red> UNLOCKED</color>", ConnectedDoor.Gate.CoursePortal.m_nodeA.m_zone.NavInfo.Number), false, 200.0f, 4.5f);
            if (ConnectedDoor.m_locks.ChainedPuzzleToSolve != null && !ConnectedDoor.m_locks.ChainedPuzzleToSolve.IsSolved)
            {
                if (ConnectedDoor.m_locks.ChainedPuzzleToSolve.Data.TriggerAlarmOnActivate)
                {
                    ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Close);
                }
                else
                {
                    ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Lock_Intact);
                }
            }
            else
            {
                ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Unlock);
            }
            // Hides the timer and ends the code phase, so Update stops its code-phase work.
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
            RetrievingCodePhase = false;
        }

        /// <summary>
        /// Restores the sequence after a checkpoint reload. The terminal's replicated
        /// RemovedCommands show whether the door command was already used. If it was, every
        /// one-shot is disarmed and the sequence stays finished; if not, all are rearmed so the
        /// command can start it again. In both cases any tracked wave is stopped, its ID is
        /// cleared, the code phase ends and the timer is hidden.
        /// </summary>
        public void OnCheckPointReload()
        {
            if (ConnectedTerminal.m_stateReplicator.State.RemovedCommands.Contains(SpecialCommandSlot))
            {
                isFirstTime = false;
                // For example, with an ID of 7 from before the reload, the wave is stopped if it
                // is still found, and the ID then goes back to 0 so later lookups skip it.
                if (SurvivalWaveEventID > 0)
                {
                    // A wave the right code already stopped is gone, so TryGetEvent finds nothing.
                    var SurvivalWave = Mastermind.Current.TryGetEvent(SurvivalWaveEventID, out var mMEvent) ? mMEvent.TryCast<SurvivalWave>() : null;
                    if (SurvivalWave != null) SurvivalWave.StopEvent();
                    SurvivalWaveEventID = 0;
                }
                CanExecuteEvents = false;
                CanStopWave = false;
                CanSpawnWave = false;
                RetrievingCodePhase = false;
                // Nothing needs redrawing once the sequence has finished.
                LateGuiUpdate = false;
            }
            else
            {
                isFirstTime = true;
                if (SurvivalWaveEventID > 0)
                {
                    var SurvivalWave = Mastermind.Current.TryGetEvent(SurvivalWaveEventID, out var mMEvent) ? mMEvent.TryCast<SurvivalWave>() : null;
                    if (SurvivalWave != null) SurvivalWave.StopEvent();
                    SurvivalWaveEventID = 0;
                }
                CanExecuteEvents = true;
                CanStopWave = true;
                CanSpawnWave = true;
                RetrievingCodePhase = false;
                // Arms a redraw of the timer banner for the next code phase.
                LateGuiUpdate = true;
            }
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
            // Update prints the header again on the first in-level frame.
            hasBeenReset = true;
            PluginSetup.logSource.LogDebug("TERMINAL ALARM: ONCHECKPOINTRELOAD(): RELOADED");
        }

        /// <summary>
        /// Replaces OverrideCode with the code from a received packet, so DoorInfoVerify on this
        /// machine checks against the packet's code. The first argument is ignored.
        /// </summary>
        public void SyncOverrideCode(ulong _, PublicStructClass.CodeSyncTerminalAlarm Packet)
        {
            OverrideCode = Packet.VerificationCode;
        }

        /// <summary>
        /// Checks a typed code and queues the terminal's response. The match is an exact string
        /// comparison, so case and spacing count. With OverrideCode "ALPHA", typing "alpha" goes to
        /// the warning branch. When no code is needed, OverrideCode is null and no non-null entry
        /// matches.
        /// </summary>
        public void DoorInfoVerify(string enteredCode)
        {
            if (enteredCode == OverrideCode)
            {
                // A wave can be handled only if waves spawn during the code phase, and only on the
                // first correct entry, because both branches clear CanStopWave.
                if (SpawnWavesWhileGettingCode && CanStopWave)
                {
                    if (CurrentData.DisableSurvivalWavesAfterCorrectVerificationInput)
                    {
                        ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Shutting off alarm", 3.0f, TerminalSoundType.None, TerminalSoundType.None);
                        // The wave is stopped only after the queued line finishes, while the
                        // ambient alarm and the terminal's alarm sound stop at once.
                        ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                        {
                            // A wave that is gone, or one this machine never tracked (ID 0 off
                            // the master), is not found.
                            var SurvivalWave = Mastermind.Current.TryGetEvent(SurvivalWaveEventID, out var mMEvent) ? mMEvent.TryCast<SurvivalWave>() : null;
                            if (SurvivalWave != null) SurvivalWave.StopEvent();
                            PluginSetup.logSource.LogDebug("Stopping alarm!");
                        };
                        ElevatorShaftLanding.StopAmbientAlarm();
                        ConnectedTerminal.m_sound.Post(EVENTS.APEX_PUZZLE_STOP_ALARM, true);
                        CanStopWave = false;
                    }
                    else
                    {
                        // When the config keeps waves running, the player sees the shut-off fail,
                        // followed by a warning banner after the queue.
                        ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Shutting off alarm", 3.0f, TerminalSoundType.None, TerminalSoundType.None);
                        ConnectedTerminal.m_command.AddOutput(TerminalLineType.Fail, "Unable to shut off alarm", 1f, TerminalSoundType.None, TerminalSoundType.None);
                        ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                        {
                            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", "<color=red>//ERROR: DEACTIVATION PROTOCOL FAILED:: UNABLE TO SHUTOFF ALARM</color>", false, 200.0f, 5.0f);
                            PluginSetup.logSource.LogDebug("Unable to stop alarm!");
                        };
                        CanStopWave = false;
                    }
                }

                // Queued after any alarm lines, so the alarm response prints first.
                ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Processing verification code", 2.0f, TerminalSoundType.None, TerminalSoundType.None);
                // With a verify scan, the door action waits for OnVerifyChainedPuzzleSolved. The
                // timer is hidden now, and the scan is activated after the queue, on the master
                // only.
                if (UsingChainedPuzzleForVerify)
                {
                    // An alarm scan gets three warning lines first; a silent scan gets a biometric
                    // notice. Both then start the scan the same way.
                    if (VerifyChainedPuzzle.Data.TriggerAlarmOnActivate)
                    {
                        ConnectedTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "WARNING: DETECTING UNKNOWN SOURCE", 1.25f, TerminalSoundType.None, TerminalSoundType.None);
                        ConnectedTerminal.m_command.AddOutputEmptyLine();
                        ConnectedTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "WARNING: UNAUTHORIZED ACCESS", 1.25f, TerminalSoundType.None, TerminalSoundType.None);
                        ConnectedTerminal.m_command.AddOutputEmptyLine();
                        ConnectedTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "WARNING: STARTING ALARM", 1.25f, TerminalSoundType.None, TerminalSoundType.None);
                        ConnectedTerminal.m_command.AddOutputEmptyLine();
                        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                        ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                        {
                            if (SNet.IsMaster)
                            {
                                VerifyChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                            }
                            PluginSetup.logSource.LogDebug("Starting Verification ChainedPuzzle!");
                        };
                    }
                    else
                    {
                        ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Biometric scan required for verification", 2.0f, TerminalSoundType.None, TerminalSoundType.None);
                        ConnectedTerminal.m_command.AddOutputEmptyLine();
                        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                        ConnectedTerminal.m_command.OnEndOfQueue += (Action)(() =>
                        {
                            if (SNet.IsMaster)
                            {
                                VerifyChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                            }
                            PluginSetup.logSource.LogDebug("Starting Verification ChainedPuzzle!");
                        });
                    }
                }
                else
                {
                    // Without a verify scan, the door is handled after the queue, using the same
                    // three-way branching as FinishDoorSequence.
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Verification code processed", 2.0f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutputEmptyLine();

                    if (ConnectedDoor.m_locks.ChainedPuzzleToSolve != null && !ConnectedDoor.m_locks.ChainedPuzzleToSolve.IsSolved)
                    {
                        if (ConnectedDoor.m_locks.ChainedPuzzleToSolve.Data.TriggerAlarmOnActivate)
                        {
                            ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                            {
                                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", string.Format("<color=red>DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_{0}</color><color=red> UNLOCKED</color>", ConnectedDoor.Gate.CoursePortal.m_nodeA.m_zone.NavInfo.Number), false, 200.0f, 4.5f);
                                ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Close);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                                RetrievingCodePhase = false;
                            };
                        }
                        else
                        {
                            ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                            {
                                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", string.Format("<color=red>DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_{0}</color><color=red> UNLOCKED</color>", ConnectedDoor.Gate.CoursePortal.m_nodeA.m_zone.NavInfo.Number), false, 200.0f, 4.5f);
                                ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Lock_Intact);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                                RetrievingCodePhase = false;
                            };
                        }
                    }
                    else
                    {
                        ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                        {
                            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", string.Format("<color=red>DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_{0}</color><color=red> UNLOCKED</color>", ConnectedDoor.Gate.CoursePortal.m_nodeA.m_zone.NavInfo.Number), false, 200.0f, 4.5f);
                            ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Unlock);
                            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                            RetrievingCodePhase = false;
                        };
                    }
                }
            }
            else
            {
                // A wrong code only prints warnings and changes no state, so the code can be
                // entered again.
                ConnectedTerminal.m_command.AddOutput(TerminalLineType.Warning, "INCORRECT VERIFICATION CODE DETECTED", 2.0f, TerminalSoundType.None, TerminalSoundType.None);
                ConnectedTerminal.m_command.AddOutput(TerminalLineType.Warning, "Returning to root...", 2.0f, TerminalSoundType.None, TerminalSoundType.None);
                ConnectedTerminal.m_command.AddOutputEmptyLine();
            }
        }

        /// <summary>
        /// Queues the door command's response and what follows it. With a main scan, the master
        /// activates the scan after the queue. Without one, either the code phase begins or the
        /// door is handled once the queued lines finish. It clears isFirstTime so the command
        /// cannot start it twice.
        /// </summary>
        public void SyncOutput()
        {
            ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Preparing the download", 3.5f, TerminalSoundType.None, TerminalSoundType.None);
            if (UsingChainedPuzzleForMain)
            {
                // An alarm scan gets warning lines before activation; a silent scan gets a
                // biometric notice. Only the master activates the scan in both cases.
                if (MainChainedPuzzle.Data.TriggerAlarmOnActivate)
                {
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "WARNING: TERMINAL ID UNKNOWN", 1.5f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutputEmptyLine();
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "WARNING: BREACH DETECTED", 1.5f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutputEmptyLine();
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "WARNING: STARTING ALARM", 3.5f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutputEmptyLine();
                    ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                    {
                        if (SNet.IsMaster)
                        {
                            MainChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                        }
                        PluginSetup.logSource.LogDebug("Starting ChainedPuzzle");
                    };
                }
                else
                {
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Starting downloaded", 2.0f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.Normal, "Biometric scan needed to progress", 1.5f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutputEmptyLine();
                    ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                    {
                        if (SNet.IsMaster)
                        {
                            MainChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                        }
                        PluginSetup.logSource.LogDebug("Starting ChainedPuzzle");
                    };
                }
            }
            else
            {
                // With no scan and a code needed, the code phase starts when the queue ends, using
                // the same timer banner as OnMainChainedPuzzleSolved.
                if (VerificationCodeNeeded)
                {
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Downloading", 3.5f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutputEmptyLine();
                    ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                    {
                        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true, true);
                        GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle(string.Format("VERIFICATION CODE NEEDED FROM THE LOGS OF <color=orange>TERMINAL_{0}</color>", ConnectedCodeTerminal.m_serialNumber));
                        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                        RetrievingCodePhase = true;
                    };
                }
                else
                {
                    // With no scan and no code, the download goes straight to the door action,
                    // using the same branching as FinishDoorSequence.
                    ConnectedTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Downloading", 3.5f, TerminalSoundType.None, TerminalSoundType.None);
                    ConnectedTerminal.m_command.AddOutputEmptyLine();

                    if (ConnectedDoor.m_locks.ChainedPuzzleToSolve != null && !ConnectedDoor.m_locks.ChainedPuzzleToSolve.IsSolved)
                    {
                        if (ConnectedDoor.m_locks.ChainedPuzzleToSolve.Data.TriggerAlarmOnActivate)
                        {
                            ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                            {
                                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", string.Format("<color=red>DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_{0}</color><color=red> UNLOCKED</color>", ConnectedDoor.Gate.CoursePortal.m_nodeA.m_zone.NavInfo.Number), false, 200.0f, 4.5f);
                                ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Close);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                                RetrievingCodePhase = false;
                            };
                        }
                        else
                        {
                            ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                            {
                                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", string.Format("<color=red>DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_{0}</color><color=red> UNLOCKED</color>", ConnectedDoor.Gate.CoursePortal.m_nodeA.m_zone.NavInfo.Number), false, 200.0f, 4.5f);
                                ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Lock_Intact);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                                RetrievingCodePhase = false;
                            };
                        }
                    }
                    else
                    {
                        ConnectedTerminal.m_command.OnEndOfQueue += (Action)delegate ()
                        {
                            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", string.Format("<color=red>DOWNLOAD FINISHED: DOOR TO</color><color=orange> ZONE_{0}</color><color=red> UNLOCKED</color>", ConnectedDoor.Gate.CoursePortal.m_nodeA.m_zone.NavInfo.Number), false, 200.0f, 4.5f);
                            ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Unlock);
                            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                            RetrievingCodePhase = false;
                        };
                    }
                }
            }
            isFirstTime = false;
        }

        /// <summary>
        /// Polls every frame. It reprints the header after a reload, starts the sequence the first
        /// time the door command is used, and while the code phase lasts it runs the one-shot wave,
        /// sound and events.
        /// </summary>
        public void Update()
        {
            // The in-level check delays the reprint until the reload has returned the game to the
            // level.
            if (hasBeenReset && GameStateManager.CurrentStateName == eGameStateName.InLevel)
            {
                ConnectedTerminal.AddLine(string.Format("<color=orange>DOOR CONTROL TERMINAL FOR SECDOOR_{0}</color>", ConnectedDoor.m_serialNumber), true);
                hasBeenReset = false;
            }
            // All three conditions must hold: a player is at the terminal, the door command has
            // been used, and the sequence has not started. Since isFirstTime is then cleared, this
            // runs once per attempt.
            if (ConnectedTerminal.m_hasInteractingPlayer && ConnectedTerminal.CommandIsUsed(SpecialCommandSlot) && isFirstTime)
            {
                SyncOutput();
                // Sends the terminal's dimension, zone, layer and config index so the terminal can
                // be located. The flags mark this as terminal-alarm output rather than
                // verification output.
                NetworkAPI.InvokeEvent<PublicStructClass.OutputSyncStruct>("Sync_Terminal_Output", new PublicStructClass.OutputSyncStruct()
                {
                    TerminalDimension = (int)ConnectedTerminal.SpawnNode.m_dimension.DimensionIndex,
                    TerminalZoneIndex = (int)ConnectedTerminal.SpawnNode.m_zone.LocalIndex,
                    TerminalLayer = (int)ConnectedTerminal.SpawnNode.m_zone.Layer.m_type,
                    TerminalIndex = CurrentData.MainTerminalIndex,
                    isLightsOnObjective = false,
                    isTerminalAlarm = true,
                    isTimedDoorUnlock = false,
                    isVerificationOutput = false
                });
                isFirstTime = false;
            }

            if (RetrievingCodePhase)
            {
                // Only a reload sets LateGuiUpdate, so the first frame of the next code phase
                // reapplies the timer banner and then clears the flag.
                if (LateGuiUpdate)
                {
                    GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true, true);
                    GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle(string.Format("VERIFICATION CODE NEEDED FROM THE LOGS OF <color=orange>TERMINAL_{0}</color>", ConnectedCodeTerminal.m_serialNumber));
                    GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                    LateGuiUpdate = false;
                }
                // Waves spawn only if the config allows them during the code phase, and only once
                // per phase.
                if (SpawnWavesWhileGettingCode && CanSpawnWave)
                {
                    if (SNet.IsMaster)
                    {
                        // Only the master spawns the wave and records its ID. Other machines keep
                        // the ID at 0.
                        Mastermind.Current.TriggerSurvivalWave(ConnectedTerminal.SpawnNode.m_area.m_courseNode, SurvivalSettings, SurvivalPopulation, out ushort applyID, SurvivalSpawnType, WaveDelay, 2f, true, false, default);
                        SurvivalWaveEventID = applyID;
                    }
                    // The banner and alarm sound play on every machine that reaches this point,
                    // not just the master.
                    GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", "<color=red>//ERROR: UNABLE TO SHUTOFF ALARM</color>", false, 200.0f, 4.5f);
                    ConnectedTerminal.m_sound.Post(EVENTS.APEX_PUZZLE_START_ALARM, true);
                    CanSpawnWave = false;
                }

                if (CanExecuteEvents)
                {
                    // Each configured event is passed with its own enemy wave data. An empty list
                    // runs nothing, but the flag is still cleared.
                    for (int i = 0; i < CurrentData.EventsOnCodeRetrieveStart.Count; i++)
                    {
                        SyncingManager.ConvertAndTriggerEvent(CurrentData.EventsOnCodeRetrieveStart[i], CurrentData.EventsOnCodeRetrieveStart[i].EnemyWaveData);
                    }
                    CanExecuteEvents = false;
                }
            }
        }
    }
}
