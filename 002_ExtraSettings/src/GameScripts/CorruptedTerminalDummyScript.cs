/*
 * Turns a terminal into a corrupted reactor uplink terminal, paired with a receiver terminal and
 * tied to a reactor wave. Setup builds the uplink puzzle, adds the UPLINK_CONNECT and
 * UPLINK_VERIFY commands, links the two terminals both ways and registers the terminal with
 * SyncingManager. After a checkpoint load, OnCheckPointLoaded flags a reset, and Update prints the
 * terminal header again once the game is back in level.
 */
using System;
using UnityEngine;
using LevelGeneration;
using ExtraSettings.PluginInfo;
using GameData;
using Localization;
using ExtraSettings.Patches;
using ExtraSettings.Managers;
using ExtraSetting.Managers;
using Il2CppInterop.Runtime.Attributes;
using Il2CppInterop.Runtime.Injection;

namespace ExtraSettings.GameScripts;
public class CorruptedTerminalDummyScript : MonoBehaviour
{
    public LG_ComputerTerminal ConnectedMainTerminal;
    public LG_ComputerTerminal ConnectedReceiver;
    public LG_WardenObjective_Reactor ConnectedReactor;
    public int WaveNumberActive;
    public bool HasBeenReset;
    public void Setup(LG_ComputerTerminal MainTerminal, LG_ComputerTerminal Receiver, LG_WardenObjective_Reactor Reactor, int WaveNumber, uint TerminalUplinkSeed)
    {
        ConnectedMainTerminal = MainTerminal;
        ConnectedReceiver = Receiver;
        ConnectedReactor = Reactor;
        WaveNumberActive = WaveNumber;
        MainTerminal.WardenObjectiveType = TERM_WO_Type.ReactorUplink;
        MainTerminal.UplinkPuzzle = new TerminalUplinkPuzzle();
        MainTerminal.UplinkPuzzle.Setup(MainTerminal, TerminalUplinkSeed, 0, -1);
        MainTerminal.UplinkPuzzle.IsCorrupted = true;
        // The handler captures the Reactor and WaveNumber arguments rather than the fields. It
        // hides the interaction message and its timer, then reports the solved uplink to
        // UpdateCorruptedUplinkCount.
        MainTerminal.UplinkPuzzle.OnPuzzleSolved += (Il2CppSystem.Action)new Action(() =>
        {
            GuiManager.InteractionLayer.MessageVisible = false;
            GuiManager.InteractionLayer.MessageTimerVisible = false;
            LG_WardenObjective_Reactor_Update_Postfix.UpdateCorruptedUplinkCount(Reactor, WaveNumber);
        });
        MainTerminal.m_command.AddCommand(Commands.UPLINK_CONNECT, "UPLINK_CONNECT", new LocalizedText
        {
            UntranslatedText = "ESTABLISH AN EXTERNAL UPLINK CONNECTION"
        });
        MainTerminal.m_command.AddCommand(TERM_Command.UniqueCommand3, "UPLINK_VERIFY", new LocalizedText
        {
            UntranslatedText = "VERIFY THE EXTERNAL UPLINK CONNECTION TO BE ABLE TO CONNECT"
        });
        // The two terminals point at each other through CorruptedUplinkReceiver, and the receiver
        // is marked as the uplink source.
        MainTerminal.CorruptedUplinkReceiver = Receiver;
        Receiver.CorruptedUplinkReceiver = MainTerminal;
        Receiver.WardenObjectiveType = TERM_WO_Type.ReactorUplinkSource;
        MainTerminal.AddLine("<color=yellow>REACTOR UPLINK TERMINAL</color>\n" + "UPLINK ID: " + MainTerminal.UplinkPuzzle.TerminalUplinkIP, true);
        PluginInfo.PluginSetup.logSource.LogDebug($"Setting up corrupted terminal uplink with {MainTerminal.PublicName} and receiver {Receiver.PublicName} with wave: {WaveNumber}");
        // Each Setup call appends one entry, so calling Setup twice for the same terminal
        // registers it twice.
        SyncingManager.CorruptedReactorTerminalCollections.Add(new CorruptedReactorTerminalCollection()
        {
            CorruptedTerminal = ConnectedMainTerminal
        });
        PluginInfo.PluginSetup.logSource.LogDebug($"Adding corrupted uplink terminal to collection. Count: {SyncingManager.CorruptedReactorTerminalCollections.Count}");
        HasBeenReset = false;
    }
    public void OnCheckPointLoaded()
    {
        HasBeenReset = true;
        PluginInfo.PluginSetup.logSource.LogDebug("OnCheckpointLoaded: Reactor Corrupted Uplink");
    }
    public void Update()
    {
        // The header is added again only once the game state is InLevel. The flag then clears, so
        // the header prints once per checkpoint load.
        if (HasBeenReset)
        {
            if (GameStateManager.CurrentStateName == eGameStateName.InLevel)
            {
                ConnectedMainTerminal.AddLine("<color=yellow>REACTOR UPLINK TERMINAL</color>\n" + "UPLINK ID: " + ConnectedMainTerminal.UplinkPuzzle.TerminalUplinkIP, true);
                HasBeenReset = false;
            }
        }
    }
}
