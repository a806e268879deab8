using ChainedPuzzles;
using ExtraSettings.ConfigFiles;
using ExtraSettings.GameScripts;
using ExtraSettings.PluginInfo;
using HarmonyLib;
using LevelGeneration;
using MTFO.API.Serialization.Converters;
using System.Text.Json.Serialization;

namespace ExtraSettings.Patches
{
    /// <summary>
    /// Runs after a door's lock receives its chained puzzle. The static fields are set from the
    /// configs below as doors are set up, reset in the lobby, and read each time any door is set up.
    /// </summary>
    [HarmonyPatch(typeof(LG_SecurityDoor_Locks), nameof(LG_SecurityDoor_Locks.SetupForChainedPuzzle), typeof(ChainedPuzzleInstance))]
    public static class LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix
    {
        public static int HackDoorSyncID = 0;
        public static int OpenDoorSyncID = 0;
        public static bool HackDoorOpenActive = false;

        public static bool OpenDoorOnScanComplete = false;

        public static bool ChangeExtractionScan = false;

        public static ChainedPuzzleInstance NewExtractionScan;
        public static LG_SecurityDoor_Locks NewExtractionMarker;

        [HarmonyPostfix]
        public static void Postfix(LG_SecurityDoor_Locks __instance, ChainedPuzzleInstance puzzle)
        {
            // Doors set up without a puzzle are left untouched.
            if (puzzle == null)
                return;

            // A door listed in the token config for this level gets its SecurityTokenManager here,
            // before the lookup below hooks a manager onto the door's scan.
            SecurityTokenManager.SetupOnDoor(__instance.m_door);

            // Entries for this level that name this door's puzzle: a hack entry puts the hack lock
            // on the door, an open entry sets the flags below for this door (an exit scan entry
            // makes this scan the expedition's exit scan for the landing). The door's sync id is
            // stored so that the token lookup below skips it.
            OpenDoorOnScanComplete = false;
            foreach (HackSecurityDoorConfig Config in HackDoorConfigSetup.SecurityInfo)
            {
                foreach (HackSecurityDoorSecondConfig Hack in Config.DoorLockInfo)
                {
                    if (Config.LevelID == RundownManager.ActiveExpedition.LevelLayoutData && Config.internalEnabled && Hack.ChainedPuzzleID == puzzle.Data.persistentID)
                    {
                        HackDoorOpenActive = true;
                        HackDoorSyncID = __instance.m_door.m_sync.GetIntID();
                        __instance.m_door.gameObject.AddComponent<HackSecurityDoorScript>().Setup(__instance, Hack.ChainedPuzzleID, Hack.SpawnEnemyWaveOnHackMiss, Hack.SurvivalWaveSettingsID, Hack.SurvivalWavePopulationSetting);
                    }
                }
            }
            foreach (OpenDoorOnScanCompleteConfig Config in OpenDoorOnScanCompleteConfigSetup.OpenDoorInfo)
            {
                foreach (OpenDoorOnScanCompleteSecondConfig Open in Config.DoorInfo)
                {
                    if (Config.LevelID == RundownManager.ActiveExpedition.LevelLayoutData && Config.internalEnabled && Open.ChainedPuzzleID == puzzle.Data.persistentID)
                    {
                        OpenDoorSyncID = __instance.m_door.m_sync.GetIntID();
                        OpenDoorOnScanComplete = Open.OpenDoorOnScanComplete;
                        if (Open.IsWardenExpeditionExitScan)
                        {
                            ChangeExtractionScan = true;
                            NewExtractionScan = puzzle;
                            NewExtractionMarker = __instance;
                        }
                    }
                }
            }

            // Doors matching neither stored sync id get their own SecurityTokenManager hooked on,
            // when they have one. Both ids default to 0, so a door whose id is 0 is skipped here.
            if (HackDoorSyncID != __instance.m_door.m_sync.GetIntID() && OpenDoorSyncID != __instance.m_door.m_sync.GetIntID())
            {
                var Manager = __instance.m_door.gameObject.GetComponent<SecurityTokenManager>();
                if (Manager != null)
                {
                    __instance.m_chainedPuzzleOnGui.SetPuzzle(puzzle);
                    puzzle.OnPuzzleSolved += (System.Action)Manager.OnChainedPuzzleComplete;
                }
            }
            // The exit scan door shows NewExtractionScan instead of its own puzzle, and solving it
            // completes the main layer's win condition. The return skips the door opening branch
            // below. ChangeExtractionScan stays set for the landing, so the door is matched too.
            if (ChangeExtractionScan == true && NewExtractionMarker == __instance)
            {
                __instance.m_chainedPuzzleOnGui.SetPuzzle(NewExtractionScan);
                NewExtractionScan.OnPuzzleSolved += (System.Action)(() =>
                {
                    WardenObjectiveManager.OnWinConditionSolved(LG_LayerType.MainLayer);
                    ExtraSettings.PluginInfo.PluginSetup.logSource.LogDebug("Expedition Scan Successfully Completed!");
                });
                return;
            }

            // Opening on scan applies to any door but the exit scan door, since the branch above
            // returns first.
            if (OpenDoorOnScanComplete == true)
            {
                __instance.m_chainedPuzzleOnGui.SetPuzzle(puzzle);
                puzzle.OnPuzzleSolved += (System.Action)(() =>
                {
                    __instance.m_door.m_sync.AttemptDoorInteraction(LevelGeneration.eDoorInteractionType.Open);
                    ExtraSettings.PluginInfo.PluginSetup.logSource.LogDebug("Opening Door After Scan");
                });
                // Registers a callback that returns whether the door currently allows interaction.
                __instance.m_door.add_OnIsBuildDoneChange((System.Func<bool>)(() =>
                {
                    return __instance.m_door.InteractionAllowed;
                }));
            }
        }
    }
}
