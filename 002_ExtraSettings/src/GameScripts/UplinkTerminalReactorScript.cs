/*
 * Turns a terminal into an uplink terminal tied to one reactor wave. Setup marks the terminal as a
 * warden objective, builds a TerminalUplinkPuzzle from a seed, adds the UPLINK_CONNECT and
 * UPLINK_VERIFY commands, prints a header with the uplink IP, and records the terminal in
 * SyncingManager. Solving the puzzle hides the interaction message and its timer, then reports the
 * wave to the reactor patch through UpdateTerminalCount. After a checkpoint reload, HasBeenReset
 * makes Update print the header again once the game is back in level.
 */
using ChainedPuzzles;
using ExtraSetting.Managers;
using ExtraSettings.ConfigFiles;
using ExtraSettings.Managers;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using LevelGeneration;
using Localization;
using System;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    public class UplinkTerminalReactorScript : MonoBehaviour
    {
        public LG_ComputerTerminal ConnectedTerminal;
        public LG_WardenObjective_Reactor ConnectedReactor;
        /// <summary>
        /// Set by OnCheckPointReload. Update clears it after reprinting the header in level.
        /// </summary>
        public bool HasBeenReset = false;
        public int WaveNumberActive;


        public void Setup(LG_ComputerTerminal TargetedTerminal, LG_WardenObjective_Reactor Reactor, uint TerminalUplinkSeed, int WaveNumber)
        {
            ConnectedTerminal = TargetedTerminal;
            ConnectedReactor = Reactor;
            WaveNumberActive = WaveNumber;
            TargetedTerminal.m_isWardenObjective = true;
            // The puzzle is set up with this terminal and the given seed before any handler or
            // command refers to it, since both read UplinkPuzzle.
            TargetedTerminal.UplinkPuzzle = new TerminalUplinkPuzzle();
            TargetedTerminal.UplinkPuzzle.Setup(TargetedTerminal, TerminalUplinkSeed);
            // The handler captures the Reactor and WaveNumber arguments, not the fields, so it
            // reports the values passed to this Setup call.
            TargetedTerminal.UplinkPuzzle.OnPuzzleSolved += (Action)(() =>
            {
                GuiManager.InteractionLayer.MessageVisible = false;
                GuiManager.InteractionLayer.MessageTimerVisible = false;
                LG_WardenObjective_Reactor_Update_Postfix.UpdateTerminalCount(Reactor, WaveNumber);
            });

            // Unlike the other scripts' commands, these two are added without an OnlyOnce rule
            // argument.
            TargetedTerminal.m_command.AddCommand(Commands.UPLINK_CONNECT, "UPLINK_CONNECT", new LocalizedText { UntranslatedText = "ESTABLISH AN EXTERNAL UPLINK CONNECTION" });
            TargetedTerminal.m_command.AddCommand(Commands.UPLINK_VERIFY, "UPLINK_VERIFY", new LocalizedText { UntranslatedText = "VERIFY THE EXTERNAL UPLINK CONNECTION TO BE ABLE TO CONNECT" });
            TargetedTerminal.AddLine($"<color=yellow>REACTOR UPLINK TERMINAL</color>\nUPLINK ID: {TargetedTerminal.UplinkPuzzle.TerminalUplinkIP}");
            PluginSetup.logSource.LogDebug($"Setting up {TargetedTerminal.PublicName} as uplink terminal for Wave: {WaveNumber}");

            SyncingManager.uplinkReactorTerminalCollections.Add(new UplinkReactorTerminalCollection { UplinkTerminal = ConnectedTerminal });
            PluginSetup.logSource.LogDebug($"UplinkTerminalReactorEvent added to collection. Count: {SyncingManager.uplinkReactorTerminalCollections.Count}");

            HasBeenReset = false;
        }

        public void OnCheckPointReload()
        {
            HasBeenReset = true;
            PluginSetup.logSource.LogDebug("OnCheckPointReload: UplinkReactorTerminalEvent");
        }

        /// <summary>
        /// The IP is printed unless the puzzle is solved and also connected past round 0. In every
        /// other combination the line appears.
        /// </summary>
        public void ShowIPAdress()
        {
            if (!(ConnectedTerminal.UplinkPuzzle.m_roundIndex > 0 && ConnectedTerminal.UplinkPuzzle.Connected) || !ConnectedTerminal.UplinkPuzzle.Solved)
            {
                ConnectedTerminal.m_command.AddOutput(TerminalLineType.Normal, $"USE IP: <color=orange>{ConnectedTerminal.UplinkPuzzle.TerminalUplinkIP}</color> TO ESTABLISH A CONNECTION");
            }
        }
        public void Update()
        {
            // Runs once per reload and only in level, so the header is added again after the
            // terminal's state is restored.
            if (HasBeenReset && GameStateManager.CurrentStateName == eGameStateName.InLevel)
            {
                ConnectedTerminal.AddLine($"<color=yellow>REACTOR UPLINK TERMINAL</color>\nUPLINK ID: {ConnectedTerminal.UplinkPuzzle.TerminalUplinkIP}");
                HasBeenReset = false;
            }
        }
    } // End of class
} // End namespace
