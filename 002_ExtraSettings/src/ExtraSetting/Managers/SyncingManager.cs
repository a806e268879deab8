/*
 * Holds the shared, level-wide state and the handlers that keep modded objectives in step across
 * players. Methods that take a sender id and a packet are receive handlers: they pass elevator
 * packets to the current elevator controller, update kill and zone-repair counters, and forward
 * terminal output to the matching terminal script. The static lists record modded terminals and
 * doors that ReloadModdedContentOnCheckpointLoad walks after a checkpoint, so they have to be
 * filled before a reload for those objects to be reset. Helper methods turn config data into
 * warden events, build hierarchy paths, apply booster modifiers and push door interactions through
 * each door's sync object.
 */
using System.Collections.Generic;
using UnityEngine;
using Player;
using Agents;
using ExtraSettings.GameScripts;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using static ExtraSettings.StructFiles.PublicStructClass;
using static ExtraSettings.PluginInfo.SyncingConstants;
using static ExtraSettings.StructFiles.PublicSyncClasses;
using GameData;
using LevelGeneration;
using ExtraSettings.ConfigFiles;
using SNetwork;
using StateMachine.BASE;
using CellMenu;
using AK;
using ReactorLightsOff.GameScripts;
using ExtraSettings.Patches;
using ExtraSettings.Managers;
using Gear;
using Il2CppInterop.Runtime.InteropTypes.Arrays;

namespace ExtraSetting.Managers
{
    public static class SyncingManager
    {
        /// <summary>
        /// Terminals running a timed door unlock, each with the timer value handed back to
        /// TimedDoorUnlock.ResetOnCheckPoint on reload.
        /// </summary>
        public static List<TimedUnlockDoorsListCollection> TimedDoorsCollection = new List<TimedUnlockDoorsListCollection>();

        /// <summary>
        /// Terminals carrying a teleporter command, whose TerminalCommandTeleporter is told about
        /// checkpoint reloads.
        /// </summary>
        public static List<PortalCommandTerminalCollection> PortalTerminalCollection = new List<PortalCommandTerminalCollection>();

        public static List<LG_SecurityDoor_Locks> OpenDoorOnScanCompleteCollection = new List<LG_SecurityDoor_Locks>();

        /// <summary>
        /// Security door locks whose door object carries a HackSecurityDoorScript that is reset on
        /// checkpoint reload.
        /// </summary>
        public static List<HackSecurityDoorCollection> HackDoorCollection = new List<HackSecurityDoorCollection>();

        public static List<ReactorBackDoorListCollection> ReactorBackdoorTerminalsCollection = new List<ReactorBackDoorListCollection>();

        /// <summary>
        /// Main terminals of terminal alarms; the TerminalAlarm component on each is reset on
        /// reload.
        /// </summary>
        public static List<TerminalAlarmDoorListCollection> TerminalAlarmCollection = new List<TerminalAlarmDoorListCollection>();

        /// <summary>
        /// Terminals of lights-off objectives, reset through their LightsOnTerminalScript on
        /// reload.
        /// </summary>
        public static List<LightsOffObjectiveCollection> LightsOffObjectiveCollection = new List<LightsOffObjectiveCollection>();

        /// <summary>
        /// Corrupted reactor terminals, reloaded through
        /// CorruptedTerminalDummyScript.OnCheckPointLoaded.
        /// </summary>
        public static List<CorruptedReactorTerminalCollection> CorruptedReactorTerminalCollections = new List<CorruptedReactorTerminalCollection>();

        /// <summary>
        /// Reactor uplink terminals, reloaded through
        /// UplinkTerminalReactorScript.OnCheckPointReload.
        /// </summary>
        public static List<UplinkReactorTerminalCollection> uplinkReactorTerminalCollections = new List<UplinkReactorTerminalCollection>();

        public static List<TerminalLatePaswords> TerminalsNeedingPasswords = new List<TerminalLatePaswords>();

        public static void GetSyncedRandomNumber(ulong senderId, int MaxNumber)
        {
        }
        #region ElevatorSync
        /// <summary>
        /// Elevator handlers only forward to GetBackToElevatorController.Current, so a controller
        /// instance must exist before any of these packets arrive.
        /// </summary>
        public static void SyncElevator(ulong senderId, ElevatorSync Packet)
        {
            GetBackToElevatorController.Current.OnClientReceived(senderId, Packet);
        }
        public static void SyncElevatorComplete(ulong senderId, DummyStruct Packet)
        {
            GetBackToElevatorController.Current.CompleteExpedition(senderId, Packet);
        }
        public static void SynElevatorCountdownTimer(ulong senderId, TimeSync Packet)
        {
            GetBackToElevatorController.Current.UpdateGUIClient(senderId, Packet);
        }
        #endregion

        /// <summary>
        /// Shows the elevator cage and arms its win condition before it moves, then plays the
        /// drop-off landing animation from wherever it was placed.
        /// </summary>
        public static void SpawnElevator(ulong senderId, DummyStruct Packet)
        {
            // The controller is read from the cage itself; its connected data decides between the
            // forward-extract pose and the default spot.
            GetBackToElevatorController elevatorController = ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>();
            ElevatorRide.Cage.gameObject.SetActive(true);
            ElevatorRide.Cage.ActivateWinCondition();
            if (elevatorController.m_ConnectedData.IsForwardExtract) //basically forward extract support
            {
                ElevatorRide.Cage.gameObject.transform.position = elevatorController.m_ConnectedData.ElevatorPositionForForwardExtract;
                ElevatorRide.Cage.gameObject.transform.eulerAngles = elevatorController.m_ConnectedData.ElevatorRotationForForwardExtract; // we do not set rotation with the position
            }
            else
            {
                // Without forward extract the cage goes to a fixed local spot, and its rotation is
                // left as it was.
                ElevatorRide.Cage.gameObject.transform.position = new Vector3(0, -0.3527f, 5.7345f);
            }
            ElevatorRide.Cage.m_animator.Play("ElevatorLanding_Dropoff");
            PluginSetup.logSource.LogDebug("SPAWN ELEVATOR RECEIVED");
        }

        /// <summary>
        /// Builds a game WardenObjectiveEventData from a config entry and a separate wave block,
        /// then runs it at once. Every field is copied over as is; the wave block becomes a new
        /// GenericEnemyWaveData rather than a shared reference.
        /// </summary>
        public static void ConvertAndTriggerEvent(WardenEventDataConfig ConfigSettings, WardenEventGenericWave WaveSettings)
        {
            GameData.WardenObjectiveEventData eventData = new GameData.WardenObjectiveEventData();
            {
                eventData.WorldEventObjectFilter = ConfigSettings.WorldEventObjectFilter;
                eventData.Condition = ConfigSettings.Condition;
                eventData.Trigger = ConfigSettings.Trigger;
                eventData.Type = ConfigSettings.Type;
                eventData.DimensionIndex = ConfigSettings.DimensionIndex;
                eventData.Layer = ConfigSettings.Layer;
                eventData.LocalIndex = ConfigSettings.LocalIndex;
                eventData.CustomSubObjectiveHeader = ConfigSettings.CustomSubObjectiveHeader;
                eventData.CustomSubObjective = ConfigSettings.CustomSubObjective;
                eventData.Delay = ConfigSettings.Delay;
                eventData.Duration = ConfigSettings.Duration;
                eventData.ClearDimension = ConfigSettings.ClearDimension;
                eventData.SoundID = ConfigSettings.SoundID;
                eventData.SoundSubtitle = ConfigSettings.SoundSubtitle;
                eventData.DialogueID = ConfigSettings.DialogueID;
                eventData.FogSetting = ConfigSettings.FogSetting;
                eventData.FogTransitionDuration = ConfigSettings.FogTransitionDuration;
                eventData.EnemyID = ConfigSettings.EnemyID;
                eventData.Position = ConfigSettings.Position;
                eventData.Count = ConfigSettings.Count;
                eventData.Enabled = ConfigSettings.Enabled;
                eventData.ChainPuzzle = ConfigSettings.ChainPuzzle;
                eventData.UseStaticBioscanPoints = ConfigSettings.UseStaticBioscanPoints;
                eventData.TerminalCommand = ConfigSettings.TerminalCommand;
                eventData.TerminalCommandRule = ConfigSettings.TerminalCommandRule;
                eventData.EnemyWaveData = new GenericEnemyWaveData
                {
                    WaveSettings = WaveSettings.WaveSettings,
                    WavePopulation = WaveSettings.WavePopulation,
                    AreaDistance = WaveSettings.AreaDistance,
                    SpawnDelay = WaveSettings.SpawnDelay,
                    TriggerAlarm = WaveSettings.TriggerAlarm,
                    IntelMessage = WaveSettings.IntelMessage
                };
                // A nonzero numeric intel id takes priority. Zero means no id, and the plain
                // string is used instead as untranslated text, so the string is ignored whenever
                // an id is set.
                if (ConfigSettings.WardenInteluint != 0)
                {
                    eventData.WardenIntel = ConfigSettings.WardenInteluint;
                }
                else
                {
                    eventData.WardenIntel = new Localization.LocalizedText()
                    {
                        UntranslatedText = ConfigSettings.WardenIntelString
                    };
                }
            }
            // Passes trigger None with the prepared event, so the event runs now instead of
            // waiting for a level trigger.
            WardenObjectiveManager.CheckAndExecuteEventsOnTrigger(eventData, eWardenObjectiveEventTrigger.None, true);
        }

        /// <summary>
        /// Builds a slash-separated hierarchy path by walking up through the parents. For Root &gt;
        /// Zone &gt; Terminal, starting at Terminal, the path goes "Terminal", then
        /// "Zone/Terminal", then "Root/Zone/Terminal". Only the local parameter is reassigned, so
        /// the caller's reference does not change.
        /// </summary>
        public static string GetGameObjectPath(Transform transform)
        {
            string path = transform.name;
            while (transform.parent != null)
            {
                transform = transform.parent;
                path = transform.name + "/" + path;
            }
            return path;
        }
        /// <summary>
        /// CharacterIndex indexes PlayerAgentsInLevel directly, so an index outside that list
        /// throws. BoosterEffectModifier is an int that is cast to the AgentModifier enum, so it
        /// has to hold a valid enum value.
        /// </summary>
        public static void SyncBoostersWithOthers(int CharacterIndex, int BoosterEffectModifier, float amount) //ex: disinfection syringe need to be synced with others in case host picks it up
        {
            // The local player's own agent is skipped; the modifier is only added to the other
            // players' agents on this machine.
            if (PlayerManager.PlayerAgentsInLevel[CharacterIndex] != PlayerManager.GetLocalPlayerAgent())
            {
                AgentModifierManager.AddModifierValue(PlayerManager.PlayerAgentsInLevel[CharacterIndex], (AgentModifier)BoosterEffectModifier, amount);
                PluginSetup.logSource.LogDebug($"Syncing Booster Effect with player agent: {PlayerManager.PlayerAgentsInLevel[CharacterIndex].PlayerName} || With effect: {(AgentModifier)BoosterEffectModifier} || Amount: {amount} || Relative Percentage {AgentModifierManager.DecimalPercantageToTraitPercentage(amount)} ");
            }
        }

        /// <summary>
        /// Resets every modded object after a checkpoint load in three passes: scripts found
        /// anywhere in the scene, the elevator controller if the cage has one, and then each
        /// registered list in turn. An empty list just skips its loop.
        /// </summary>
        public static void ReloadModdedContentOnCheckpointLoad()
        {
            // Fog spheres and random uplinks are found by a scene search rather than a list, so
            // any live instance is reset whether or not it was registered.
            Il2CppArrayBase<CustomFogSphereHandler> foundsphere = GameObject.FindObjectsOfType<CustomFogSphereHandler>();
            Il2CppArrayBase<RandomTerminalUplinkScript> RandomUplinkFound = GameObject.FindObjectsOfType<RandomTerminalUplinkScript>();

            if (foundsphere.Length > 0)
            {
                foreach (CustomFogSphereHandler SphereFound in foundsphere)
                {
                    SphereFound.OnCheckPointReload();
                }
            }

            if (RandomUplinkFound.Length > 0)
            {
                foreach (RandomTerminalUplinkScript UplinkFound in RandomUplinkFound)
                {
                    UplinkFound.OnCheckPointReset();
                }
            }

            // GetComponent is used as a bool test, so the reset runs only when the cage actually
            // carries a controller.
            if (ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>())
            {
                ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>().OnCheckPointReset();
            }

            if (TimedDoorsCollection.Count > 0)
            {
                for (int i = 0; i < TimedDoorsCollection.Count; i++)
                {
                    // Each entry's terminal is expected to carry a TimedDoorUnlock component,
                    // which gets the stored timer back so the countdown can be set up again.
                    TimedDoorsCollection[i].TimedUnlockDoorTerminal.gameObject.GetComponent<TimedDoorUnlock>().ResetOnCheckPoint(TimedDoorsCollection[i].TimedDoorTimer);
                    PluginSetup.logSource.LogDebug("Detected TimedDoor: Setting it back up again!");
                }
            }
            if (PortalTerminalCollection.Count > 0)
            {
                for (int i = 0; i < PortalTerminalCollection.Count; i++)
                {
                    PortalTerminalCollection[i].CommandTerminal.gameObject.GetComponent<TerminalCommandTeleporter>().OnCheckPointReload();
                    PluginSetup.logSource.LogDebug("Detected PortalCommand: Setting it back up again!");
                }

            }



            if (HackDoorCollection.Count > 0)
            {
                for (int i = 0; i < HackDoorCollection.Count; i++)
                {
                    // The script lives on the door object reached through the lock's m_door, not
                    // on the lock entry itself.
                    HackDoorCollection[i].HackSecurityDoorLock.m_door.gameObject.GetComponent<HackSecurityDoorScript>().OnCheckPointReload();
                    PluginSetup.logSource.LogDebug("Detected a HackSecurityDoor: Setting it up again!");
                }
            }

            if (TerminalAlarmCollection.Count > 0)
            {
                for (int i = 0; i < TerminalAlarmCollection.Count; i++)
                {
                    TerminalAlarmCollection[i].TerminalAlarmMainTerminal.gameObject.GetComponent<TerminalAlarm>().OnCheckPointReload();
                    PluginSetup.logSource.LogDebug("Detected a TerminalAlarm: Setting it up again!");
                }
            }

            if (LightsOffObjectiveCollection.Count > 0)
            {
                for (int i = 0; i < LightsOffObjectiveCollection.Count; i++)
                {
                    LightsOffObjectiveCollection[i].LightsOffTerminal.gameObject.GetComponent<LightsOnTerminalScript>().OnCheckPointReset();
                    PluginSetup.logSource.LogDebug("Detected a LightsOffObjeciveTerminal: Setting it up again!");
                }
            }
            if (uplinkReactorTerminalCollections.Count > 0)
            {
                for (int i = 0; i < uplinkReactorTerminalCollections.Count; i++)
                {
                    uplinkReactorTerminalCollections[i].UplinkTerminal.gameObject.GetComponent<UplinkTerminalReactorScript>().OnCheckPointReload();
                    PluginSetup.logSource.LogDebug("Detected a UplinkReactorTerminalEvent: Setting it up again!");
                }
            }

            if (CorruptedReactorTerminalCollections.Count > 0)
            {
                for (int i = 0; i < CorruptedReactorTerminalCollections.Count; i++)
                {
                    CorruptedReactorTerminalCollections[i].CorruptedTerminal.gameObject.GetComponent<CorruptedTerminalDummyScript>().OnCheckPointLoaded();
                    PluginSetup.logSource.LogDebug("Detected a CorruptedReactorTerminalEvent: Setting it up again!");
                }
            }
        }

        /// <summary>
        /// Only asks for an unlock when the door is neither Unlocked nor Open, so a repeated call
        /// does not send another interaction for a door that is already past its lock.
        /// </summary>
        public static void UnlockDoor(LG_SecurityDoor DoorToUnlock)
        {
            if (DoorToUnlock.LastStatus != eDoorStatus.Unlocked && DoorToUnlock.LastStatus != eDoorStatus.Open)
            {
                // Goes through the door's m_sync so the unlock is requested as a door interaction.
                DoorToUnlock.m_sync.AttemptDoorInteraction(eDoorInteractionType.Unlock);
            }
        }

        public static void OpenDoor(LG_SecurityDoor DoorToOpen)
        {
            if (DoorToOpen.LastStatus != eDoorStatus.Unlocked || DoorToOpen.LastStatus != eDoorStatus.Open)
            {
                DoorToOpen.m_sync.AttemptDoorInteraction(eDoorInteractionType.Open);
            }
        }

        /// <summary>
        /// Adopts the sender's count from before the kill, then adds one, so every client ends on
        /// the same number instead of counting on its own. For example, a packet carrying 4 sets
        /// the count to 5.
        /// </summary>
        public static void IncreaseEnemyObjectiveCount(ulong senderId, EnemyCounterSync.EnemySync Packet)
        {
            ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled = Packet.CounterBeforeIncrease;
            ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled++;

            // Every setting is read from the HuntedEnemiesInfo entry picked by the static
            // HuntedEnemyIndexStatic, so that index must point at a valid entry before kill
            // packets arrive.
            if (HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].ShowWardenIntel)
            {
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>ENEMY KILLED: NUMBER KILLED: </color><color=orange>{ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled}</color><color=red>: NUMBER OF KILLS NEEDED: </color><color=orange>{HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].numberOfKillsNeeded}</color>");
            }

            if (HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].showCustomProgressionMessage)
            {
                GuiManager.PlayerLayer.WardenObjectives.SetCustomSubText("Hunting Objective", $"{HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].ProgressionMessage}: <color=orange>{ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled}</color>/{HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].numberOfKillsNeeded}");
            }

            if (HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].UseEventsOnKills)
            {
                if (HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].EventsOnKills.Count > 0)
                {
                    for (int i = 0; i < HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].EventsOnKills.Count; i++)
                    {
                        // Events fire only when the count equals a KillRequirement exactly. A
                        // requirement of 3 fires on the kill that brings the count to 3; if the
                        // synced count skips past 3, those events do not run.
                        if (ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled == HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].EventsOnKills[i].KillRequirement)
                        {
                            foreach (WardenEventDataConfig eventData in HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].EventsOnKills[i].EventsInfo)
                            {
                                // Each event entry carries its own wave block, which is passed
                                // back in as the wave settings.
                                ConvertAndTriggerEvent(eventData, eventData.EnemyWaveData);
                            }
                        }
                    }
                }
            }

            // Uses >= so a count that goes past the requirement still completes the objective. The
            // completion is only sent when CompleteObjective is set.
            if (ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled >= HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].numberOfKillsNeeded)
            {
                if (HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic].CompleteObjective)
                {
                    pWardenObjectiveInteraction interact = new pWardenObjectiveInteraction();
                    interact.type = eWardenObjectiveInteractionType.Complete;
                    // The layer to complete comes from the packet, cast from its stored number to
                    // LG_LayerType.
                    interact.inLayer = (LG_LayerType)Packet.LG_Layer;

                    WardenObjectiveManager.Current.AttemptInteract(interact);
                }
            }
            PluginSetup.logSource.LogDebug($"SYNCINGMANAGER: IncreaseEnemyObjectiveCount: NumberKilled: {ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled}");
        }

        /// <summary>
        /// Unlike the kill counter, this count is kept locally and goes up by one for each packet
        /// handled. The packet only supplies the layer used on completion.
        /// </summary>
        public static void IncreaseTerminalPowerZoneIndex(ulong senderId, LightsOnTerminalObjectiveStruct Packet)
        {
            // Settings come from the LightsOnInfo entry at LightsOffStaticIndex; when that entry
            // is not marked as an objective, nothing is counted and only a warning is logged.
            if (CustomLightsOnObjectiveConfigSetup.LightsOnInfo[Builder_BuildDone_Postfix.LightsOffStaticIndex].IsObjective)
            {
                Builder_BuildDone_Postfix.NumberOfLightsOffObjective++;
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>ZONE REPAIRED! NUMBER OF ZONES REPAIRED: </color><color=orange>{Builder_BuildDone_Postfix.NumberOfLightsOffObjective}</color>/<color=orange>{CustomLightsOnObjectiveConfigSetup.LightsOnInfo[Builder_BuildDone_Postfix.LightsOffStaticIndex].ObjectiveAmountNeeded}</color>");
                if (CustomLightsOnObjectiveConfigSetup.LightsOnInfo[Builder_BuildDone_Postfix.LightsOffStaticIndex].HaveCustomProgressionMessage)
                {
                    GuiManager.PlayerLayer.WardenObjectives.SetCustomSubText("", $"{CustomLightsOnObjectiveConfigSetup.LightsOnInfo[Builder_BuildDone_Postfix.LightsOffStaticIndex].CustomProgressionMessage} <color=orange>{Builder_BuildDone_Postfix.NumberOfLightsOffObjective}</color> / <color=orange>{CustomLightsOnObjectiveConfigSetup.LightsOnInfo[Builder_BuildDone_Postfix.LightsOffStaticIndex].ObjectiveAmountNeeded}</color>");
                }

                // Completes once the count reaches the needed amount. With ObjectiveAmountNeeded =
                // 3, the third handled packet makes the count 3, and 3 >= 3 sends the completion
                // for the packet's layer.
                if (Builder_BuildDone_Postfix.NumberOfLightsOffObjective >= CustomLightsOnObjectiveConfigSetup.LightsOnInfo[Builder_BuildDone_Postfix.LightsOffStaticIndex].ObjectiveAmountNeeded)
                {
                    pWardenObjectiveInteraction interact = new pWardenObjectiveInteraction(); //Completion
                    interact.type = eWardenObjectiveInteractionType.Complete;
                    interact.inLayer = (LG_LayerType)Packet.TargetedLayer;

                    WardenObjectiveManager.Current.AttemptInteract(interact);
                }
                PluginSetup.logSource.LogDebug("SYNCINGMANAGER: INCREASELIGHTSONTERMINALOBJECTIVE");
            }
            else
            {
                PluginSetup.logSource.LogWarning("WARNING: SYNCINGMANAGER INCREASELIGHTSONTERMINALOBJECTIVE HAS BEEN CALLED BUT IS NOT COUNTED! IS THIS INTENTIONAL? IF NOT, SET 'IsObjective' TO TRUE");
            }
        }
        #region TerminalAlarmSync
        public static void RandomTerminalSync(ulong senderId, RandomTerminalAlarmSync Packet)
        {
            Builder.CurrentFloor.TryGetZoneByLocalIndex((eDimensionIndex)Packet.TerminalDimension, (LG_LayerType)Packet.TerminalLayerType, (eLocalZoneIndex)Packet.TerminalZoneIndex, out LG_Zone thisZone);
            Builder.CurrentFloor.TryGetZoneByLocalIndex((eDimensionIndex)Packet.VerificationTerminalDimension, (LG_LayerType)Packet.VerificationTerminalLayerType, (eLocalZoneIndex)Packet.TerminalZoneIndex, out LG_Zone VerificationZone);
            Builder.CurrentFloor.TryGetZoneByLocalIndex((eDimensionIndex)Packet.DoorDimension, (LG_LayerType)Packet.DoorLayerType, (eLocalZoneIndex)Packet.DoorZoneIndex, out LG_Zone DoorZone);

            PluginSetup.logSource.LogDebug("SYNCINGMANAGER: Syncing TerminalAlarm Selection");
        }
        #endregion
        /// <summary>
        /// Finds a terminal from the packet's dimension, layer, zone index and terminal index, then
        /// tells each matching modded script on it to replay its output.
        /// </summary>
        public static void SyncTerminalOutput(ulong senderId, OutputSyncStruct Packet)
        {
            // Returns early with a warning if the zone lookup fails or the zone has no terminal
            // list, so a packet pointing at a missing zone does nothing.
            if (!Builder.CurrentFloor.TryGetZoneByLocalIndex((eDimensionIndex)Packet.TerminalDimension, (LG_LayerType)Packet.TerminalLayer, (eLocalZoneIndex)Packet.TerminalZoneIndex, out LG_Zone thisZone) || thisZone == null || thisZone.TerminalsSpawnedInZone == null)
            {
                PluginSetup.logSource.LogWarning("SYNCINGMANAGER: SyncTerminalOutput received for a zone that does not exist");
                return;
            }
            // The index is checked against the zone's spawned terminals before use. In a zone with
            // 2 terminals only 0 and 1 pass; 2 or a negative value is logged and ignored.
            if (Packet.TerminalIndex < 0 || Packet.TerminalIndex >= thisZone.TerminalsSpawnedInZone.Count || thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex] == null)
            {
                PluginSetup.logSource.LogWarning("SYNCINGMANAGER: SyncTerminalOutput received for a terminal index that does not exist");
                return;
            }
            // Each script runs only if the terminal has that component and the packet sets the
            // matching flag. The checks are independent, so one packet can drive more than one
            // script on the same terminal.
            if (thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex].gameObject.GetComponent<TerminalAlarm>() && Packet.isTerminalAlarm)
            {
                thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex].gameObject.GetComponent<TerminalAlarm>().SyncOutput();
            }
            if (thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex].gameObject.GetComponent<TimedDoorUnlock>() && Packet.isTimedDoorUnlock)
            {
                thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex].gameObject.GetComponent<TimedDoorUnlock>().SyncOutput();
            }
            if (thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex].gameObject.GetComponent<LightsOnTerminalScript>() && Packet.isLightsOnObjective)
            {
                // A lights-on terminal has two outputs; isVerificationOutput picks the
                // verification output instead of the normal one.
                if (Packet.isVerificationOutput)
                {
                    thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex].gameObject.GetComponent<LightsOnTerminalScript>().SyncVerifyOutput();
                }
                else
                {
                    thisZone.TerminalsSpawnedInZone[Packet.TerminalIndex].gameObject.GetComponent<LightsOnTerminalScript>().SyncOutput();
                }
            }
        }
    }
}
