/*
 * Rebuilds every custom config whenever the game re-initializes its game data. A Harmony postfix
 * on GameDataInit.ReInitialize calls each setup class's Load in a fixed order, one after the
 * other, then writes a debug log line.
 */
using BepInEx.Unity.IL2CPP;
using ExtraSettings.GameScripts;
using GameData;
using HarmonyLib;
using Player;
using UnityEngine;
using static InteractionSetting;

namespace ExtraSettings.PluginInfo;

    public static class ReloadGamedata
    {
        [HarmonyPatch(typeof(GameDataInit), nameof(GameDataInit.ReInitialize))]
        public static void Postfix()
        {
            // The loads run one at a time in this order; if any Load throws, the loads after it
            // and the log line are skipped.
            HackDoorConfigSetup.Load();
            OpenDoorOnScanCompleteConfigSetup.Load();
            TerminalPortalCommandConfigSetup.Load();
            CustomReactorEventsConfigSetup.Load();
            EnemyPlayerHearBeatConfigSetup.Load();
            TimedUnlockDoorsConfigSetup.Load();
            HunterEnemyObjectiveSetup.Load();
            CustomMovableScanPositions.Load();
            RandomAlarmConfigSetup.Load();
            TerminalAlarmConfigSetup.Load();
            CustomReactorPlacementConfigSetup.Load();
            TemperatureZoneConfigSetup.Load();
            CustomLightsOnObjectiveConfigSetup.Load();
            CustomEnemySpawnPositionsConfigSetup.Load();
            TimedExpeditionConfigSetup.Load();
            CustomPrefabsConfigSetup.Load();
            RandomTerminalUplinksConfigSetup.Load();
            SpecializedCharactersConfigSetup.Load();
            ReactorInAnyZoneConfigSetup.Load();
            // CustomGearConfigSetup holds the GearInfos list that the weapon, sentry and damage
            // patches scan on every call.
            CustomGearConfigSetup.Load();
            CustomSpawnCapSetup.Load();
            CustomSpawnPointSetup.Load();
            CustomExtractionSetup.Load();
            // TokenConfigSetup must stay directly before CustomPouncerDataSetup: tokens are loaded
            // right before the variables, and moving either line changes that order.
            TokenConfigSetup.Load(); // Loaded right BEFORE the Variables
            CustomPouncerDataSetup.Load();
            GetBackToElevatorConfigSetup.Load();
            OxygenEnvironmentSetup.Load();

            // This line is reached only after every Load above has returned.
            PluginSetup.logSource.LogDebug($"Hotreloading All Config Files");
        }
    }
