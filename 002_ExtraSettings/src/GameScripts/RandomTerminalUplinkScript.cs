/*
 * Turns one terminal into an uplink puzzle of its own. Setup must run first, right after the
 * component is added: it stores the config and terminal, builds and seeds the puzzle, adds the
 * commands and hooks the solve handler. That handler runs the configured events and then posts a
 * solve interaction to the warden objective manager. A checkpoint reset only raises HasBeenReset,
 * and Update prints the header again once the level is running. ShowIPAdress prints the uplink IP
 * on request.
 */
using ExtraSetting.Managers;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using GameData;
using LevelGeneration;
using Localization;
using System;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    /// <summary>
    /// Makes any terminal an uplink puzzle outside the reactor; solving it runs the configured
    /// events and sets the layer's sub objective status.
    /// </summary>
    public class RandomTerminalUplinkScript : MonoBehaviour
    {
        public LG_ComputerTerminal ConnectedTerminal;
        public RandomTerminalUplinkSecondConfig ConnectedData;
        /// <summary>
        /// Raised by OnCheckPointReset and cleared by Update after it prints the header again, so
        /// each reset leads to at most one reprint.
        /// </summary>
        public bool HasBeenReset = false;


        /// <summary>
        /// Any puzzle the terminal already had is replaced by a new one seeded with UplinkSeed.
        /// IsCorrupted is set after the puzzle's own Setup call.
        /// </summary>
        public void Setup(RandomTerminalUplinkSecondConfig UplinkData, LG_ComputerTerminal TargetedTerminal)
        {
            ConnectedData = UplinkData;
            ConnectedTerminal = TargetedTerminal;
            TargetedTerminal.m_isWardenObjective = true;
            TargetedTerminal.UplinkPuzzle = new TerminalUplinkPuzzle();
            TargetedTerminal.UplinkPuzzle.Setup(TargetedTerminal, UplinkData.UplinkSeed);
            TargetedTerminal.UplinkPuzzle.IsCorrupted = UplinkData.isCorruptedUplink;
            // Clears the interaction message and timer, runs the completion events in list order,
            // then moves the terminal's layer to the configured sub objective status.
            TargetedTerminal.UplinkPuzzle.OnPuzzleSolved += (Action)(() =>
            {
                GuiManager.InteractionLayer.MessageVisible = false;
                GuiManager.InteractionLayer.MessageTimerVisible = false;
                // Events run in list order, each with its own EnemyWaveData, before the objective
                // interaction is sent.
                foreach (WardenEventDataConfig eventData in UplinkData.EventsOnUplinkCompete)
                {
                    SyncingManager.ConvertAndTriggerEvent(eventData, eventData.EnemyWaveData);
                }
                // The layer is TerminalLayer from the config, not one read from the terminal, so a
                // config whose layer differs from the terminal's moves that other layer's sub
                // objective.
                WardenObjectiveManager.Current.AttemptInteract(new pWardenObjectiveInteraction
                {
                    type = eWardenObjectiveInteractionType.SolveWardenObjectiveItem,
                    inLayer = UplinkData.TerminalLayer,
                    newSubObj = UplinkData.SubWardenStatusAfterUplink
                });
                PluginSetup.logSource.LogDebug($"Random uplink solved on {TargetedTerminal.PublicName}");
            });

            // The verify command sits in UniqueCommand3, which the ReceiveCommand postfix hands to
            // TerminalUplinkVerify for terminals carrying this script.
            TargetedTerminal.m_command.AddCommand(Commands.UPLINK_CONNECT, "UPLINK_CONNECT", new LocalizedText { UntranslatedText = "ESTABLISH AN EXTERNAL UPLINK CONNECTION" });
            TargetedTerminal.m_command.AddCommand(TERM_Command.UniqueCommand3, "UPLINK_VERIFY", new LocalizedText { UntranslatedText = "VERIFY THE EXTERNAL UPLINK CONNECTION TO BE ABLE TO CONNECT" });
            // Printed once here, and printed again by Update after a checkpoint reset.
            TargetedTerminal.AddLine($"<color=yellow>UPLINK TERMINAL</color>\nUPLINK ID: {TargetedTerminal.UplinkPuzzle.TerminalUplinkIP}");
            PluginSetup.logSource.LogDebug($"Setting up {TargetedTerminal.PublicName} as random uplink terminal. Corrupted: {UplinkData.isCorruptedUplink}");

            // Cleared last so that Update does not print the header a second time right after
            // Setup.
            HasBeenReset = false;
        }

        /// <summary>
        /// Only raises the flag. The header is printed later by Update, once the game state is
        /// InLevel.
        /// </summary>
        public void OnCheckPointReset()
        {
            HasBeenReset = true;
            PluginSetup.logSource.LogDebug("OnCheckPointReset: RandomTerminalUplink");
        }

        public void ShowIPAdress()
        {
            // The IP line is printed in every case except one: the puzzle is connected, past its
            // first round and already solved.
            if (!(ConnectedTerminal.UplinkPuzzle.m_roundIndex > 0 && ConnectedTerminal.UplinkPuzzle.Connected) || !ConnectedTerminal.UplinkPuzzle.Solved)
            {
                ConnectedTerminal.m_command.AddOutput(TerminalLineType.Normal, $"USE IP: <color=orange>{ConnectedTerminal.UplinkPuzzle.TerminalUplinkIP}</color> TO ESTABLISH A CONNECTION");
            }
        }
        public void Update()
        {
            // Waits for the InLevel state so the header prints after the checkpoint load.
            if (HasBeenReset && GameStateManager.CurrentStateName == eGameStateName.InLevel)
            {
                ConnectedTerminal.AddLine($"<color=yellow>UPLINK TERMINAL</color>\nUPLINK ID: {ConnectedTerminal.UplinkPuzzle.TerminalUplinkIP}");
                HasBeenReset = false;
            }
        }
    } // End of class
} // End namespace
