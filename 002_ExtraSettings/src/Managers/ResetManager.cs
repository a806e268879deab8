/*
 * Restores the state that OnCheckPointSavedManager saved, when the game reloads a checkpoint. The
 * Harmony prefix runs the handler locally with sender id 0 and sends the "Sync_CheckPoint_Reload"
 * event to the lobby. The handler sets a global flag and asks SyncingManager to reload modded
 * content. It then copies each backup back into its live counter and restores the timer and the
 * temperature.
 */
using HarmonyLib;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using ExtraSettings.GameScripts;
using ExtraSetting.Managers;
using SNetwork;
using UnityEngine;

namespace ExtraSettings.Managers;
public static class ResetManager
{
    public static bool HasCheckpointBeenCalledGlobal;
    [HarmonyPatch(typeof(CheckpointManager), nameof(CheckpointManager.ReloadCheckpoint))]
    public static void Prefix()
    {
        SyncCheckPointReload(0, new PublicStructClass.DummyStruct()); 
        GTFO.API.NetworkAPI.InvokeEvent("Sync_CheckPoint_Reload", new PublicStructClass.DummyStruct(), ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby, SNet_ChannelType.GameNonCritical);
    }

    public static void SyncCheckPointReload(ulong senderId, PublicStructClass.DummyStruct Packet)
    {
        HasCheckpointBeenCalledGlobal = true;
        SyncingManager.ReloadModdedContentOnCheckpointLoad();
        // Each live counter takes the value from the last SyncCheckPointSaved run, or 0 if none
        // has run since the game started, so progress made after the save is dropped.
        LG_WardenObjective_Reactor_Update_Postfix.NumberOfCorruptedTerminalsDone = OnCheckPointSavedManager.NumberOfCorruptedUplinksDoneBackup;
        LG_WardenObjective_Reactor_Update_Postfix.NumberOfGeneratorsDone = OnCheckPointSavedManager.NumberOfGeneratorsDoneBackup;
        LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalGathersDone = OnCheckPointSavedManager.NumberOfTerminalGathersDoneBackup;
        LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalsDone = OnCheckPointSavedManager.NumberOfUplinksDoneBackup;
        ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled = OnCheckPointSavedManager.NumberOfEnemiesKilledBackup;
        Builder_BuildDone_Postfix.NumberOfLightsOffObjective = OnCheckPointSavedManager.LightsOffObjectiveBackup;
        if (GameObject.Find("TimedManager") != null)
        {
            var GameObjectTimedManager = GameObject.Find("TimedManager");
            if (GameObjectTimedManager.GetComponent<TimedExpeditionManager>())
            {
                if (GameObjectTimedManager != null)
                {
                    var TimedManager = GameObjectTimedManager.GetComponent<TimedExpeditionManager>();
                    // The timer gets the saved TimeUntilFailure. Its StartTimerUponReload flag was
                    // set at save time if the timer was already running.
                    TimedManager.OnCheckpointReload(OnCheckPointSavedManager.BackupExpeditionFailTimer);
                }
            }
        }
        // The temperature is restored on the "TempManager" object's component, where the save read
        // it.
        if (Builder_BuildDone_Postfix.TemperatureZoneActive)
        {
            var TempManager = GameObject.Find("TempManager").GetComponent<PlayerTemperatureManager>();
            TempManager.CurrentBodyTemperature = OnCheckPointSavedManager.CurrentTempBackup;
        }
        PluginSetup.logSource.LogDebug("Checkpoint Reloaded!");
    }
}
