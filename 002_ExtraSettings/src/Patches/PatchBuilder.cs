/*
 * Harmony patches that change level generation, scans, weapons and enemies for the running
 * expedition, driven by config lists loaded elsewhere. The Builder.Build postfix runs first for
 * each level. It scans each config list for an enabled entry whose LevelID equals the active
 * expedition's LevelLayoutData and stores that entry's index and an active flag in public statics.
 * Later patches, such as the ChainedPuzzleInstance.SetupMovement postfix, read those statics
 * instead of searching the lists again. Where several entries match, the last one in the list
 * wins, because each match overwrites the index. The two BulletWeapon patches share
 * ReloadSlowedDown and SavedMultiplierSlowDown, so that a temperature slowdown applied to the
 * reload time can be undone exactly.
 */
using AIGraph;
using BepInEx;
using CellMenu;
using ChainedPuzzles;
using Enemies;
using ExtraSettings.ConfigFiles;
using ExtraSettings.GameScripts;
using ExtraSettings.PluginInfo;
using GameData;
using Gear;
using GTFO.API;
using HarmonyLib;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using LevelGeneration;
using Localization;
using Player;
using Shards;
using SNetwork;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace ExtraSettings.Patches
{
    //Public Static class for applying the camera effects
    [HarmonyPatch]
    public static class Builder_Build_Postfix
    {
        //Saved variables
        public static float OriginalminLuminance;
        /// <summary>
        /// Together with OriginalminLuminance, holds the local camera's auto-exposure range as read
        /// in Postfix when the player's spawn entry asks to blind the player during the drop.
        /// </summary>
        public static float OriginalMaxLuminance;


        //Public Static Variables
        public static bool MovableScansActive = false;
        /// <summary>
        /// Index into CustomMovableScanPositions.ChainedPuzzleInfo for the current level. It is
        /// only meaningful while MovableScansActive is true, and the SetupMovement postfix reads it
        /// on every puzzle it sets up.
        /// </summary>
        public static int MovableScanIndexStatic = 0;

        /// <summary>
        /// Set by Postfix when an enabled RandomAlarmConfigSetup entry matches the level.
        /// RandomizedScansStaticIndex then points at that entry.
        /// </summary>
        public static bool RandomizedScansActive = false;
        public static int RandomizedScansStaticIndex = 0;

        /// <summary>
        /// Set by Postfix when an enabled TerminalAlarmConfigSetup entry matches the level, with
        /// TerminalAlarmStaticIndex pointing at it.
        /// </summary>
        public static bool TerminalAlarmActive = false;
        public static int TerminalAlarmStaticIndex = 0;

        /// <summary>
        /// Flag and index for the matching CustomReactorPlacementConfigSetup entry. Neither is
        /// given an initializer, so they start as false and 0.
        /// </summary>
        public static bool CustomReactorPlacementActive;
        public static int CustomReactorStaticIndex;

        /// <summary>
        /// Index into CustomPrefabInfo[0].InLevelGeneration, not into CustomPrefabInfo itself. It
        /// is valid only while CustomPrefabsActive is true.
        /// </summary>
        public static int CustomPrefabStaticIndex;
        public static bool CustomPrefabsActive;

        public static int CustomDisinfectStationIndex;

        /// <summary>
        /// Index into ReactorInAnyZoneConfigSetup.CustomReactors for the current level. It is valid
        /// only while CustomReactorActive is true.
        /// </summary>
        public static int CustomReactorIndex;
        public static bool CustomReactorActive;

        /// <summary>
        /// Index into RandomTerminalUplinksConfigSetup.TerminalUplinksInfo, paired with
        /// RandomTerminalUplinksActive.
        /// </summary>
        public static int RandomTerminalUplinkIndex;
        public static bool RandomTerminalUplinksActive;
        /// <summary>
        /// Set to true in Postfix whenever an enabled spawn-point entry matches the level, whether
        /// or not that entry blinds the player.
        /// </summary>
        public static bool CanChangeSpawn = false;

        /// <summary>
        /// Writes straight into the camera's post-processing auto-exposure parameters. The values
        /// stay in effect until something writes them again.
        /// </summary>
        public static void ApplyCameraEffects (FPSCamera Camera, float minLuminance, float maxLuminance, EyeAdaptation type)
        {
            Camera.postProcessing.m_autoExposure.minLuminance.value = minLuminance;
            Camera.postProcessing.m_autoExposure.maxLuminance.value = maxLuminance;
            Camera.postProcessing.m_autoExposure.eyeAdaptation.value = type;
        }

        //Main builder patch for doing what I need to do before the drop happens
        [HarmonyPatch(typeof(LevelGeneration.Builder), nameof(LevelGeneration.Builder.Build))]
        [HarmonyPostfix]
        public static void Postfix()
        {
            PluginSetup.RepairGeomorph(true, false);
            // Each enabled entry for this level calls Setup on the same controller on the elevator
            // cage, in list order.
            foreach (BackToElevatorMainConfig single in GetBackToElevatorConfigSetup.ElevatorInfos)
            {
                if (single.InternalEnabled == true)
                {
                    if (single.LevelID == RundownManager.ActiveExpedition.LevelLayoutData)
                    {
                        // The controller is added only if the cage lacks one, so later matches and
                        // later builds reuse a single component.
                        if (!ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>())
                        {
                            ElevatorRide.Cage.gameObject.AddComponent<GetBackToElevatorController>();
                        }
                        GetBackToElevatorController Script = ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>();
                        Script.Setup(ElevatorRide.Cage, single);
                        PluginSetup.logSource.LogDebug("Setting up the elevator");
                    }
                }
            }
            // CharacterSpawns is indexed by the local player's slot index, so a matching entry
            // needs an element for every slot in use. An index past its end throws.
            for (int i = 0; i < CustomSpawnPointSetup.CharacterSpawnInfos.Count; i++)
            {
                if (CustomSpawnPointSetup.CharacterSpawnInfos[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData && CustomSpawnPointSetup.CharacterSpawnInfos[i].internalEnabled == true)
                {
                    PlayerAgent localPlayerAgent = PlayerManager.GetLocalPlayerAgent();
                    CanChangeSpawn = true;
                    if (CustomSpawnPointSetup.CharacterSpawnInfos[i].CharacterSpawns[PlayerManager.GetLocalPlayerSlotIndex()].BlindPlayerDuringDrop == true)
                    {
                        // Reads the current luminance range and passes it straight back. The net
                        // effect of the call below is to switch eye adaptation to Fixed while
                        // keeping the same range.
                        OriginalminLuminance = localPlayerAgent.FPSCamera.postProcessing.m_autoExposure.minLuminance.value;
                        OriginalMaxLuminance = localPlayerAgent.FPSCamera.postProcessing.m_autoExposure.maxLuminance.value;
                        ApplyCameraEffects(localPlayerAgent.FPSCamera, OriginalminLuminance, OriginalMaxLuminance, EyeAdaptation.Fixed);
                    }
                }
            }
            // Each match overwrites m_allowedTotalCost, so when several entries match, the last
            // one sets the cap.
            for (int i = 0; i < CustomSpawnCapSetup.SpawnCapInfo.Count; i++)
            {
                if (CustomSpawnCapSetup.SpawnCapInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData && CustomSpawnCapSetup.SpawnCapInfo[i].internalEnabled == true)
                {
                    EnemyCostManager.Current.m_allowedTotalCost = CustomSpawnCapSetup.SpawnCapInfo[i].EnemyCost;
                    PluginSetup.logSource.LogDebug($"Changing allowed cost to {CustomSpawnCapSetup.SpawnCapInfo[i].EnemyCost}");
                }
            }

            // Every lobby player except the local one is appended to the ReactorLightsOff list.
            // The list is not emptied here first.
            foreach (SNet_Player player in SNet.LobbyPlayers)
            {
                if (player.IsLocal != true)
                {
                    ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby.Add(player);
                    PluginSetup.logSource.LogDebug("Adding " + player.NickName + " To Lobby Players!");
                }
            }

            // Removes the helper objects that an earlier run left behind. GameObject.Find returns
            // null when no active object has that name, so each destroy is guarded. Unity's
            // Destroy takes effect at the end of the frame.
            GameObject TimeObject = null;
            if (GameObject.Find("TimedManager") != null)
            {
                TimeObject = GameObject.Find("TimedManager");
                GameObject.Destroy(TimeObject);
            }
            GameObject TempObject = null;
            if (GameObject.Find("TempManager") != null)
            {
                TempObject = GameObject.Find("TempManager");
                GameObject.Destroy(TempObject);
            }
            GameObject O2Object = null;
            if (GameObject.Find("OxygenManager") != null)
            {
                O2Object = GameObject.Find("OxygenManager");
                GameObject.Destroy(O2Object);
            }

            GameObject PlayerFactorObject = null;
            if (GameObject.Find("BoosterPlayerManager") != null)
            {
                PlayerFactorObject = GameObject.Find("BoosterPlayerManager");
                GameObject.Destroy(PlayerFactorObject);
            }

            // Chooses the entry by the local slot index only, with no LevelID check. An enabled
            // entry for this slot creates a fresh handler on every build.
            if (SpecializedCharactersConfigSetup.CharacterInfos[PlayerManager.GetLocalPlayerSlotIndex()].internalEnabled == true)
            {
                // The new object is hidden and marked DontDestroyOnLoad, so it survives scene
                // loads until the destroy step above removes it on the next build.
                GameObject BoosterPlayerObject = new ("BoosterPlayerManager");
                BoosterPlayerObject.hideFlags = HideFlags.HideAndDontSave;
                GameObject.DontDestroyOnLoad(BoosterPlayerObject);
                PlayerAgentBoosterEffectHandler PlayerFactorScript = BoosterPlayerObject.AddComponent<PlayerAgentBoosterEffectHandler>();
                PlayerFactorScript.Setup(PlayerManager.GetLocalPlayerAgent(), SpecializedCharactersConfigSetup.CharacterInfos[PlayerManager.GetLocalPlayerSlotIndex()]);
            }

            // The matching loops from here on work the same way. Each enabled entry for the
            // current level sets the flag and overwrites the index, and a list with no match
            // leaves the statics as they were.
            for (int i = 0; i < RandomTerminalUplinksConfigSetup.TerminalUplinksInfo.Count; i++)
            {
                if (RandomTerminalUplinksConfigSetup.TerminalUplinksInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData && RandomTerminalUplinksConfigSetup.TerminalUplinksInfo[i].internalEnabled == true)
                {
                    RandomTerminalUplinkIndex = i;
                    RandomTerminalUplinksActive = true;
                    PluginSetup.logSource.LogDebug("RandomTerminalUplinks Found");
                }
            }

            //Setting up movable scans
            for (int i = 0; i < CustomMovableScanPositions.ChainedPuzzleInfo.Count; i++)
            {
                if (CustomMovableScanPositions.ChainedPuzzleInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData
                    && CustomMovableScanPositions.ChainedPuzzleInfo[i].internalEnabled == true)
                {
                    MovableScanIndexStatic = i;
                    MovableScansActive = true;
                    PluginSetup.logSource.LogDebug("Movable Scans Detected!");
                }
            }

            for (int i = 0; i < RandomAlarmConfigSetup.RandomizedDoorsInfo.Count; i++)
            {
                if (RandomAlarmConfigSetup.RandomizedDoorsInfo[i].internalEnabled == true && RandomAlarmConfigSetup.RandomizedDoorsInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData)
                {
                    RandomizedScansActive = true;
                    RandomizedScansStaticIndex = i;
                    PluginSetup.logSource.LogDebug("Random Scans Detected!");
                }
            }

            for (int i = 0; i < TerminalAlarmConfigSetup.TerminalAlarmsInfo.Count; i++)
            {
                if (TerminalAlarmConfigSetup.TerminalAlarmsInfo[i].internalEnabled == true && TerminalAlarmConfigSetup.TerminalAlarmsInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData)
                {
                    TerminalAlarmActive = true;
                    TerminalAlarmStaticIndex = i;
                    PluginSetup.logSource.LogDebug("Terminal Alarm Detected!");
                }
            }

            for (int i = 0; i < CustomReactorPlacementConfigSetup.CustomReactorInfo.Count; i++)
            {
                if (CustomReactorPlacementConfigSetup.CustomReactorInfo[i].internalEnabled == true &&
                    CustomReactorPlacementConfigSetup.CustomReactorInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData)
                {
                    CustomReactorPlacementActive = true;
                    CustomReactorStaticIndex = i;
                    PluginSetup.logSource.LogDebug("Custom Reactor Placement Detected!");
                }
            }

            for (int i = 0; i < CustomLightsOnObjectiveConfigSetup.LightsOnInfo.Count; i++)
            {
                if ( CustomLightsOnObjectiveConfigSetup.LightsOnInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData
                    && CustomLightsOnObjectiveConfigSetup.LightsOnInfo[i].internalEnabled == true)
                {
                    // Writes into Builder_BuildDone_Postfix's statics rather than this class's, so
                    // that patch picks up the objective.
                    Builder_BuildDone_Postfix.LightsOffStaticIndex = i;
                    Builder_BuildDone_Postfix.LightsOffObjectiveActive = true;
                    PluginSetup.logSource.LogDebug("Zone Repair Objective Detected!");
                }
            }
            // Only the first CustomPrefabInfo element's InLevelGeneration list is searched. If
            // CustomPrefabInfo is empty, the [0] access throws before any other prefab check.
            for (int i = 0; i < CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration.Count; i++)
            {
                if (CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData
                    && CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[i].internalEnabled == true)
                {
                    CustomPrefabsActive = true;
                    CustomPrefabStaticIndex = i;
                    PluginSetup.logSource.LogDebug("Detected Custom Prefab in Level!");
                }
            }

            // Last matching loop. The reactor index it stores is read by code outside this class.
            for (int i = 0; i < ReactorInAnyZoneConfigSetup.CustomReactors.Count; i++)
            {
                if (ReactorInAnyZoneConfigSetup.CustomReactors[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData &&
                    ReactorInAnyZoneConfigSetup.CustomReactors[i].internalEnabled == true)
                {
                    CustomReactorIndex = i;
                    CustomReactorActive = true;
                    PluginSetup.logSource.LogDebug("Preparing to create custom reactors!");
                }
            }
        }        
    }
    /// <summary>
    /// Runs as a prefix on OnUnWield, before the weapon is put away, and removes any temperature
    /// slowdown still applied to its reload time. For example, a base time of 2.0 slowed by 1.5
    /// reads 3.0; dividing by 1.5 brings it back to 2.0.
    /// </summary>
    [HarmonyPatch]
    public static class BulletWeapon_UnWield_Postfix
    {
        [HarmonyPatch(typeof(BulletWeaponArchetype), nameof(BulletWeaponArchetype.OnUnWield))]
        [HarmonyPrefix]
        public static void Prefix(BulletWeaponArchetype __instance)
        {
            PluginSetup.logSource.LogDebug($"Archetype ID (OnUnWield): {__instance.m_archetypeData.persistentID}");
            // Acts only while a slowdown is applied. Clearing the flag lets the Update postfix
            // apply the current multiplier again when the next weapon is wielded.
            if (Builder_BuildDone_Postfix.TemperatureZoneActive && BulletWeapon_Update_Postfix.ReloadSlowedDown && PlayerManager.GetLocalPlayerAgent().IsLocallyOwned)
            {
                __instance.m_archetypeData.DefaultReloadTime /= BulletWeapon_Update_Postfix.SavedMultiplierSlowDown;
                PluginSetup.logSource.LogDebug("Detecting Slowed Reload! Fixing Reload");
                BulletWeapon_Update_Postfix.ReloadSlowedDown = false;
            }
        }
    }
    [HarmonyPatch]
    public static class BulletWeapon_Update_Postfix
    {
        /// <summary>
        /// True while DefaultReloadTime holds a multiplied value. Because the field is static, a
        /// single flag covers whichever weapon archetype is updating.
        /// </summary>
        public static bool ReloadSlowedDown = false;
        /// <summary>
        /// The multiplier last applied to the reload time, kept so that dividing by it restores the
        /// base value.
        /// </summary>
        public static float SavedMultiplierSlowDown;
        [HarmonyPatch(typeof(BulletWeaponArchetype), nameof(BulletWeaponArchetype.Update))]
        [HarmonyPostfix]
        public static void Postfix(BulletWeaponArchetype __instance)
        {
            // Runs every frame. Taken in order, the three checks keep DefaultReloadTime equal to
            // the base time multiplied by the multiplier of the current heat definition, or at the
            // base time when that definition does not slow reloads.
            if (Builder_BuildDone_Postfix.TemperatureZoneActive && PlayerManager.GetLocalPlayerAgent().IsLocallyOwned)
            {
                // Looks up the TempManager object created by the temperature feature on every
                // update. TempPublicIndex selects the heat definition currently in force.
                PlayerTemperatureManager temperatureManager = UnityEngine.GameObject.Find("TempManager").gameObject.GetComponent<PlayerTemperatureManager>();
                // First application: the time is multiplied once and the multiplier saved. Once
                // the flag is set, the next check sees equal multipliers and does nothing in the
                // same frame.
                if (temperatureManager.MainPlayerInfo.HeatDefinitions[temperatureManager.TempPublicIndex].SlowDownReload == true && ReloadSlowedDown == false)
                {
                    __instance.m_archetypeData.DefaultReloadTime *= temperatureManager.MainPlayerInfo.HeatDefinitions[temperatureManager.TempPublicIndex].SlowDownMultiplierForWeapon;
                    SavedMultiplierSlowDown = temperatureManager.MainPlayerInfo.HeatDefinitions[temperatureManager.TempPublicIndex].SlowDownMultiplierForWeapon;
                    PluginSetup.logSource.LogDebug("Slowing down reload!");
                    ReloadSlowedDown = true;
                }
                // The multiplier changed while slowed, so the old factor is divided out before the
                // new one is applied. For example, base 2.0 at 1.5 gives 3.0; switching to 2.0
                // gives 3.0 / 1.5 * 2.0 = 4.0.
                if (ReloadSlowedDown == true && SavedMultiplierSlowDown != temperatureManager.MainPlayerInfo.HeatDefinitions[temperatureManager.TempPublicIndex].SlowDownMultiplierForWeapon)
                {
                    __instance.m_archetypeData.DefaultReloadTime /= SavedMultiplierSlowDown;
                    __instance.m_archetypeData.DefaultReloadTime *= temperatureManager.MainPlayerInfo.HeatDefinitions[temperatureManager.TempPublicIndex].SlowDownMultiplierForWeapon;
                    SavedMultiplierSlowDown = temperatureManager.MainPlayerInfo.HeatDefinitions[temperatureManager.TempPublicIndex].SlowDownMultiplierForWeapon;
                    PluginSetup.logSource.LogDebug("Detecting multiplier change! Accounting for it");
                }
                // The new heat definition no longer slows reloads, so the saved factor is divided
                // out and the flag cleared.
                if (temperatureManager.MainPlayerInfo.HeatDefinitions[temperatureManager.TempPublicIndex].SlowDownReload == false && ReloadSlowedDown == true)
                {
                    __instance.m_archetypeData.DefaultReloadTime /= SavedMultiplierSlowDown;
                    PluginSetup.logSource.LogDebug("Detecting Temp Switch While Gun Out! Fixing Reload");
                    ReloadSlowedDown = false;
                }
            }
        }
    }

    [HarmonyPatch]
    public static class ChainedPuzzleInstance_SetupMovement_Postfix
    {
        /// <summary>
        /// Position in the matched entry's ScansInformation, moved on by each SetupMovement call
        /// while movable scans are active.
        /// </summary>
        public static int ScanCreationIndex = 0;
        public static Il2CppSystem.Collections.Generic.List<Vector3> NewScanPositions = new();
        [HarmonyPatch(typeof(ChainedPuzzleInstance), nameof(ChainedPuzzleInstance.SetupMovement))]
        [HarmonyPostfix]
        public static void Postfix (GameObject gameObject, LG_Area sourceArea, ChainedPuzzleInstance __instance)
        {
            // Fetched before the active check because the log line at the end reads it for every
            // puzzle, not only for configured ones.
            iChainedPuzzleMovable movable = gameObject.GetComponent<iChainedPuzzleMovable>();
            if (Builder_Build_Postfix.MovableScansActive)
            {
                // Only the entry at the running index is compared with this puzzle, and a puzzle
                // past the last entry has none. A puzzle that does not match still advances the
                // index below.
                if (ScanCreationIndex < CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation.Count && CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].ChainedPuzzleID == __instance.Data.persistentID)
                {
                    // Clear empties the list on the first pass, so the loop body runs once and
                    // logs a single removal.
                    if (CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].OverrideScanPositions == true && movable.ScanPositions.Count > 0)
                    {
                        for (int i = 0; i < movable.ScanPositions.Count; i++)
                        {
                            movable.ScanPositions.Clear();
                            PluginSetup.logSource.LogDebug($"Removing point for ChainedPuzzleID: {__instance.Data.persistentID}");
                        }
                    }
                    // The configured points are appended in order. Without an override they follow
                    // the puzzle's existing positions; with one they replace them.
                    for (int j = 0; j < CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].ScanPositionsUpdated.Count; j++)
                    {
                        movable.ScanPositions.Add(CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].ScanPositionsUpdated[j]);
                        PluginSetup.logSource.LogDebug($"ADDING VECTOR3 NUMBER: {j}, X POSITION: {CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].ScanPositionsUpdated[j].x}, Y POSITION: {CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].ScanPositionsUpdated[j].y}, Z POSITION: {CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].ScanPositionsUpdated[j].z} FOR SCANID: {CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex].ChainedPuzzleID}");
                    }
                    // Gives the puzzle a speed controller set up with the same matched
                    // ScansInformation entry.
                    __instance.gameObject.AddComponent<CP_BasicMovableSpeedController>().Setup(__instance, CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation[ScanCreationIndex]);
                }
                // ScanCreationIndex counts SetupMovement calls in order, so the entries in
                // ScansInformation have to be listed in the same order the puzzles are set up. The
                // index stops at Count, which the check above reads as no entry.
                if (ScanCreationIndex < CustomMovableScanPositions.ChainedPuzzleInfo[Builder_Build_Postfix.MovableScanIndexStatic].ScansInformation.Count)
                {
                    ScanCreationIndex++;
                }
            }
            PluginSetup.logSource.LogDebug("SCAN COUNT: " + movable.ScanPositions.Count + " :ChainedPuzzleID: " + __instance.Data.persistentID);
        }
    }
    [HarmonyPatch]
    public static class CP_BasicMovable_UpdateMovementRoutine_Postfix
    {
        [HarmonyPatch(typeof(CP_BasicMovable), nameof(CP_BasicMovable.UpdateMovementRoutine))]
        [HarmonyPostfix]
        public static void Postfix(CP_BasicMovable __instance)
        {
        }
    }
        [HarmonyPatch]
    public static class CP_PlayerScanner_Setup_Prefix
    {
        /// <summary>
        /// Runs after the chained puzzle assets load. It copies the scanner text reference and the
        /// spline component reference from the stock big bioscan prefab onto the custom moving
        /// bioscan prefab. The prefab itself is changed, so every instance created from it
        /// afterwards carries these references.
        /// </summary>
        [HarmonyPatch(typeof(ChainedPuzzleManager), nameof(ChainedPuzzleManager.OnAssetsLoaded))]
        [HarmonyPostfix]
        public static void Postfix()
        {
            GameObject NewScanAssetObject = AssetAPI.GetLoadedAsset("assets/mygeos/scans/cp_bioscan_sustained_small_requireall_moving.prefab").TryCast<GameObject>();
            GameObject ScanAssetObject = AssetAPI.GetLoadedAsset("Assets/AssetPrefabs/Complex/Generic/ChainedPuzzles/CP_Bioscan_Big.prefab").TryCast<GameObject>();

            CP_Bioscan_Core NewCore = NewScanAssetObject.GetComponent<CP_Bioscan_Core>();
            CP_Bioscan_Core OldCore = ScanAssetObject.GetComponent<CP_Bioscan_Core>();

            NewCore.m_graphicsComp.GetComponent<CP_Bioscan_Graphics>().m_txtScannerInformation = OldCore.m_graphicsComp.GetComponent<CP_Bioscan_Graphics>().m_txtScannerInformation;
            NewCore.m_splineComp = OldCore.m_splineComp;

            PluginSetup.logSource.LogDebug("Attempting to fix scans");
        }
    }
    [HarmonyPatch]
    public static class CP_PlayerScanner_StopScan_Postfix
    {
        [HarmonyPatch(typeof(CP_PlayerScanner), nameof(CP_PlayerScanner.StopScan))]
        [HarmonyPostfix]
        public static void Postfix(CP_PlayerScanner __instance)
        {
            // Reads four fixed positions of m_scanSpeeds, so the scanner needs at least four speed
            // entries for this log line.
            PluginSetup.logSource.LogDebug($"SCAN SPEEDS: 1: {__instance.m_scanSpeeds[0]}, 2: {__instance.m_scanSpeeds[1]}, 3: {__instance.m_scanSpeeds[2]}, 4: {__instance.m_scanSpeeds[3]}");
        }
    }
    [HarmonyPatch]
    public static class ElevatorShaftLanding_OnBuildDone_Postfix
    {
        [HarmonyPatch(typeof(ElevatorShaftLanding), nameof (ElevatorShaftLanding.OnBuildDone))]
        [HarmonyPostfix]
        public static void Postfix(ElevatorShaftLanding __instance)
        {
            // Two override sources are applied in turn. When both apply, the config loop below
            // runs later and its puzzle is the one left on the landing.
            if (LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.ChangeExtractionScan == true)
            {
                // The landing's scan-progress callback is copied onto the replacement before the
                // swap, so the new puzzle reports to the same handler as the puzzle it replaces.
                LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.NewExtractionScan.Master_OnPlayerScanChangedCallback = __instance.m_puzzle.Master_OnPlayerScanChangedCallback;
                __instance.m_puzzle = LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.NewExtractionScan;
                // Moves the navigation marker to the lock component of the door that the
                // replacement scan belongs to.
                __instance.m_marker.TrackingTrans.position = LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.NewExtractionMarker.m_door.m_locksComp.transform.position;
                PluginSetup.logSource.LogDebug("Attempting to change exit scan");
            }
            for (int i = 0; i < CustomExtractionSetup.ExtractionPoints.Count; i++)
            {
                if (CustomExtractionSetup.ExtractionPoints[i].internalEnabled && CustomExtractionSetup.ExtractionPoints[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData)
                {
                    // An entry pointing at a zone that does not exist is skipped.
                    if (!LevelGeneration.Builder.CurrentFloor.TryGetZoneByLocalIndex(CustomExtractionSetup.ExtractionPoints[i].DimensionIndex, CustomExtractionSetup.ExtractionPoints[i].Layer, CustomExtractionSetup.ExtractionPoints[i].Zone, out var zone))
                        continue;
                    // Builds the puzzle in the zone area at AreaIndex and parents it to that
                    // area's transform. An AreaIndex past the end of m_areas throws here.
                    var NewExtractionScan = ChainedPuzzleManager.CreatePuzzleInstance(CustomExtractionSetup.ExtractionPoints[i].ChainedPuzzleID, zone.m_areas[CustomExtractionSetup.ExtractionPoints[i].AreaIndex], CustomExtractionSetup.ExtractionPoints[i].SpawnPointLocation, zone.m_areas[CustomExtractionSetup.ExtractionPoints[i].AreaIndex].gameObject.transform);
                    NewExtractionScan.Master_OnPlayerScanChangedCallback = __instance.m_puzzle.Master_OnPlayerScanChangedCallback;
                    __instance.m_puzzle = NewExtractionScan;
                    // The marker goes to the configured position rather than to the puzzle's own.
                    // If several entries match, each builds a puzzle and the last one assigned
                    // stays.
                    __instance.m_marker.TrackingTrans.position = CustomExtractionSetup.ExtractionPoints[i].MarkerPosition;
                    PluginSetup.logSource.LogDebug("Overriding the extraction scan!");
                }
            }
        }
    }
    [HarmonyPatch]
    public static class EnemyAgent_Setup_Postfix
    {
        public static List<DummyScript> AllEnemies = new List<DummyScript>();
        /// <summary>
        /// Index of the hunted-enemy entry last matched in Postfix. Each matching enemy overwrites
        /// it.
        /// </summary>
        public static int HuntedEnemyIndexStatic;
        public static void OnDeadCallEvents(EnemyAgent enemy, AIG_CourseNode EnemyNode)
        {
            // Runs EventsOnBossDeath from the settings of the zone the node belongs to. The node
            // is taken when the callback fires, so this is the zone where the enemy died.
            WardenObjectiveManager.CheckAndExecuteEventsOnTrigger(EnemyNode.m_zone.m_settings.m_zoneData.EventsOnBossDeath, eWardenObjectiveEventTrigger.None, true, 0f);
        }
        //Adding components on enemy setup
        [HarmonyPatch(typeof(EnemyAgent), nameof(EnemyAgent.Setup))]
        [HarmonyPostfix]
        public static void Postfix(EnemyAgent __instance)
        {
            for (int i = 0; i < EnemyPlayerHearBeatConfigSetup.EnemyInfo.Count; i++)
            {
                // EnemyID is a collection, so one entry can cover several enemy types. An enemy
                // listed in two entries gets two proximity scripts.
                if (EnemyPlayerHearBeatConfigSetup.EnemyInfo[i].EnemyID.Contains(__instance.EnemyData.persistentID))
                {
                    __instance.gameObject.AddComponent<EnemyProximityScript>().Setup(__instance, EnemyPlayerHearBeatConfigSetup.EnemyInfo[i]);
                    PluginSetup.logSource.LogDebug($"Attaching Script To Enemy with ID: {__instance.EnemyData.persistentID}");
                }
            }
            for (int i = 0; i < HunterEnemyObjectiveSetup.HuntedEnemiesInfo.Count; i++)
            {
                // A hunted enemy has to match the level, its enemy ID and the enabled flag all at
                // once.
                if ((HunterEnemyObjectiveSetup.HuntedEnemiesInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData) && (HunterEnemyObjectiveSetup.HuntedEnemiesInfo[i].EnemyID == __instance.EnemyData.persistentID) && HunterEnemyObjectiveSetup.HuntedEnemiesInfo[i].internalEnabled == true)
                {
                    __instance.gameObject.AddComponent<DeathCheckScript>();
                    if (HunterEnemyObjectiveSetup.HuntedEnemiesInfo[i].UseOnBossDeathEvents)
                    {
                        // I know this looks a bit messy but the warden event system gets quite troublesome when you need to operate outside of the warden event window structure
                        __instance.OnDeadCallback += (Il2CppSystem.Action)new System.Action(() => OnDeadCallEvents(__instance, __instance.GetCourseNode()));
                    }
                    HuntedEnemyIndexStatic = i;
                    PluginSetup.logSource.LogDebug("Setting up EnemyID: " + __instance.EnemyData.persistentID);
                }
            }
            foreach (PouncerConfigData mainconfig in CustomPouncerDataSetup.PouncerInfos)
            {
                if (__instance.EnemyData.persistentID == mainconfig.EnemyId && mainconfig.internalEnabled == true)
                {
                    // Replaces the pouncer's behaviour data with a prepared entry keyed by
                    // EnemyId. StartGame_Awake_Postfix.PouncerDataDictionary must already hold
                    // that key when the enemy is set up.
                    PouncerBehaviour Behaviour = __instance.AI.m_behaviour.GetComponent<PouncerBehaviour>();
                    Behaviour.m_data = StartGame_Awake_Postfix.PouncerDataDictionary[mainconfig.EnemyId];
                    PluginSetup.logSource.LogDebug($"Setting up a custom pouncer with ID: {mainconfig.EnemyId}");
                }
            }
        }
    }
}
