/*
 * Bootstraps the plugin and resets per-run state. On load, PluginSetup makes sure the
 * ExtraSettings folder under the custom data path exists, runs the config loaders in a fixed
 * sequence, hooks RepairGeomorph to the startup-assets event and applies the Harmony patches found
 * on StartGame_Awake_Postfix. The other static helpers handle shard loading, prefab edits, an
 * intro video and a Wwise sound bank, and AddListener bridges managed delegates into Il2Cpp
 * delegate fields. GameStateManager_Update_Postfix runs after every GameStateManager.Update and,
 * while the game is in the lobby, clears the static flags, counters and collections the patches
 * fill during a level.
 */
using ExtraSettings.Managers;
using ExtraSetting.Managers;
using AssetShards;
using ExtraSettings.Patches;
using GameData;
using GTFO.API;
using HarmonyLib;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.Injection;
using LevelGeneration;
using MTFO.Managers;
using SNetwork;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

namespace ExtraSettings.PluginInfo
{
    [BepInEx.BepInPlugin("com.ModAuthor.ExtraSettings", "ExtraSettings", "1.0.0")]
    [BepInEx.BepInProcess("GTFO.exe")]
    public class PluginSetup : BepInEx.Unity.IL2CPP.BasePlugin
    {
        /// <summary>
        /// One-shot guard for the activator repair in RepairGeomorph: that block runs only while
        /// this is true, and it sets the flag false when it finishes, so the repair happens at most
        /// once per process.
        /// </summary>
        public static bool m_RepairGeomorph = true;

        /// <summary>
        /// Static copy of the plugin logger, set at the start of Load so static helpers and patch
        /// classes in other namespaces can log; code that logs before Load runs would find it null.
        /// </summary>
        public static BepInEx.Logging.ManualLogSource logSource;
        public override void Load()
        {
            logSource = Log;
            // The folder must exist before the loaders run: HackDoorConfigSetup writes its default
            // JSON here when its file is missing, and File.WriteAllText does not create
            // directories.
            if (!Directory.Exists(Path.Combine(ConfigManager.CustomPath, "ExtraSettings")))
                Directory.CreateDirectory(Path.Combine(ConfigManager.CustomPath, "ExtraSettings"));

            // The loaders run once, at plugin load; HackDoorConfigSetup shows the pattern of
            // either filling a static list from a JSON file or writing a one-entry template.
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
            CustomGearConfigSetup.Load();
            CustomSpawnCapSetup.Load();
            CustomSpawnPointSetup.Load();
            CustomExtractionSetup.Load();
            TokenConfigSetup.Load();
            CustomPouncerDataSetup.Load();
            GetBackToElevatorConfigSetup.Load();
            OxygenEnvironmentSetup.Load();

            // Because ignoreSetup is true and SetupGondola is false, only the shard-loading branch
            // of RepairGeomorph runs from this event.
            AssetShardManager.OnStartupAssetsLoaded += new System.Action(() => RepairGeomorph(true, false));

            Harmony.CreateAndPatchAll(typeof(StartGame_Awake_Postfix));
        }

        /// <summary>
        /// Three independent steps chosen by the arguments: the activator repair runs when
        /// m_RepairGeomorph is set and ignoreSetup is false, the GEO_MINI_1x1_C shard is loaded
        /// additively when ignoreSetup is true, and the gondola trigger gets a MovingPlatformScript
        /// when SetupGondola is true. Example: (false, true) with the guard still set runs the
        /// repair and then the gondola step, and the second block loads no shard.
        /// </summary>
        public static void RepairGeomorph(bool ignoreSetup, bool SetupGondola)
        {
            if (m_RepairGeomorph && !ignoreSetup)
            {
                // The load is asynchronous and is not awaited before the next lines run.
                AssetShardManager.LoadShardAsync(AssetBundleName.LEVEL_BUILDER, AssetBundleShard.GEO_MINI_1x1_C, null, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                var GeomorphR2 = AssetAPI.GetLoadedAsset("Assets/MyPrefabs/Geomorphs/ServiceGeos/Gardens_Hub_MC_01_Activator.prefab").TryCast<GameObject>();
                logSource.LogError(GeomorphR2.name);
                var ActivatorAlignR2 = GeomorphR2.transform.FindChild("AreaA/EnvProps/ActivatorPlatform/ActivatorAlign");
                logSource.LogError(ActivatorAlignR2.name);
                string hsuObject = "DataExtractorDevice_DataSphere";
                // FindObjectsOfTypeAll needs an Il2Cpp type, so the managed type is converted with
                // Il2CppType.From; the results come back as base objects and are cast to
                // LG_HSUActivator_Core.
                var array = UnityEngine.Object.FindObjectsOfTypeAll(Il2CppType.From(typeof(LG_HSUActivator_Core)));

                var arrayR2 = array.Select(x => x.Cast<LG_HSUActivator_Core>()).ToArray();
                logSource.LogError(arrayR2.Length);
                foreach (LG_HSUActivator_Core activatorCore in arrayR2)
                {
                    // Every object with this exact name is copied, so several matches give several
                    // copies under the same anchor.
                    if (activatorCore.name == hsuObject) //Found the one
                    {
                        LG_HSUActivator_Core LG_HSUActivator_CoreCopy = GameObject.Instantiate(activatorCore);
                        // The copy is parented to the ActivatorAlign anchor first and then given
                        // its world position and rotation, so it sits exactly on the anchor.
                        LG_HSUActivator_CoreCopy.gameObject.transform.parent = ActivatorAlignR2;
                        LG_HSUActivator_CoreCopy.gameObject.transform.position = ActivatorAlignR2.position;
                        LG_HSUActivator_CoreCopy.gameObject.transform.eulerAngles = ActivatorAlignR2.eulerAngles;
                        logSource.LogDebug($"Fixing Activator Geo");

                    }
                }
                // Cleared after the loop whether or not any match was found, so an unsuccessful
                // search is not repeated.
                m_RepairGeomorph = false;
            }
            if(ignoreSetup)
            {
                AssetShardManager.LoadShardAsync(AssetBundleName.LEVEL_BUILDER, AssetBundleShard.GEO_MINI_1x1_C, null, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                logSource.LogError("Ignoring setup, just loading shard!");
            }
            if(SetupGondola)
            {
                var GondolaPrefabR2 = AssetAPI.GetLoadedAsset("Assets/MyPrefabs/Geomorphs/TechGeomorphs/Tech_I_MC_Gondola.prefab").TryCast<GameObject>();
                var GondolaTriggerR2 = GondolaPrefabR2.transform.FindChild("Anim_Gondola/Gondola/Trigger").gameObject;
                GondolaTriggerR2.AddComponent<GameScripts.MovingPlatformScript>();
            }
        }

        /// <summary>
        /// Turns the main-menu intro into a bundled video: loads a sound bank from the custom
        /// folder, registers the injected audio component, forces the intro page into its
        /// DeathScare step, points its bgScare1 player at the clip, resets its position and scales
        /// it by 1.6 by 1.35, and chains onVideoEnd so the intro moves on when playback ends.
        /// </summary>
        public static void OnStartupAssetsLoad()
        {
            string assetPath = $"assets/bundledassets/testbundle/introclip.mp4";
            {
                // The result of LoadBNK and the bank ID are only logged; a failed load does not
                // stop the video setup.
                logSource.LogError(LoadBNK(File.ReadAllBytes(ConfigManager.CustomPath + "\\HopeSound.bnk"), out uint bnkID));
                logSource.LogError(bnkID);
                // An injected MonoBehaviour type must be registered with the Il2Cpp runtime before
                // AddComponent is called with it at the end of this block.
                ClassInjector.RegisterTypeInIl2Cpp<GameScripts.AudioPlayerOnStartup>();
                MainMenuGuiLayer.Current.PageIntro.m_step = CellMenu.CM_IntroStep.DeathScare;
                MainMenuGuiLayer.Current.PageIntro.m_bgScare1.clip = AssetAPI.GetLoadedAsset(assetPath).TryCast<VideoClip>();
                MainMenuGuiLayer.Current.PageIntro.m_bgScare1.gameObject.active = true;
                MainMenuGuiLayer.Current.PageIntro.m_bgScare1.gameObject.transform.localPosition = new Vector3(0,0,0);
                MainMenuGuiLayer.Current.PageIntro.m_bgScare1.transform.localScale = new Vector3(1.6f, 1.35f, 1);
                // AddListener keeps any handler already in loopPointReached and adds onVideoEnd to
                // it, rather than replacing it.
                MainMenuGuiLayer.Current.PageIntro.m_bgScare1.loopPointReached = AddListener(MainMenuGuiLayer.Current.PageIntro.m_bgScare1.loopPointReached, (Action<VideoPlayer>)onVideoEnd);
                MainMenuGuiLayer.Current.PageIntro.m_bgScare1.Play();
                MainMenuGuiLayer.Current.PageIntro.m_bgScare1.gameObject.AddComponent<GameScripts.AudioPlayerOnStartup>().StartAudio();
            }
        }

        // Load sound bank from byte array
        public static bool LoadBNK(byte[] bytes, out uint bnkID)
        {
            // LoadBank receives a raw pointer, so the array is pinned to keep its address fixed;
            // when that address is not a multiple of 16, the bytes are first copied into an
            // aligned buffer. Any exception gives false, with bnkID set to 0.
            try
            {
                uint size = (uint)bytes.Length;
                var handle = System.Runtime.InteropServices.GCHandle.Alloc(bytes, GCHandleType.Pinned);
                IntPtr address = handle.AddrOfPinnedObject();
                // Masking with 15 keeps the low four bits of the address; a nonzero result means
                // the address is not a multiple of 16.
                if ((address.ToInt64() & (16 - 1)) != 0)
                {
                    // Copy into 16-byte aligned array
                    byte[] temp = new byte[bytes.Length + 16];

                    // The scratch array is 16 bytes longer than the data, so up to 15 bytes of
                    // leading padding still leave room for every byte.
                    IntPtr address2 = GCHandle.Alloc(temp, GCHandleType.Pinned).AddrOfPinnedObject();
                    int padding = 0;
                    if ((address2.ToInt64() & (16 - 1)) != 0)
                    {
                        Int64 s = address2.ToInt64();
                        // Rounds up to the next multiple of 16: for an address ending in 0x1008,
                        // adding 15 gives 0x1017 and clearing the low four bits gives 0x1010, so
                        // padding is 8.
                        s = (s + 15) & ~((Int64)15);
                        padding = (int)(s - address2.ToInt64());
                        address2 = ((IntPtr)((s)));
                    }

                    // The data starts at the padding offset, so its first byte sits at the aligned
                    // address passed to LoadBank.
                    Array.Copy(bytes, 0, temp, padding, bytes.Length);
                    address = address2;

                    // The original array is unpinned once it has been copied, because LoadBank
                    // reads from the scratch buffer.
                    handle.Free();

                    // size is still the original length, so the bank covers exactly the copied
                    // bytes, starting at the aligned address.
                    return AkSoundEngine.LoadBank(address, size, out bnkID) == AKRESULT.AK_Success;
                }
                else
                {
                    return AkSoundEngine.LoadBank(address, size, out bnkID) == AKRESULT.AK_Success;
                }
            }
            catch (System.Exception)
            {
                bnkID = 0;
                return false;
            }
        }

        /// <summary>
        /// Runs when the intro video reaches its end: stops the menu sound, hides the video object
        /// and calls OnSkip so the intro page moves on as if the player had skipped it.
        /// </summary>
        public static void onVideoEnd(VideoPlayer player)
        {
            CellMenu.CM_PageBase.s_sound.Stop();
            player.gameObject.active = false;
            MainMenuGuiLayer.Current.PageIntro.OnSkip();
        }

        /// <summary>
        /// Converts the managed delegate to the Il2Cpp type T1. If orig already holds handlers, the
        /// two are merged with Il2Cpp Delegate.Combine and the base-typed result is cast back to
        /// T1. With a null orig, the converted delegate is returned on its own.
        /// </summary>
        public static T1 AddListener<T1, T2>(T1 orig, T2 newDelegate) where T1 : Il2CppSystem.Delegate where T2 : Delegate
        {
            if (orig != null)
            {
                
                return Il2CppSystem.Delegate.Combine(orig, DelegateSupport.ConvertDelegate<T1>(newDelegate)).TryCast<T1>();
            }
            return DelegateSupport.ConvertDelegate<T1>(newDelegate);
        }
    }
}

namespace ReactorLightsOff.Patches
{
    /// <summary>
    /// The postfix runs every frame, so the reset below repeats for as long as the lobby is the
    /// current state; each assignment writes a fixed value, so repeats change nothing after the
    /// first frame.
    /// </summary>
    public static class GameStateManager_Update_Postfix
    {
        public static List<SNet_Player> PlayersInLobby = new List<SNet_Player>();
        [HarmonyPatch(typeof(GameStateManager), nameof(GameStateManager.Update))]
        public static void Postfix()
        {
            if (GameStateManager.CurrentStateName == eGameStateName.Lobby)
            {
                // The Count check keeps the debug line from being logged on every lobby frame once
                // the list is empty.
                if (PlayersInLobby.Count > 0)
                {
                    ExtraSettings.PluginInfo.PluginSetup.logSource.LogDebug($"Removing players | Count: {PlayersInLobby.Count}");
                    PlayersInLobby.Clear();
                }

                // Feature switches are turned off so the next level does not inherit a feature
                // from the previous run. LG_DimensionPortal_Setup_Postfix, for example, sets
                // CanAddTerminal again only when a config entry matches the new level.
                LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.HackDoorOpenActive = false;
                LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.OpenDoorOnScanComplete = false;
                LG_DimensionPortal_Setup_Postfix.CanAddTerminal = false;
                Builder_BuildDone_Postfix.TimedUnlockActive = false;
                GS_InLevel_Enter_Postfix.IntervalActive = false;
                LG_PowerGenerator_Core_Setup_Postfix.ReactorActive = false;
                LG_WardenObjective_OnBuildDone_Postfix.ShowTimer = false;
                LG_WardenObjective_OnBuildDone_Postfix.StartMalfunction = false;
                LG_WardenObjective_OnBuildDone_Postfix.CreateLightCollection = false;
                Builder_Build_Postfix.MovableScansActive = false;
                Builder_Build_Postfix.RandomizedScansActive = false;
                Builder_Build_Postfix.TerminalAlarmActive = false;
                Builder_Build_Postfix.CustomReactorPlacementActive = false;
                Builder_BuildDone_Postfix.TemperatureZoneActive = false;
                LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.ChangeExtractionScan = false;
                MWS_Charge_Enter_Postfix.MeleeSlowedDown = false;
                BulletWeapon_Update_Postfix.ReloadSlowedDown = false;
                ResetManager.HasCheckpointBeenCalledGlobal = false;

                Builder_BuildDone_Postfix.LightsOffObjectiveActive = false;
                // These first-time flags are set back to true, not false, so the first-time
                // branches of those patches run again on the next build.
                LG_PopulateFunctionMarkersInZoneJob_TriggerFunctionBuilder_Postfix.IsFirstTime = true;

                Builder_Build_Postfix.CustomPrefabsActive = false;
                Builder_Build_Postfix.CustomReactorActive = false;
                Builder_Build_Postfix.RandomTerminalUplinksActive = false;

                LG_Distribute_WardenObjective_Build_Prefix.IsFirstTime = true;
                LG_PopulateFunctionMarkersInZoneJob_TriggerFunctionBuilder_Postfix.isFirstTimeHiding = true;
                // Counters, timers and static indices go back to zero, and the extraction scan
                // references go back to null, so the next level starts without values from the
                // last one.
                LG_WardenObjective_OnBuildDone_Postfix.BackupMalfunctionTimer = 0f;
                ES_Dead_CommonEnter_Postfix.NumberOfEnemiesKilled = 0;
                EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic = 0;
                LG_WardenObjective_OnBuildDone_Postfix.ReactorIndexStatic = 0;

                LG_WardenObjective_Reactor_Update_Postfix.NumberOfGeneratorsDone = 0;
                LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalsDone = 0;
                LG_WardenObjective_Reactor_Update_Postfix.ReactorWaveIndexStatic = 0;
                Builder_Build_Postfix.MovableScanIndexStatic = 0;
                Builder_Build_Postfix.RandomizedScansStaticIndex = 0;
                Builder_Build_Postfix.TerminalAlarmStaticIndex = 0;
                Builder_Build_Postfix.CustomReactorStaticIndex = 0;
                Builder_BuildDone_Postfix.TemperatureZoneStaticIndex = 0;
                LG_WardenObjective_Reactor_Update_Postfix.NumberOfTerminalGathersDone = 0;
                LG_WardenObjective_Reactor_Update_Postfix.ReactorWaveTerminalGatherIndexStatic = 0;
                LG_WardenObjective_Reactor_Update_Postfix.ReactorWaveCorruptedUplinkIndexStatic = 0;
                BulletWeapon_Update_Postfix.SavedMultiplierSlowDown = 0;
                MWS_Charge_Enter_Postfix.SlowedDownMeleeMultiplier = 0;
                LG_WardenObjective_Reactor_Update_Postfix.NumberOfCorruptedTerminalsDone = 0;
                Builder_BuildDone_Postfix.NumberOfLightsOffObjective = 0;
                Builder_BuildDone_Postfix.LightsOffStaticIndex = 0;
                ChainedPuzzleInstance_SetupMovement_Postfix.ScanCreationIndex = 0;
                LG_WardenObjective_Reactor_Update_Postfix.NumberOfHSUInsertsDone = 0;
                LG_WardenObjective_Reactor_Update_Postfix.ReactorHSUInstertStaticIndex = 0;
                Builder_Build_Postfix.CustomPrefabStaticIndex = 0;
                Builder_Build_Postfix.CustomDisinfectStationIndex = 0;
                Builder_Build_Postfix.CustomReactorIndex = 0;
                Builder_Build_Postfix.RandomTerminalUplinkIndex = 0;
                LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.NewExtractionScan = null;
                LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix.NewExtractionMarker = null;
                // Clear on an empty collection does nothing, so these Count checks only skip the
                // call; clearing drops the references gathered during the level that was left.
                if (SyncingManager.TerminalsNeedingPasswords.Count > 0)
                {
                    SyncingManager.TerminalsNeedingPasswords.Clear();
                }
                if (EnemyAgent_Setup_Postfix.AllEnemies.Count > 0)
                {
                    EnemyAgent_Setup_Postfix.AllEnemies.Clear();
                }
                if (LG_PowerGenerator_Core_Setup_Postfix.PowerGeneratorsInLevel.Count > 0)
                {
                    LG_PowerGenerator_Core_Setup_Postfix.PowerGeneratorsInLevel.Clear();
                }
                if (SyncingManager.TimedDoorsCollection.Count > 0)
                {
                    SyncingManager.TimedDoorsCollection.Clear();
                }

                if (SyncingManager.PortalTerminalCollection.Count > 0)
                {
                    SyncingManager.PortalTerminalCollection.Clear();
                }

                if (SyncingManager.HackDoorCollection.Count > 0)
                {
                    SyncingManager.HackDoorCollection.Clear();
                }
                if (SyncingManager.TerminalAlarmCollection.Count > 0)
                {
                    SyncingManager.TerminalAlarmCollection.Clear();
                }
                if (SyncingManager.LightsOffObjectiveCollection.Count > 0)
                {
                    SyncingManager.LightsOffObjectiveCollection.Clear();
                }

                if (SyncingManager.ReactorBackdoorTerminalsCollection.Count > 0)
                {
                    SyncingManager.ReactorBackdoorTerminalsCollection.Clear();
                }
                if (SyncingManager.uplinkReactorTerminalCollections.Count > 0)
                {
                    SyncingManager.uplinkReactorTerminalCollections.Clear();
                }

                if (SyncingManager.CorruptedReactorTerminalCollections.Count > 0)
                {
                    SyncingManager.CorruptedReactorTerminalCollections.Clear();
                }

            }
        }
    }
}
