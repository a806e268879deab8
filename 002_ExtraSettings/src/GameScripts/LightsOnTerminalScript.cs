/*
 * Runs one dark-zone repair terminal. Setup adds the repair command and its scan, and optionally a
 * verification step, then turns the zone's lights off. Update polls each frame. After the repair
 * command is used, it prints the terminal output and broadcasts it with Sync_Terminal_Output. On
 * the master, the scan starts when that output finishes. A solved repair scan either opens a
 * verification phase (a command on another terminal, or a code that TryVerifyRepair checks) or
 * goes straight to EndSequence, which restores the lights and advances the shared objective count.
 * The phase flags are the shared state, and after OnCheckPointReset the next in-level Update
 * rebuilds them from whether the repair command is hidden.
 */
using System;
using AIGraph;
using AK;
using ChainedPuzzles;
using Enemies;
using ExtraSetting.Managers;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using GTFO.API;
using LevelGeneration;
using SNetwork;
using UnityEngine;

namespace ExtraSettings.GameScripts;

public class LightsOnTerminalScript : MonoBehaviour
{

    public LG_ComputerTerminal ConnectedMainTerminal;
    public LG_ComputerTerminal VerificationTerminal;
    public LG_SecurityDoor ConnectedDoor;
    public LG_LightCollection ZoneLightCollection;
    public LightsOnObjectiveSecondaryConfig ConnectedData;
    public ChainedPuzzleInstance MainChainedPuzzle;
    public ChainedPuzzleInstance VerificationChainedPuzzle;
    /// <summary>
    /// Both slots come from Commands.GetCommandSlot using the configured slot numbers. Update reads
    /// the same slots back through CommandIsUsed and CommandIsHidden.
    /// </summary>
    public TERM_Command MainCommandSlot;
    public TERM_Command VerificationCommandSlot;

    /// <summary>
    /// True until the repair output has been printed. SyncOutput and Update clear it, so the output
    /// and its network event fire once per use.
    /// </summary>
    public bool isFirstTime;

    /// <summary>
    /// Set by OnCheckPointReset. The next Update in the InLevel state consumes it and clears it.
    /// </summary>
    public bool HasBeenReset;

    public int NumberOfGeneratorsPowered;

    /// <summary>
    /// Set only when verification is done by a code in the other terminal's log. TryVerifyRepair
    /// compares against it with ordinal string equality, so case matters.
    /// </summary>
    public string OverrideCode;

    /// <summary>
    /// True while the code phase is open. StartCodeRetreival sets it and EndCodeRetrieval clears
    /// it.
    /// </summary>
    public bool NeedVerificationCode;

    /// <summary>
    /// Gates the verify output on the other terminal so it runs once. It starts equal to
    /// VerifyCommandFromOtherTerminal, so with code verification it is false from the start.
    /// </summary>
    public bool isFirstTimeForVerification;

    /// <summary>
    /// Set by EndSequence when the door is locked. Update then applies ZonesAffected and clears it.
    /// OnCheckPointReset also clears it.
    /// </summary>
    public bool RunZoneChangeEvents;

    /// <summary>
    /// True while the verify command on the other terminal is awaited. Together with the
    /// command-used check, it gates SyncVerifyOutput in Update.
    /// </summary>
    public bool isVerificationFromOtherTerminalPhase;

    /// <summary>
    /// Called once at build on the repair terminal of the dark zone. It adds the repair command and
    /// its scan, and, when verification is asked for, the verify command, its scan and the code
    /// log. The zone's lights go off until the repair ends. verificationTerminal is null when the
    /// entry needs no verification.
    /// </summary>
    public void Setup(LG_ComputerTerminal mainTerminal, LightsOnObjectiveSecondaryConfig data, LG_SecurityDoor zoneDoor, LG_ComputerTerminal verificationTerminal)
    {
        ConnectedMainTerminal = mainTerminal;
        ConnectedData = data;
        ConnectedDoor = zoneDoor;
        VerificationTerminal = verificationTerminal;
        // Both slots are looked up even without verification. The verification slot is only used
        // when verificationTerminal is given.
        MainCommandSlot = Commands.GetCommandSlot(data.UniqueCommandSlotNumber);
        VerificationCommandSlot = Commands.GetCommandSlot(data.UniqueCommandSlotForVerification);
        isFirstTime = true;
        // With code verification, or with no verification, this starts false, so the
        // other-terminal branch in Update cannot fire.
        isFirstTimeForVerification = data.VerifyCommandFromOtherTerminal;
        NeedVerificationCode = false;
        isVerificationFromOtherTerminalPhase = false;
        RunZoneChangeEvents = false;
        HasBeenReset = false;

        // The terminal can be moved to another area of its zone. The positions are world values,
        // and the repair scan then belongs to the new area.
        var terminalArea = mainTerminal.SpawnNode.m_area;
        if (data.ChangeTerminalTransformation)
        {
            // NewAreaIndex indexes the zone's area list directly, so it must be a valid index into
            // m_areas.
            terminalArea = mainTerminal.SpawnNode.m_zone.m_areas[data.NewAreaIndex];
            mainTerminal.transform.SetParent(terminalArea.gameObject.transform);
            // position and eulerAngles are world values. Setting them after reparenting places the
            // terminal exactly at the configured pose.
            mainTerminal.transform.position = data.newTerminalPosition;
            mainTerminal.transform.eulerAngles = data.newTerminalRotation;
        }

        // OnlyOnce: after a reset Update reads a hidden main command as a repair already started.
        mainTerminal.m_command.AddCommand(MainCommandSlot, "REPAIR_ZONE", new Localization.LocalizedText { UntranslatedText = $"START THE REPAIR PROCEDURE FOR ZONE_{mainTerminal.SpawnNode.m_zone.NavInfo.Number}" }, TERM_CommandRule.OnlyOnce);
        // The scan-align position is read after any move. The scan is created in terminalArea and
        // parented to the terminal.
        MainChainedPuzzle = ChainedPuzzleManager.CreatePuzzleInstance(data.ChainedPuzzleID, terminalArea, mainTerminal.m_wardenObjectiveSecurityScanAlign.position, mainTerminal.transform);
        // Solving the scan runs OnMainChainedPuzzleSolved, which picks the next phase.
        MainChainedPuzzle.OnPuzzleSolved += (Action)OnMainChainedPuzzleSolved;

        if (verificationTerminal != null)
        {
            if (data.VerifyCommandFromOtherTerminal)
            {
                // The other terminal carries the verify command and its scan.
                verificationTerminal.m_command.AddCommand(VerificationCommandSlot, "VERIFY_REPAIR", new Localization.LocalizedText { UntranslatedText = $"VERIFY THE REPAIR OF ZONE_{mainTerminal.SpawnNode.m_zone.NavInfo.Number}" }, TERM_CommandRule.OnlyOnce);
                VerificationChainedPuzzle = ChainedPuzzleManager.CreatePuzzleInstance(data.VerificationChainedPuzzleID, verificationTerminal.SpawnNode.m_area, verificationTerminal.m_wardenObjectiveSecurityScanAlign.position, verificationTerminal.transform);
            }
            else
            {
                // The code is read from the other terminal's logs and typed on the repair terminal,
                // where the verification scan then starts. The command may be used again after a
                // wrong code.
                OverrideCode = SerialGenerator.GetCodeWord();
                verificationTerminal.AddLocalLog(new GameData.TerminalLogFileData()
                {
                    FileName = $"ZONE_{mainTerminal.SpawnNode.m_zone.NavInfo.Number}_REPAIR_CODE.LOG",
                    FileContent = new()
                    {
                        UntranslatedText = $"THE REPAIR VERIFICATION CODE FOR ZONE_{mainTerminal.SpawnNode.m_zone.NavInfo.Number} IS {OverrideCode}",
                    }
                }, true);
                mainTerminal.m_command.AddCommand(VerificationCommandSlot, "VERIFY_REPAIR", new Localization.LocalizedText { UntranslatedText = "ENTER THE REPAIR VERIFICATION CODE" });
                VerificationChainedPuzzle = ChainedPuzzleManager.CreatePuzzleInstance(data.VerificationChainedPuzzleID, terminalArea, mainTerminal.m_wardenObjectiveSecurityScanAlign.position, mainTerminal.transform);
            }
            // Both verification modes share this handler: it closes whichever phase is open, then
            // runs EndSequence.
            VerificationChainedPuzzle.OnPuzzleSolved += (Action)OnVerificationChainedPuzzleSolved;
        }

        // Intensity 0 turns the lights off. On the newer path only "greater than 0" matters, so
        // 0.5 and 1 both switch the zone's light mode on.
        SwitchModeOnLights(0f);
        mainTerminal.AddLine("<color=yellow>ZONE REPAIR TERMINAL</color>", true);

        // Registers the terminal in the shared list. The count logged below includes every repair
        // terminal set up so far.
        SyncingManager.LightsOffObjectiveCollection.Add(new ExtraSettings.Managers.LightsOffObjectiveCollection
        {
            LightsOffTerminal = mainTerminal
        });
        PluginSetup.logSource.LogDebug($"Setting up zone repair on TERMINAL_{mainTerminal.m_serialNumber}. Count: {SyncingManager.LightsOffObjectiveCollection.Count}");
    }

    /// <summary>
    /// The repair scan leads to the other-terminal verification, the code retrieval, or straight
    /// to the end sequence.
    /// </summary>
    private void OnMainChainedPuzzleSolved()
    {
        // When the config sets both VerifyCommandFromOtherTerminal and NeedVerificationCode, the
        // other-terminal command takes precedence. Setup only created the code log when
        // VerifyCommandFromOtherTerminal is false.
        if (ConnectedData.VerifyCommandFromOtherTerminal)
        {
            StartCommandVerifyFromOtherTerminal();
        }
        else if (ConnectedData.NeedVerificationCode)
        {
            StartCodeRetreival();
        }
        else
        {
            EndSequence();
        }
    }

    /// <summary>
    /// Hides the objective banner that both verification phases show, clears their flags, then
    /// finishes the repair.
    /// </summary>
    private void OnVerificationChainedPuzzleSolved()
    {
        EndCodeRetrieval();
        EndSequence();
    }

    /// <summary>
    /// Sets the zone's lights. Old behaviour changes the intensity of each light active in the
    /// hierarchy, across every course node of the terminal's zone; inactive lights keep their
    /// value. Otherwise the intensity is reduced to on or off and passed to the environment state
    /// manager for the zone's global index.
    /// </summary>
    public void SwitchModeOnLights(float Intensity)
    {
        if (ConnectedData.UseOldBehaviour)
        {
            for (var i = 0; i < ConnectedMainTerminal.SpawnNode.m_zone.m_courseNodes.Count; i++)
            {
                if (ConnectedMainTerminal.SpawnNode.m_zone.m_courseNodes[i].m_lightsInNode != null)
                    foreach (var LGLight in ConnectedMainTerminal.SpawnNode.m_zone.m_courseNodes[i].m_lightsInNode)
                    {
                        if (LGLight.gameObject.activeInHierarchy)
                        {
                            LGLight.ChangeIntensity(Intensity);
                        }
                    }
            }
        }
        else
        {
            var zIndex = new GlobalZoneIndex(ConnectedMainTerminal.SpawnNode.m_zone.DimensionIndex,
                ConnectedMainTerminal.SpawnNode.m_zone.Layer.m_type,
                ConnectedMainTerminal.SpawnNode.m_zone.LocalIndex);

            EnvironmentStateManager.AttemptSetExpeditionLightModeInZone(zIndex, Intensity > 0f, new pLightSequenceData());
        }
    }

    /// <summary>
    /// Runs on each peer where the solve callback fires. It triggers the end events in list order,
    /// can close and lock the security door, plays the lights-on sound and sets the lights to
    /// NewLightIntensityOnRepair. Only the master raises the objective count: it does so locally,
    /// then sends the same struct to the other peers.
    /// </summary>
    public void EndSequence()
    {
        PluginSetup.logSource.LogError("starting zone repair end sequence");
        if (ConnectedData.EventsOnEndSequence.Count > 0)
        {
            for (int i = 0; i < ConnectedData.EventsOnEndSequence.Count; i++)
            {
                SyncingManager.ConvertAndTriggerEvent(ConnectedData.EventsOnEndSequence[i],
                    ConnectedData.EventsOnEndSequence[i].EnemyWaveData);
            }
        }

        if (ConnectedData.CloseAndLockSecurityDoor)
        {
            ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Close);
            ConnectedDoor.m_locks.DoorCanInteract -= new Func<bool>(() => { return ConnectedDoor.InteractionAllowed; });
            // The added handler answers false to the door's interaction check, which keeps the
            // closed door from being operated.
            ConnectedDoor.m_locks.DoorCanInteract += new Func<bool>(() => { return false; });
            var state = ConnectedDoor.m_sync.GetCurrentSyncState();
            // hasBeenOpenedDuringGame is cleared, and the state is applied without being sent, so
            // the door counts as never opened on this peer.
            state.hasBeenOpenedDuringGame = false;
            ConnectedDoor.m_sync.SetStateUnsynced(state);
            // The changes to the affected zones are deferred to the next Update.
            RunZoneChangeEvents = true;
            PluginSetup.logSource.LogDebug("Setting up to close the door");
        }

        ConnectedMainTerminal.m_sound.Post(EVENTS.LIGHTS_ON_INTENSITY_4, true);

        SwitchModeOnLights(ConnectedData.NewLightIntensityOnRepair);

        if (SNet.IsMaster)
        {
            SyncingManager.IncreaseTerminalPowerZoneIndex(0uL,
                new PublicStructClass.LightsOnTerminalObjectiveStruct
                {
                    TargetedLayer = (int)CustomLightsOnObjectiveConfigSetup.LightsOnInfo[ExtraSettings.Patches.Builder_BuildDone_Postfix.LightsOffStaticIndex].TargetedObjectiveLayer
                });

            NetworkAPI.InvokeEvent("Lights_On_Objective_Sync", new PublicStructClass.LightsOnTerminalObjectiveStruct
            {
                TargetedLayer = (int)CustomLightsOnObjectiveConfigSetup.LightsOnInfo[ExtraSettings.Patches.Builder_BuildDone_Postfix.LightsOffStaticIndex].TargetedObjectiveLayer
            }, SNet_ChannelType.GameNonCritical);
        }
    }

    /// <summary>
    /// Opens the code phase. It shows the objective timer as a title-only banner naming the log
    /// terminal, runs the code-start events, and sets NeedVerificationCode, which Update reads
    /// after a reset. It needs VerificationTerminal to be set.
    /// </summary>
    public void StartCodeRetreival()
    {
        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true, true);
        GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle($"VERIFICATION CODE NEEDED FROM THE LOGS OF <color=orange>TERMINAL_{VerificationTerminal.m_serialNumber}</color>");
        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
        if (ConnectedData.EventsOnVerifyCodeStart.Count > 0)
        {
            for (int i = 0; i < ConnectedData.EventsOnVerifyCodeStart.Count; i++)
            {
                SyncingManager.ConvertAndTriggerEvent(ConnectedData.EventsOnVerifyCodeStart[i],
                    ConnectedData.EventsOnVerifyCodeStart[i].EnemyWaveData);
            }
        }

        NeedVerificationCode = true;
    }

    /// <summary>
    /// Prints the repair command's reply on the main terminal. The scan activation is queued on
    /// OnEndOfQueue so it follows the text, and it runs only on the master, so other peers only
    /// show the output. TriggerAlarmOnActivate chooses the breach warnings over the biometric-scan
    /// text.
    /// </summary>
    public void SyncOutput()
    {
        ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Processing command", 2.5f);
        if (MainChainedPuzzle.Data.TriggerAlarmOnActivate)
        {
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.Fail, "WARNING: BREACH DETECTED!", 2.5f);
            ConnectedMainTerminal.m_command.AddOutputEmptyLine();
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.Fail, "WARNING: BREACH DETECTED!", 2.5f);
            ConnectedMainTerminal.m_command.AddOutputEmptyLine();
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.Fail, "WARNING: STARTING ALARM!", 2.5f);
            ConnectedMainTerminal.m_command.AddOutputEmptyLine();
            ConnectedMainTerminal.m_command.OnEndOfQueue += (Action)(() =>
            {
                if (SNet.IsMaster)
                {
                    MainChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                }
                PluginSetup.logSource.LogDebug("Starting mainpuzzle alarm");
            });
        }
        else
        {
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitNoDone, "Biometric scan needed", 2.5f);
            ConnectedMainTerminal.m_command.AddOutputEmptyLine();
            ConnectedMainTerminal.m_command.OnEndOfQueue += (Action)(() =>
            {
                if (SNet.IsMaster)
                {
                    MainChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                }
                PluginSetup.logSource.LogDebug("Starting mainpuzzle scan");
            });
        }

        isFirstTime = false;
    }

    /// <summary>
    /// On a match, queues the acceptance lines and, on the master, starts the verification scan
    /// when the output ends. On a mismatch it only prints the rejection lines. NeedVerificationCode
    /// stays set, so another code can be tried.
    /// </summary>
    public void TryVerifyRepair(string enteredCode)
    {
        if (enteredCode == OverrideCode)
        {
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Processing verification code", 2f);
            if (VerificationChainedPuzzle.Data.TriggerAlarmOnActivate)
            {
                ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Verification code accepted!", 2f);
                ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.Fail, "Verification process corrupted", 2f);
                ConnectedMainTerminal.m_command.AddOutputEmptyLine();
                ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.Fail, "Starting alarm", 2f);
                ConnectedMainTerminal.m_command.OnEndOfQueue += (Action)(() =>
                {
                    if (SNet.IsMaster)
                    {
                        VerificationChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                    }
                    PluginSetup.logSource.LogDebug("Starting verification alarm");
                });
            }
            else
            {
                ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Verification code accepted!", 2f);
                ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "Biometric scan needed to progress", 2f);
                ConnectedMainTerminal.m_command.AddOutputEmptyLine();
                ConnectedMainTerminal.m_command.OnEndOfQueue += (Action)(() =>
                {
                    if (SNet.IsMaster)
                    {
                        VerificationChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                    }
                    PluginSetup.logSource.LogDebug("Starting verification scan");
                });
            }
        }
        else
        {
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Processing verification code", 2f);
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "Incorrect verification code detected", 2f);
            ConnectedMainTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitDone, "Returning to root...", 2.5f);
            ConnectedMainTerminal.m_command.AddOutputEmptyLine();
        }
    }

    /// <summary>
    /// Counterpart of SyncOutput for the other terminal. It prints on VerificationTerminal and, on
    /// the master, activates the verification scan at the end of that terminal's queue.
    /// </summary>
    public void SyncVerifyOutput()
    {
        VerificationTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Preparing to verify", 1.5f);
        if (VerificationChainedPuzzle.Data.TriggerAlarmOnActivate)
        {
            VerificationTerminal.m_command.AddOutput(TerminalLineType.Fail, "Verification process corrupted", 2f);
            VerificationTerminal.m_command.AddOutputEmptyLine();
            VerificationTerminal.m_command.AddOutput(TerminalLineType.Fail, "Starting alarm", 2f);
            VerificationTerminal.m_command.AddOutputEmptyLine();
            VerificationTerminal.m_command.OnEndOfQueue += (Action)(() =>
            {
                if (SNet.IsMaster)
                {
                    VerificationChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                }
                PluginSetup.logSource.LogDebug("Starting verification alarm");
            });
        }
        else
        {
            VerificationTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, "Verification process complete", 2f);
            VerificationTerminal.m_command.AddOutput(TerminalLineType.SpinningWaitNoDone, "Biometric scan needed to progress", 2f);
            VerificationTerminal.m_command.AddOutputEmptyLine();
            VerificationTerminal.m_command.OnEndOfQueue += (Action)(() =>
            {
                if (SNet.IsMaster)
                {
                    VerificationChainedPuzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
                }
                PluginSetup.logSource.LogDebug("Starting verification scan");
            });
        }

        isFirstTimeForVerification = false;
    }

    /// <summary>
    /// Opens the other-terminal phase: a title-only timer banner, the configured events, then the
    /// flag that lets Update react to the verify command.
    /// </summary>
    public void StartCommandVerifyFromOtherTerminal()
    {
        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true, true);
        GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle($"VERIFICATION NEEDED FROM <color=orange>TERMINAL_{VerificationTerminal.m_serialNumber}</color>");
        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
        if (ConnectedData.EventsOnOtherTerminalVerifySequence.Count > 0)
        {
            for (int i = 0; i < ConnectedData.EventsOnOtherTerminalVerifySequence.Count; i++)
            {
                SyncingManager.ConvertAndTriggerEvent(ConnectedData.EventsOnOtherTerminalVerifySequence[i],
                    ConnectedData.EventsOnOtherTerminalVerifySequence[i].EnemyWaveData);
            }
        }

        isVerificationFromOtherTerminalPhase = true;
    }

    /// <summary>
    /// Hides the banner and clears both phase flags, whichever verification mode was used.
    /// </summary>
    public void EndCodeRetrieval()
    {
        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
        GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
        NeedVerificationCode = false;
        isVerificationFromOtherTerminalPhase = false;
    }

    /// <summary>
    /// Only marks the reset. The restore waits until Update sees the game state back in InLevel.
    /// </summary>
    public void OnCheckPointReset()
    {
        RunZoneChangeEvents = false;
        HasBeenReset = true;
        PluginSetup.logSource.LogDebug("OnCheckpointReset: LightsOffTerminal");
    }

    /// <summary>
    /// In order, handles: the one-time restore after a reset, the first use of the repair command,
    /// the first use of the other-terminal verify command, and the deferred zone changes from
    /// EndSequence.
    /// </summary>
    public void Update()
    {
        if (HasBeenReset && GameStateManager.CurrentStateName == eGameStateName.InLevel)
        {
            // Rebuilds the objective subtext: the custom message, then the count of lights-off
            // objectives over the amount needed, for example "MESSAGE 1 / 3".
            if (CustomLightsOnObjectiveConfigSetup.LightsOnInfo[ExtraSettings.Patches.Builder_BuildDone_Postfix.LightsOffStaticIndex].HaveCustomProgressionMessage)
                GuiManager.PlayerLayer.WardenObjectives.SetCustomSubText(
            (Func<string>)(() => ""),
            (Func<string>)(() =>
                $"{CustomLightsOnObjectiveConfigSetup.LightsOnInfo[ExtraSettings.Patches.Builder_BuildDone_Postfix.LightsOffStaticIndex].CustomProgressionMessage} <color=orange>{ExtraSettings.Patches.Builder_BuildDone_Postfix.NumberOfLightsOffObjective}</color> / <color=orange>{CustomLightsOnObjectiveConfigSetup.LightsOnInfo[ExtraSettings.Patches.Builder_BuildDone_Postfix.LightsOffStaticIndex].ObjectiveAmountNeeded}</color>"
            )
        );
            
            // A hidden repair command means it was used before the reset. Phase flags survive the
            // reset, so with neither flag set the repair counts as done and the lights return to
            // the repaired intensity.
            if (ConnectedMainTerminal.CommandIsHidden(MainCommandSlot) && !isVerificationFromOtherTerminalPhase && !NeedVerificationCode)
            {
                isFirstTime = false;
                isFirstTimeForVerification = false;
                isVerificationFromOtherTerminalPhase = false;
                NeedVerificationCode = false;
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                SwitchModeOnLights(ConnectedData.NewLightIntensityOnRepair);
                PluginSetup.logSource.LogDebug("Zone Does Not Need To Be Reset!");
            }
            else if (ConnectedMainTerminal.CommandIsHidden(MainCommandSlot) && isVerificationFromOtherTerminalPhase &&
                     !NeedVerificationCode)
            {
                isFirstTime = false;
                StartCommandVerifyFromOtherTerminal();
                SwitchModeOnLights(0f);
                PluginSetup.logSource.LogDebug("Zone repair has been started! Setting back to state");
            }
            else if (ConnectedMainTerminal.CommandIsHidden(MainCommandSlot) && !isVerificationFromOtherTerminalPhase &&
                     NeedVerificationCode)
            {
                isFirstTime = false;
                StartCodeRetreival();
                SwitchModeOnLights(0f);
                PluginSetup.logSource.LogDebug("Zone repair has been started! Setting back to state");
            }
            else
            {
                // Reached when the repair is not yet used, or when both phase flags are set. Every
                // flag returns to its Setup value and the lights go off.
                isFirstTime = true;
                isFirstTimeForVerification = ConnectedData.VerifyCommandFromOtherTerminal;
                isVerificationFromOtherTerminalPhase = false;
                NeedVerificationCode = false;
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                SwitchModeOnLights(0f);
            }

            ConnectedMainTerminal.AddLine("<color=yellow>ZONE REPAIR TERMINAL</color>", true);
            // Cleared last, so the restore runs once per reset.
            HasBeenReset = false;
        }

        // Fires once per use, when the command is used while a player is interacting with the
        // terminal. The event carries the terminal's dimension, zone, layer and repair index to
        // identify it.
        if (ConnectedMainTerminal.CommandIsUsed(MainCommandSlot) && ConnectedMainTerminal.m_hasInteractingPlayer &&
            isFirstTime)
        {
            SyncOutput();
            NetworkAPI.InvokeEvent("Sync_Terminal_Output", new PublicStructClass.OutputSyncStruct
            {
                TerminalDimension = (int)ConnectedMainTerminal.SpawnNode.m_dimension.DimensionIndex,
                TerminalZoneIndex = (int)ConnectedMainTerminal.SpawnNode.m_zone.LocalIndex,
                TerminalLayer = (int)ConnectedMainTerminal.SpawnNode.m_zone.Layer.m_type,
                TerminalIndex = ConnectedData.TerminalRepairIndex,
                isLightsOnObjective = true,
                isTerminalAlarm = false,
                isTimedDoorUnlock = false,
                isVerificationOutput = false
            }, SNet_ChannelType.GameNonCritical);
            isFirstTime = false;
        }

        if (VerificationTerminal != null)
        {
            if (VerificationTerminal.CommandIsUsed(VerificationCommandSlot) &&
                VerificationTerminal.m_hasInteractingPlayer && isFirstTimeForVerification &&
                isVerificationFromOtherTerminalPhase)
            {
                SyncVerifyOutput();
                // The struct still names the main terminal and its repair index.
                // isVerificationOutput marks this as the verify output.
                NetworkAPI.InvokeEvent("Sync_Terminal_Output", new PublicStructClass.OutputSyncStruct
                {
                    TerminalDimension = (int)ConnectedMainTerminal.SpawnNode.m_dimension.DimensionIndex,
                    TerminalZoneIndex = (int)ConnectedMainTerminal.SpawnNode.m_zone.LocalIndex,
                    TerminalLayer = (int)ConnectedMainTerminal.SpawnNode.m_zone.Layer.m_type,
                    TerminalIndex = ConnectedData.TerminalRepairIndex,
                    isLightsOnObjective = true,
                    isTerminalAlarm = false,
                    isTimedDoorUnlock = false,
                    isVerificationOutput = true
                }, SNet_ChannelType.GameNonCritical);
                isFirstTimeForVerification = false;
            }
        }

        // Applies the zone changes once after EndSequence has closed the door.
        if (RunZoneChangeEvents)
        {
            if (ConnectedData.ZonesAffected.Count > 0)
            {
                for (int u = 0; u < ConnectedData.ZonesAffected.Count; u++)
                {
                    // An affected zone that is not on this floor is skipped.
                    if (!Builder.CurrentFloor.TryGetZoneByLocalIndex(ConnectedData.ZonesAffected[u].ZoneDimension, ConnectedData.ZonesAffected[u].ZoneLayer, ConnectedData.ZonesAffected[u].ZoneIndex, out LG_Zone zoneToAffect))
                        continue;
                    if (zoneToAffect.m_sourceGate != null)
                    {
                        // The affected zone's entry gate is made non-traversable and marked as not
                        // opened during play.
                        zoneToAffect.m_sourceGate.IsTraversable = false;
                        zoneToAffect.m_sourceGate.HasBeenOpenedDuringPlay = false;
                    }
                    if (ConnectedData.ZonesAffected[u].DespawnEnemiesIfAny)
                    {
                        foreach (AIG_CourseNode courseNode in zoneToAffect.m_courseNodes)
                        {
                            if (courseNode.m_enemiesInNode.Count > 0)
                            {
                                for (var j = 0; j < courseNode.m_enemiesInNode.Count; j++)
                                {
                                    // Enemies that are hibernating or path-moving are kept. All
                                    // others in the zone's course nodes are despawned.
                                    if (courseNode.m_enemiesInNode[j].Locomotion.CurrentStateEnum !=
                                        ES_StateEnum.Hibernate && (courseNode.m_enemiesInNode[j].Locomotion
                                            .CurrentStateEnum != ES_StateEnum.PathMove))
                                    {
                                        courseNode.m_enemiesInNode[j].m_replicator.Despawn();
                                    }
                                }
                            }
                        }
                    }
                }

                // Cleared only inside the count check. With an empty ZonesAffected, the flag stays
                // set and this block does nothing each frame.
                RunZoneChangeEvents = false;
            }
        }
    }
}
