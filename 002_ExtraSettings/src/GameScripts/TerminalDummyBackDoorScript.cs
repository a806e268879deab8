/*
 * Adds a one-use backdoor command to a terminal for one reactor wave and prepares the scans that
 * go with it. Setup stores the terminal, reactor and wave number, adds the command, records the
 * terminal in SyncingManager, creates an activation scan and an optional mid-objective scan at the
 * terminal's scan position, and then calls ConfigureChainedPuzzles. StartChainedPuzzles prints a
 * line and activates the first scan once the terminal's output queue has finished. Solve and
 * SolveCritical both report the backdoor to the reactor through OnRecieveBackdoorCommand.
 */
using ChainedPuzzles;
using ExtraSetting.Managers;
using ExtraSettings.Managers;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using LevelGeneration;
using Localization;
using System;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    public partial class TerminalDummyBackDoorScript : MonoBehaviour
    {
        public LG_ComputerTerminal ConnectedTerminal;
        public LG_WardenObjective_Reactor ConnectedReactor;
        public ChainedPuzzleInstance ChainedPuzzleToActive = null;
        public ChainedPuzzleInstance ChainedPuzzleMidObjective = null;
        public bool CanStartChainedPuzzle = false;
        public int WaveNumberActive;
        public void Setup(LG_ComputerTerminal TargetedTerminal, LG_WardenObjective_Reactor Reactor, int WaveNumber, string Command, string CmdDescription, uint ChainedPuzzleIDToActive, uint ChainedPuzzleIDMidObjective = 0)
        {
            ConnectedTerminal = TargetedTerminal;
            ConnectedReactor = Reactor;
            WaveNumberActive = WaveNumber;
            // The command takes the SPECIAL_LOGIN slot, with the configured name and description,
            // and the OnlyOnce rule.
            TargetedTerminal.m_command.AddCommand(Commands.SPECIAL_LOGIN, Command, new LocalizedText { UntranslatedText = CmdDescription }, TERM_CommandRule.OnlyOnce);
            PluginSetup.logSource.LogDebug($"Setting up {TargetedTerminal.PublicName} for wave: {WaveNumber}");

            // The entry holds only the terminal. The logged count is the size of the list after
            // the add.
            SyncingManager.ReactorBackdoorTerminalsCollection.Add(new ReactorBackDoorListCollection
            {
                ReactorBackdoorTargetedTerminal = TargetedTerminal,
            });
            PluginSetup.logSource.LogDebug($"Detecting a reactor backdoor command! Adding it to the list. Count: {SyncingManager.ReactorBackdoorTerminalsCollection.Count}");

            // Setup ChainedPuzzles
            if(ChainedPuzzleIDToActive == 0)
            {
                // An ID of 0 means no scan is configured, so block 4 is used. For example, ID 0
                // builds scan 4 and ID 12 builds scan 12. Both are placed in the terminal's area
                // at its scan align point.
                ChainedPuzzleToActive = ChainedPuzzleManager.CreatePuzzleInstance(4, TargetedTerminal.SpawnNode.m_area, TargetedTerminal.m_wardenObjectiveSecurityScanAlign.position, TargetedTerminal.transform);
            }
            else
            {
                ChainedPuzzleToActive = ChainedPuzzleManager.CreatePuzzleInstance(ChainedPuzzleIDToActive, TargetedTerminal.SpawnNode.m_area, TargetedTerminal.m_wardenObjectiveSecurityScanAlign.position, TargetedTerminal.transform);
            }
            //Setup MidObjectiveChainedPuzzle
            if (ChainedPuzzleIDMidObjective != 0)
            {
                // The mid-objective scan exists only for a nonzero ID. Otherwise the field is set
                // to null.
                ChainedPuzzleMidObjective = ChainedPuzzleManager.CreatePuzzleInstance(ChainedPuzzleIDMidObjective, TargetedTerminal.SpawnNode.m_area, TargetedTerminal.m_wardenObjectiveSecurityScanAlign.position, TargetedTerminal.transform);
            }
            else
            {
                ChainedPuzzleMidObjective = null;
            }
            // This runs only after both scan fields are assigned, so it sees either the
            // mid-objective instance or null.
            ConfigureChainedPuzzles();
            PluginSetup.logSource.LogDebug($"Setting up BackDoorCommand on TERMINAL_{TargetedTerminal.m_serialNumber}");
        }

        #region ChainedPuzzles
        public void StartChainedPuzzles()
        {
            ConnectedTerminal.m_command.AddOutput(TerminalLineType.Normal, "Starting Biometric Scan", 2.0f);

            // The handler is added with +=, so it runs when the queued output ends, after the
            // two-second "Starting Biometric Scan" line.
            ConnectedTerminal.m_command.OnEndOfQueue += (Action)(() =>
            {
                ChainedPuzzleToActive.AttemptInteract(eChainedPuzzleInteraction.Activate);
                PluginSetup.logSource.LogDebug("Starting ChainedPuzzleToActive");
            });
        }

        private void FinishActivateChainedPuzzle()
        {
            // Requires a mid-objective scan. Setup leaves ChainedPuzzleMidObjective null when its
            // ID is 0.
            ChainedPuzzleMidObjective.AttemptInteract(eChainedPuzzleInteraction.Activate);
            PluginSetup.logSource.LogDebug("Finished Activate ChainedPuzzle : Starting MidObjective ChainedPuzzle");
        }
        private void SolveCritical()
        {
            // Same call as Solve: both tell the reactor patch that the backdoor command for
            // ConnectedReactor is done.
            LG_WardenObjective_Reactor_Update_Postfix.OnRecieveBackdoorCommand(ConnectedReactor);
            PluginSetup.logSource.LogDebug("Finished Backdoor Command");
        }

        private void Solve()
        {
            LG_WardenObjective_Reactor_Update_Postfix.OnRecieveBackdoorCommand(ConnectedReactor);
            PluginSetup.logSource.LogDebug("Finished Backdoor Command");
        }
        #endregion

        public void OnCheckPointReloaded()
        {
        }
    }
}
