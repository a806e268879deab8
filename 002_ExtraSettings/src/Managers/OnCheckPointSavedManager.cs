/*
 * Takes a snapshot of the mod's progress counters, body temperature and expedition timer when the
 * game stores a checkpoint, so that ResetManager can restore them on reload. The Harmony prefix
 * takes the snapshot locally, then sends the same event to the players in the lobby.
 * SyncCheckPointSaved has the sender-id-and-packet shape of a network event handler. The backups
 * are static, so they last past the end of a level until overwritten.
 */
using HarmonyLib;
using ExtraSettings.StructFiles;
using Player;
using SNetwork;
using ExtraSettings.Patches;
using ExtraSettings.Managers;
using ExtraSettings.GameScripts;
using UnityEngine;

namespace ExtraSettings.Managers;
public static class OnCheckPointSavedManager
{
    public static int NumberOfGeneratorsDoneBackup;
    public static int NumberOfTerminalGathersDoneBackup;
    public static int NumberOfCorruptedUplinksDoneBackup;
    public static int NumberOfUplinksDoneBackup;
    public static int NumberOfEnemiesKilledBackup;
    public static float CurrentTempBackup;
    public static int LightsOffObjectiveBackup;
    public static float BackupExpeditionFailTimer;
    [HarmonyPatch(typeof(CheckpointManager), nameof(CheckpointManager.StoreCheckpoint))]
    public static void Prefix(Vector3 doorLockPosition)
    {
        SyncCheckPointSaved(0, new PublicStructClass.DummyStruct());
        // The DummyStruct carries no data; the event name is what tells receivers a checkpoint was
        // saved.
        GTFO.API.NetworkAPI.InvokeEvent("Sync_CheckPoint_Save", new PublicStructClass.DummyStruct(), ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby, SNet_ChannelType.GameNonCritical);
    }

    public static void SyncCheckPointSaved(ulong senderId, PublicStructClass.DummyStruct Packet)
    {
        // Temperature is saved only when a temperature zone is active and a "TempManager" object
        // exists. Otherwise CurrentTempBackup keeps its last value.
        if (ExtraSettings.Patches.Builder_BuildDone_Postfix.TemperatureZoneActive)
        {
            GameObject GameObjectTempManager = null;
            if (GameObject.Find("TempManager") != null)
            {
                GameObjectTempManager = GameObject.Find("TempManager");
                var TempManager = GameObjectTempManager.gameObject.GetComponent<PlayerTemperatureManager>();
                CurrentTempBackup = TempManager.CurrentBodyTemperature;
            }
        }
        NumberOfEnemiesKilledBackup = ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled;
        NumberOfCorruptedUplinksDoneBackup = LG_WardenObjective_Reactor_Update_Postfix.NumberOfCorruptedTerminalsDone;
        NumberOfGeneratorsDoneBackup = LG_WardenObjective_Reactor_Update_Postfix.NumberOfGeneratorsDone;
        NumberOfTerminalGathersDoneBackup = LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalGathersDone;
        NumberOfUplinksDoneBackup = LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalsDone;
        LightsOffObjectiveBackup = ExtraSettings.Patches.Builder_BuildDone_Postfix.NumberOfLightsOffObjective;
        GameObject GameObjectTimedManager = null;
        if (GameObject.Find("TimedManager") != null)
        {
            GameObjectTimedManager = GameObject.Find("TimedManager");
            if (GameObjectTimedManager.GetComponent<TimedExpeditionManager>())
            {
                var TimedManager = GameObjectTimedManager.GetComponent<TimedExpeditionManager>();
                BackupExpeditionFailTimer = TimedManager.TimeUntilFailure;
                // A timer that is already running is marked to start again after a reload. The
                // remaining TimeUntilFailure is kept for ResetManager to hand back.
                if (TimedManager.TimerStarted)
                {
                    if (!TimedManager.StartTimerUponReload)
                    {
                        TimedManager.StartTimerUponReload = true;
                        PluginInfo.PluginSetup.logSource.LogDebug("Timer is already started!");
                    }
                }
            }
        }
        PluginInfo.PluginSetup.logSource.LogDebug("Checkpoint Saved! Storing info");
    }
}
