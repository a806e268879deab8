/*
 * After the game finishes building a level, this code reads the plugin's config lists and, for
 * entries whose LevelID matches the active expedition's layout, attaches the plugin's game-script
 * components to terminals, zones and doors or to new hidden manager objects. Postfix works through
 * one feature after another: timed door unlocks, password logs, oxygen, temperature, lights-on
 * repair, expedition timers, terminal uplinks, randomized door scans and terminal alarms. Some
 * features are chosen by a flag and an index in Builder_Build_Postfix, which runs earlier in the
 * build. Randomized scans are picked and applied on the master, then sent to the other players;
 * SyncDoorChange applies the same packet on a non-master client.
 */
using System;
using System.Linq;
using HarmonyLib;
using LevelGeneration;
using ChainedPuzzles;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using GTFO.API;
using GameData;
using ExtraSettings.StructFiles;

namespace ExtraSettings.Patches
{
    /// <summary>
    /// Holds level-wide state in static fields. Postfix only ever sets the flags to true and never
    /// sets them back to false.
    /// </summary>
    public static class Builder_BuildDone_Postfix
    {
        /// <summary>
        /// Set to true once any enabled timed-door entry matches the current level.
        /// </summary>
        public static bool TimedUnlockActive;
        /// <summary>
        /// Read by Postfix to decide whether to set up lights-on repair terminals; Postfix only
        /// reads it and never assigns it.
        /// </summary>
        public static bool LightsOffObjectiveActive;
        /// <summary>
        /// All chained puzzle instances in the scene, captured once the build is done.
        /// </summary>
        public static Il2CppArrayBase<ChainedPuzzleInstance> AllChainedPuzzles;
        public static LG_SecurityDoor TargetSecurityDoor;
        /// <summary>
        /// Index of the enabled temperature entry that matched the level. If several entries match,
        /// it ends on the last of them.
        /// </summary>
        public static int TemperatureZoneStaticIndex;
        public static bool TemperatureZoneActive;
        public static int NumberOfLightsOffObjective;
        /// <summary>
        /// Chooses which LightsOnInfo entry Postfix reads. Like LightsOffObjectiveActive, it is
        /// read here and never assigned.
        /// </summary>
        public static int LightsOffStaticIndex;

        /// <summary>
        /// Runs after Builder.BuildDone, so every zone, terminal and door that the lookups below
        /// index into has already been spawned.
        /// </summary>
        [HarmonyPatch(typeof(LevelGeneration.Builder), nameof(LevelGeneration.Builder.BuildDone))]
        public static void Postfix()
        {
            // Re-queried on every build, so it replaces the array from the previous level.
            AllChainedPuzzles = UnityEngine.Object.FindObjectsOfType<ChainedPuzzleInstance>();

            // Each timed-door entry is checked on its own, so several matching entries all get
            // their doors set up.
            for (int i = 0; i < ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo.Count; i++)
            {/*Timed Unlock Door settings*/
                // An entry applies only when its LevelID equals the active expedition's layout and
                // internalEnabled is set.
                if (ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData && ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].internalEnabled)
                {
                    TimedUnlockActive = true;

                    if (TimedUnlockActive)
                    {
                        for (int y = 0; y < ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo.Count; y++)
                        {
                            // The door zone and the terminal zone are looked up separately, so the
                            // door and the terminal that controls it can be in different zones,
                            // layers or dimensions. The zone found is used without checking the
                            // result of the lookup.
                            Builder.Current.m_currentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].DoorDimensionIndex, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].DoorLayer, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].DoorIndex, out var doorZone);
                            Builder.Current.m_currentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].TerminalDimension, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].TerminalLayer, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].TerminalZoneIndex, out var terminalZone);
                            // The component goes on the chosen terminal. It is given the security
                            // door at the door zone's source gate (the zone's entry door), the
                            // terminal itself, and the entry's time, waves, index,
                            // open-after-completion flag and swap node, with false as the last
                            // argument.
                            terminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].TerminalIndex].gameObject.AddComponent<GameScripts.TimedDoorUnlock>().Setup(doorZone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>(), terminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].TerminalIndex], ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].TimeUntilUnlock, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].EnemyWaves, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].TerminalIndex, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].OpenDoorAfterCompletion, ExtraSettings.PluginInfo.TimedUnlockDoorsConfigSetup.TimedDoorsInfo[i].DoorsInfo[y].SwapNode, false);
                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up timed doors");
                        }
                    }
                }
            }

            // The list of terminals needing passwords is filled before this point. Each terminal
            // in it is locked here and its password is spread across log files.
            if (ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords.Count > 0)
            {
                for (int t = 0; t < ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords.Count; t++)
                {
                    // Each terminal gets its own fresh code word, so two terminals in the list do
                    // not share a password.
                    var password = SerialGenerator.GetCodeWord();
                    // The terminal's PasswordHintText from its start state data becomes the single
                    // hint shown with the lock.
                    ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.LockWithPassword(password, new string[] { ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.StartStateData.PasswordHintText });

                    // Each selection entry names one terminal that receives a log with all or part
                    // of this terminal's password. Several entries can split one password across
                    // terminals.
                    foreach (var z in ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].SelectionData)
                    {
                        LG_Zone zone;
                        // Zone of the terminal that will hold the log. TerminalIndex then picks
                        // that terminal from the zone's spawn list.
                        Builder.CurrentFloor.TryGetZoneByLocalIndex(z.TerminalDimension, z.TerminalLayer, z.TerminalZoneIndex, out zone);

                        switch (z.PartWitheld)
                        {
                            // File names carry the locked terminal's serial number, so logs from
                            // different locked terminals do not clash. The text is shown in upper
                            // case.
                            case ExtraSettings.ConfigFiles.PasswordParts.Full:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "THE BACKUP PASSWORD IS " + password.ToUpper(),
                                }}, true);
                                break;
                            // FirstHalf and SecondHalf split the word at its midpoint. For a code
                            // word such as "abcdef", they show "ABC" and "DEF".
                            case ExtraSettings.ConfigFiles.PasswordParts.FirstHalf:
                                // With an odd length the middle letter goes to the second half:
                                // "abcde" gives "AB" here and "CDE" in SecondHalf.
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_1_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[..(password.Length / 2)].ToUpper(),
                                }}, true);
                                break;
                            // Uses the same PASSWORD_2_ file prefix as SecondChar, just as
                            // FirstHalf shares PASSWORD_1_ with FirstChar.
                            case ExtraSettings.ConfigFiles.PasswordParts.SecondHalf:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_2_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[(password.Length / 2)..].ToUpper(),
                                }}, true);
                                break;
                            // The single-character cases index the word by position, from 0 for
                            // FirstChar to 7 for EightChar. The number in the file name is that
                            // position plus one, so FourthChar writes password[3] to PASSWORD_4_.
                            case ExtraSettings.ConfigFiles.PasswordParts.FirstChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_1_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[0].ToString().ToUpper(),
                                }}, true);
                                break;
                            case ExtraSettings.ConfigFiles.PasswordParts.SecondChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_2_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[1].ToString().ToUpper(),
                                }}, true);
                                break;
                            case ExtraSettings.ConfigFiles.PasswordParts.ThirdChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_3_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[2].ToString().ToUpper(),
                                }}, true);
                                break;
                            case ExtraSettings.ConfigFiles.PasswordParts.FourthChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_4_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[3].ToString().ToUpper(),
                                }}, true);
                                break;
                            case ExtraSettings.ConfigFiles.PasswordParts.FifthChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_5_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[4].ToString().ToUpper(),
                                }}, true);
                                break;
                            case ExtraSettings.ConfigFiles.PasswordParts.SixthChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_6_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[5].ToString().ToUpper(),
                                }}, true);
                                break;
                            case ExtraSettings.ConfigFiles.PasswordParts.SeventhChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_7_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[6].ToString().ToUpper(),
                                }}, true);
                                break;
                            case ExtraSettings.ConfigFiles.PasswordParts.EightChar:
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_8_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "PART OF THE BACKUP PASSWORD IS " + password[7].ToString().ToUpper(),
                                }}, true);
                                break;
                            // Any PasswordParts value without its own case writes the whole
                            // password, the same as Full.
                            default: //PasswordParts.Full
                                zone.TerminalsSpawnedInZone[z.TerminalIndex].AddLocalLog(new TerminalLogFileData() { FileName = "PASSWORD_" + ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords[t].Terminal.m_serialNumber + ".LOG", FileContent = new()
                                {
                                    UntranslatedText = "THE BACKUP PASSWORD IS " + password.ToUpper(),
                                }}, true);
                                break;
                        }
                    }
                }
            }

            // Each enabled entry matching the level gets its own manager object, so two matching
            // entries would create two managers.
            foreach (var main in ExtraSettings.PluginInfo.OxygenEnvironmentSetup.OxygenSettings)
            {
                if (main.internalEnabled && (main.LevelID == RundownManager.ActiveExpedition.LevelLayoutData))
                {
                    var oxygenManagerObj = new UnityEngine.GameObject("OxygenManager");
                    // HideAndDontSave hides the object from the hierarchy and keeps it out of
                    // saves. DontDestroyOnLoad keeps it alive across scene loads.
                    oxygenManagerObj.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
                    UnityEngine.GameObject.DontDestroyOnLoad(oxygenManagerObj);
                    // The manager receives the whole entry. Stations created below look up this
                    // same component to link to it.
                    oxygenManagerObj.AddComponent<ExtraSettings.GameScripts.PlayerOxygenManager>().Setup(main);

                    // Each ZoneInfo item marks one zone with its oxygen settings and may place
                    // refill stations in it.
                    foreach (var sec in main.ZoneInfo)
                    {
                        LG_Zone zone;
                        Builder.CurrentFloor.TryGetZoneByLocalIndex(sec.ZoneDimension, sec.ZoneLayer, sec.ZoneIndex, out zone);
                        // The settings component lives on the zone's own GameObject, one per
                        // listed zone.
                        zone.gameObject.AddComponent<ExtraSettings.GameScripts.ZoneOxygenSettings>().Setup(sec);

                        // The Count check skips the station loop when the list is empty.
                        if (sec.StationPlacements.Count > 0)
                        {
                            foreach (var station in sec.StationPlacements)
                            {
                                // The prefab is loaded by PrefabPath through AssetAPI and then
                                // cloned, so each placement is a separate object.
                                var stationPrefab = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(AssetAPI.GetLoadedAsset<UnityEngine.GameObject>(station.PrefabPath));
                                stationPrefab.name = "OxygenStation";
                                // The station is parented first and then given a world-space
                                // position and rotation from the config, so the values do not
                                // depend on where the zone sits.
                                stationPrefab.transform.SetParent(zone.gameObject.transform);
                                stationPrefab.transform.position = station.Position;
                                stationPrefab.transform.eulerAngles = station.Rotation;

                                // ChildPathToInteraction names the child that receives the refill
                                // script. The script is linked to the player oxygen manager made
                                // for this entry.
                                stationPrefab.transform.FindChild(station.ChildPathToInteraction).gameObject.AddComponent<GameScripts.OxygenRefillStationScript>().Setup(station, oxygenManagerObj.GetComponent<GameScripts.PlayerOxygenManager>());
                                PluginInfo.PluginSetup.logSource.LogDebug("Setting up oxygen station");
                            }
                        }
                        
                        // Logged once per zone, after any stations for that zone are placed.
                        PluginInfo.PluginSetup.logSource.LogDebug("Adding OxygenSetting to " + sec.ZoneIndex);
                    }
                }
            }

            // The check on internalEnabled comes before the level match; both must hold for an
            // entry to apply.
            for (int i = 0; i < ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo.Count; i++)
            {
                if (ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[i].internalEnabled)
                {
                    if (ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData)
                    {
                        for (int o = 0; o < ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[i].ZoneInfo.Count; o++)
                        {
                            // Each listed zone is looked up by dimension, layer and local index
                            // from the entry's ZoneInfo.
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[i].ZoneInfo[o].ZoneDimension, ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[i].ZoneInfo[o].ZoneLayer, ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[i].ZoneInfo[o].ZoneIndex, out LevelGeneration.LG_Zone zone);
                            zone.gameObject.AddComponent<ExtraSettings.GameScripts.ZoneTemperatureScript>().Setup(ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[i].ZoneInfo[o], zone); //For each zone that needs designation, add a zone temperature script to the zone, where the code will handle the remaining setup
                            PluginInfo.PluginSetup.logSource.LogDebug($"Setting up ZONE_{zone.NavInfo.Number}");
                        }

                        // The index and flag are set only after every zone in the entry has its
                        // script. The manager below is built from the entry at this same index.
                        TemperatureZoneStaticIndex = i;
                        TemperatureZoneActive = true;
                        // Made after the zone scripts, with the same hide and keep-alive settings
                        // as the oxygen manager. One is created per matching entry.
                        var temperatureObject = new UnityEngine.GameObject("TempManager");
                        temperatureObject.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
                        UnityEngine.GameObject.DontDestroyOnLoad(temperatureObject);
                        temperatureObject.AddComponent<ExtraSettings.GameScripts.PlayerTemperatureManager>().Setup(ExtraSettings.PluginInfo.TemperatureZoneConfigSetup.TemperatureInfo[TemperatureZoneStaticIndex]);
                        PluginInfo.PluginSetup.logSource.LogDebug("Setting up TemperatureZoneManager");
                    }
                }
            }

            // Works only on the entry chosen by LightsOffStaticIndex; nothing in this block checks
            // its LevelID.
            if (LightsOffObjectiveActive)
            {
                for (int i = 0; i < ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo.Count; i++)
                {
                    // Objectives without RepairFromTerminal get no terminal script here.
                    if (ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].RepairFromTerminal)
                    {
                        // This is the zone needing repair; its repair terminal is picked by
                        // TerminalRepairIndex.
                        Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].ZoneDimensionNeedingRepaired, ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].ZoneLayerNeedingRepaired, ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].ZoneNeedingRepaired, out LevelGeneration.LG_Zone zone);
                        // Checking to see if verification is necessary before setting up the terminal
                        if (ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].VerifyCommandFromOtherTerminal || ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].NeedVerificationCode)
                        {
                            LevelGeneration.Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].VerificationTerminalDimensionIndex, ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].VerificationTerminalLayerType, ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].VerificationTerminalZoneIndex, out LevelGeneration.LG_Zone verificationZone);
                            // The lights script gets the repair terminal, its objective config,
                            // the security door of the zone being repaired, and the verification
                            // terminal in verificationZone at VerificationTerminalIndex.
                            zone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].TerminalRepairIndex].gameObject.AddComponent<GameScripts.LightsOnTerminalScript>().Setup(zone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].TerminalRepairIndex], ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i], zone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>(), verificationZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].VerificationTerminalIndex]);
                            PluginInfo.PluginSetup.logSource.LogDebug($"Setting up verification");
                        }
                        else
                        {
                            // With no verification needed, the script gets null in place of a
                            // verification terminal.
                            zone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].TerminalRepairIndex].gameObject.AddComponent<GameScripts.LightsOnTerminalScript>().Setup(zone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i].TerminalRepairIndex], ExtraSettings.PluginInfo.CustomLightsOnObjectiveConfigSetup.LightsOnInfo[LightsOffStaticIndex].ObjectiveInfo[i], zone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>(), null);
                        }
                        // Logged for every repairable objective, whichever branch ran.
                        PluginInfo.PluginSetup.logSource.LogDebug($"Setting up ZONE_{zone.NavInfo.Number} to be repaired");
                    }

                }
            }

            // Each enabled entry for this level creates its own hidden TimedManager holding that
            // entry.
            for (int x = 0; x < ExtraSettings.PluginInfo.TimedExpeditionConfigSetup.TimerSettingsMain.Count; x++)
            {
                if (ExtraSettings.PluginInfo.TimedExpeditionConfigSetup.TimerSettingsMain[x].LevelID == RundownManager.ActiveExpedition.LevelLayoutData && ExtraSettings.PluginInfo.TimedExpeditionConfigSetup.TimerSettingsMain[x].internalEnabled)
                {
                    var timedObj = new UnityEngine.GameObject("TimedManager");
                    timedObj.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
                    UnityEngine.GameObject.DontDestroyOnLoad(timedObj);
                    timedObj.AddComponent<ExtraSettings.GameScripts.TimedExpeditionManager>().Setup(ExtraSettings.PluginInfo.TimedExpeditionConfigSetup.TimerSettingsMain[x]);
                    PluginInfo.PluginSetup.logSource.LogDebug("Setting up timer manager");
                }
            }

            // The flag and the entry index come from Builder_Build_Postfix; every UplinkInfo in
            // that entry is set up without a further level check.
            if (Patches.Builder_Build_Postfix.RandomTerminalUplinksActive)
            {
                foreach (var uplinks in ExtraSettings.PluginInfo.RandomTerminalUplinksConfigSetup.TerminalUplinksInfo[Patches.Builder_Build_Postfix.RandomTerminalUplinkIndex].UplinkInfo)
                {
                    Builder.CurrentFloor.TryGetZoneByLocalIndex(uplinks.TerminalDimension, uplinks.TerminalLayer, uplinks.TerminalZone, out LG_Zone zone);
                    // The uplink script goes on the terminal at TerminalIndex in the given zone
                    // and is also handed that terminal.
                    zone.TerminalsSpawnedInZone[uplinks.TerminalIndex].gameObject.AddComponent<ExtraSettings.GameScripts.RandomTerminalUplinkScript>().Setup(uplinks, zone.TerminalsSpawnedInZone[uplinks.TerminalIndex]);
                }
            }

            // The master picks each listed door's scan from its pool (and its checkpoint scan, the
            // first listed unless picked at random), sets it up here and sends it; the others set
            // up the same scans in SyncDoorChange.
            if (Patches.Builder_Build_Postfix.RandomizedScansActive && SNetwork.SNet.IsMaster)
            {
                // Walks every door listed in the chosen RandomizedDoorsInfo entry.
                foreach (var door in ExtraSettings.PluginInfo.RandomAlarmConfigSetup.RandomizedDoorsInfo[Patches.Builder_Build_Postfix.RandomizedScansStaticIndex].PossibleRandomDoors)
                {
                    Builder.CurrentFloor.TryGetZoneByLocalIndex(door.DoorDimension, door.DoorLayer, door.DoorIndex, out LG_Zone zone);
                    var DoorTarget = zone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>();
                    // Enum fields are sent as ints, and ChainedPuzzleID is drawn at random from
                    // PossibleChainedPuzzleIDs. When ChangeCheckpointChainedPuzzle is false,
                    // CheckPointID is 0 and no draw is made for it. When it is true, the
                    // checkpoint is index 0 unless RandomCheckpointChainedPuzzle asks for a random
                    // index.
                    var Packet = new PublicStructClass.DoorChangeStruct
                    {
                        DoorDimensionIndex = (int)door.DoorDimension,
                        DoorLayerType = (int)door.DoorLayer,
                        DoorZoneIndex = (int)door.DoorIndex,
                        CheckPointChanged = door.ChangeCheckpointChainedPuzzle,
                        CheckPointID = door.ChangeCheckpointChainedPuzzle ? (int)door.CheckPointChainedPuzzles[door.RandomCheckpointChainedPuzzle ? Builder.SessionSeedRandom.Range(0, door.CheckPointChainedPuzzles.Length, "NO_TAG") : 0] : 0,
                        ChainedPuzzleID = (int)door.PossibleChainedPuzzleIDs[Builder.SessionSeedRandom.Range(0, door.PossibleChainedPuzzleIDs.Length, "NO_TAG")]
                    };
                    // The checkpoint puzzle is replaced before the lock is set, the same order
                    // SyncDoorChange uses on clients. It is created at the door's bio-scan
                    // alignment point and parented to the door.
                    if (Packet.CheckPointChanged)
                    {
                        DoorTarget.m_checkpointPuzzle = ChainedPuzzleManager.CreatePuzzleInstance((uint)Packet.CheckPointID, DoorTarget.Gate.ProgressionSourceArea, DoorTarget.m_bioScanAlign.position, DoorTarget.transform);
                    }
                    // The lock is set from the same packet that is sent, so the master and the
                    // clients use the same puzzle ID.
                    DoorTarget.SetupChainedPuzzleLock((uint)Packet.ChainedPuzzleID);
                    // Sent on the GameOrderCritical channel to the players in the lobby list from
                    // ReactorLightsOff.
                    NetworkAPI.InvokeEvent("Randomized_Scan_Sync", Packet, ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby, SNetwork.SNet_ChannelType.GameOrderCritical);
                    PluginInfo.PluginSetup.logSource.LogDebug($"RANDOMSCAN: Setting up SecDoor_{DoorTarget.m_serialNumber} with puzzleID {Packet.ChainedPuzzleID}");
                }
            }

            if (Patches.Builder_Build_Postfix.CustomPrefabsActive)
            {
                
            }

            // The flag and the entry index come from Builder_Build_Postfix. Each TerminalAlarmInfo
            // in that entry gets a TerminalAlarm component on its main terminal.
            if (Patches.Builder_Build_Postfix.TerminalAlarmActive)
            {
                for (int i = 0; i < ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo.Count; i++)
                {
                    // Checked for every alarm, so no alarm is set up once the checkpoint flag is
                    // set.
                    if (!ExtraSettings.Managers.ResetManager.HasCheckpointBeenCalledGlobal)
                    {
                        // A fixed terminal uses the configured indexes. The random branch below
                        // picks its verification terminal from a zone instead.
                        if (!ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].RandomTerminal)
                        {
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].DoorDimension, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].DoorLayer, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].DoorIndex, out var doorZone);
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalDimensionIndex, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalLayer, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalZoneIndex, out var mainTerminalZone);
                            // The door is the entry door of the door zone, cast to a security door
                            // and passed to the alarm.
                            var door = doorZone.m_sourceGate.SpawnedDoor.TryCast<LevelGeneration.LG_SecurityDoor>();

                            // A verification terminal is resolved only when needVerificationCode
                            // is set; otherwise the alarm gets null.
                            if (ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].needVerificationCode)
                            {
                                LevelGeneration.Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].VerificationTerminalDimensionIndex, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].VerificationTerminalLayer, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].VerificationTerminalZoneIndex, out LevelGeneration.LG_Zone verificationZone);
                                mainTerminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalIndex].gameObject.AddComponent<ExtraSettings.GameScripts.TerminalAlarm>().Setup(mainTerminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalIndex], door, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i], verificationZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].VerificationTerminalIndex]);
                                PluginInfo.PluginSetup.logSource.LogDebug("Setting up with verification");
                            }
                            else
                            {
                                // No verification terminal is passed in this case.
                                mainTerminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalIndex].gameObject.AddComponent<ExtraSettings.GameScripts.TerminalAlarm>().Setup(mainTerminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalIndex], door, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i], null);
                            }
                        }
                        else
                        {
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].DoorDimension, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].DoorLayer, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].DoorIndex, out var doorZone);
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalDimensionIndex, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalLayer, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalZoneIndex, out var mainTerminalZone);
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].VerificationTerminalDimensionIndex, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].VerificationTerminalLayer, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].VerificationTerminalZoneIndex, out var verificationZone);
                            var door = doorZone.m_sourceGate.SpawnedDoor.TryCast<LevelGeneration.LG_SecurityDoor>();
                            // The verification terminal is drawn from all terminals spawned in the
                            // verification zone. VerificationTerminalIndex is not used here.
                            var randomRange = LevelGeneration.Builder.SessionSeedRandom.Range(0, verificationZone.TerminalsSpawnedInZone.Count, "NO_TAG");
                            var randomTerminal = verificationZone.TerminalsSpawnedInZone[randomRange];
                            // In the random branch a terminal is always passed, whatever
                            // needVerificationCode says.
                            mainTerminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalIndex].gameObject.AddComponent<ExtraSettings.GameScripts.TerminalAlarm>().Setup(mainTerminalZone.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i].MainTerminalIndex], door, ExtraSettings.PluginInfo.TerminalAlarmConfigSetup.TerminalAlarmsInfo[Patches.Builder_Build_Postfix.TerminalAlarmStaticIndex].TerminalAlarmInfo[i], randomTerminal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a DoorChangeStruct sent by the master so a client's door gets the same
        /// checkpoint and chained puzzle as the master's. The sender ID is not used.
        /// </summary>
        public static void SyncDoorChange(ulong senderId, PublicStructClass.DoorChangeStruct Packet)
        {
            // The master has already applied the change in Postfix, so only non-master clients act
            // on the packet.
            if (!SNetwork.SNet.IsMaster)
            {
                // The packet's ints are cast back to the lookup enums. The layer goes through byte
                // before LG_LayerType.
                Builder.CurrentFloor.TryGetZoneByLocalIndex((eDimensionIndex)Packet.DoorDimensionIndex, (LG_LayerType)(byte)Packet.DoorLayerType, (eLocalZoneIndex)Packet.DoorZoneIndex, out LG_Zone doorZone);
                var DoorTarget = doorZone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>();

                // Checkpoint replacement happens only when the master changed it, using the same
                // creation call as the master.
                if (Packet.CheckPointChanged)
                {
                    DoorTarget.m_checkpointPuzzle = ChainedPuzzleManager.CreatePuzzleInstance((uint)Packet.CheckPointID, DoorTarget.Gate.ProgressionSourceArea, DoorTarget.m_bioScanAlign.position, DoorTarget.transform);
                    PluginInfo.PluginSetup.logSource.LogDebug($"Changing the CheckPointPuzzle to PuzzleID {Packet.CheckPointID}");
                }

                // Sets the door's lock to the chained puzzle the master drew for it.
                DoorTarget.SetupChainedPuzzleLock((uint)Packet.ChainedPuzzleID);
                PluginInfo.PluginSetup.logSource.LogDebug($"SYNCDOOR: Setting up SecDoor_{DoorTarget.m_serialNumber} with puzzleID {Packet.ChainedPuzzleID}");
            }
            else
            {
                // On the master the packet is only logged as a warning and the door is left
                // unchanged.
                PluginInfo.PluginSetup.logSource.LogWarning("WARNING: HOST DOES NOT NEED TO CALL THIS VOID!");
            }
        }
    }
}
