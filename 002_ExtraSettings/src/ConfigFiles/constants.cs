/*
 * Defines plain data classes for per-level and per-enemy settings. They cover spawn overrides,
 * lighting and fog prefabs, hack and scan doors, hunter and lights-on objectives, tokens, oxygen,
 * pouncer tuning, shader edits and gear modifiers. None has a method besides its constructor, so
 * the classes only carry values and all behaviour lives elsewhere. Top-level configs hold lists of
 * secondary configs, which in turn nest zone, spawn and event records. Constructors fill defaults
 * and usually seed each nested list with one default entry, while the oxygen and pouncer classes
 * have no constructor and keep C# defaults, leaving their strings and nested objects null.
 */
using System.Collections.Generic;
using UnityEngine;
using GameData;
using AK;
using LevelGeneration;
using SNetwork;
using Player;
using UnityEngine.Rendering.PostProcessing;
using Enemies;
using AssetShards;
using GTFO.API.Utilities;
using ExtraSettings.ConfigFiles;
using GTFO.API;
using Il2CppInterop.Runtime.Injection;

namespace ExtraSettings.ConfigFiles
{
    /// <summary>
    /// Groups proximity settings for the enemies listed in EnemyID. These are two node-distance
    /// limits, stamina cost and tick values, heat values with their own tick, and wake-up rules.
    /// Every numeric member defaults to 0 and every flag to false.
    /// </summary>
    public class EnemyStaminaProximityConfig
    {
        /// <summary>
        /// The list built by this initializer is discarded, because the constructor assigns a new
        /// one after field initializers have run.
        /// </summary>
        public List<uint> EnemyID = new List<uint>();
        public EnemyStaminaProximityConfig()
        {
            EnemyID = new List<uint>();
            // A default instance therefore lists one enemy ID, 0, rather than none.
            EnemyID.Add(0);
            NodeDistanceUnblockedForHeat = 0;
            NodedistanceUnblockedForStamina = 0;
            IncreaseStaminaIfCloseBy = false;
            MaximumDistanceToEnemy = 0;
            DistanceAffectsStamina = false;
            AmountofStaminaMaximumDistance = 0;
            DefaultStaminaCost = 0;
            StaminaTickDelay = 0;
            WakeUpOnProximity = false;
            WakeUpInstantly = false;
            UseHeat = false;
            DistanceToWakeup = 0;
            MaxHeat = 0;
            HeatPerTick = 0;
            HeatTickDelay = 0;
        }

        /// <summary>
        /// Stamina and heat get separate node-distance limits. The stamina one is spelled with a
        /// lowercase d, and the spelling is kept as is.
        /// </summary>
        public int NodedistanceUnblockedForStamina {get; set;}
        public int NodeDistanceUnblockedForHeat {get; set;}
        public bool IncreaseStaminaIfCloseBy{get; set;}
        public float MaximumDistanceToEnemy {get; set;}
        public bool DistanceAffectsStamina {get; set;}
        public float AmountofStaminaMaximumDistance {get; set;}
        public float DefaultStaminaCost {get; set;}
        public float StaminaTickDelay {get; set;}
        public bool WakeUpOnProximity {get; set;}
        public bool WakeUpInstantly {get; set;}
        /// <summary>
        /// UseHeat, MaxHeat, HeatPerTick and HeatTickDelay form the heat group, parallel to
        /// DefaultStaminaCost and StaminaTickDelay for stamina.
        /// </summary>
        public bool UseHeat {get; set;}
        public float DistanceToWakeup {get; set;}
        public float MaxHeat {get; set;}
        public float HeatPerTick {get; set;}
        public float HeatTickDelay {get; set;}
    }

    /// <summary>
    /// Describes one survival wave by settings and population IDs, a spawn type, a zone-override
    /// flag with its spawn location, and a float Delay.
    /// </summary>
    public class EnemyWaveInfo
    {
        public EnemyWaveInfo()
        {
            SurvivalWaveSettingsID = 0;
            SurvivalWavePopulationID = 0;
            WaveSpawnType = SurvivalWaveSpawnType.InMainSpawnLocation;
            OverrideSpawnZone = false;
            Delay = 0;
            // Built here so SpawnSettings is never null on a default instance even though
            // OverrideSpawnZone starts false. Its own defaults are Reality, Zone_0, MainLayer and
            // area 0.
            SpawnSettings = new OverridedSpawnSettings();
        }
        public uint SurvivalWaveSettingsID {get; set;}
        public uint SurvivalWavePopulationID {get; set;}
        public SurvivalWaveSpawnType WaveSpawnType {get; set;}
        public bool OverrideSpawnZone {get; set;}
        public OverridedSpawnSettings SpawnSettings {get; set;}
        public float Delay {get; set;}
    }

    /// <summary>
    /// Places an exit spawn point for the level in LevelID by dimension, zone, layer and area
    /// index, plus two Vector3 positions and a chained puzzle ID. Nothing here ties the zone fields
    /// to the vectors.
    /// </summary>
    public class ExitSpawnPointOverride
    {
        public ExitSpawnPointOverride()
        {
            LevelID = 0;
            // The internalName "Test" and internalEnabled false pair recurs on the configs below
            // that have a constructor and carry these members.
            internalName = "Test";
            internalEnabled = false;
            DimensionIndex = eDimensionIndex.Reality;
            Zone = eLocalZoneIndex.Zone_0;
            Layer = LG_LayerType.MainLayer;
            AreaIndex = 0;
            // Defaults to 4 rather than 0, unlike ChainedPuzzleID in HackSecurityDoorSecondConfig
            // and OpenDoorOnScanCompleteSecondConfig.
            ChainedPuzzleID = 4;
            // Both vectors start at the origin, the same value as Vector3.zero.
            SpawnPointLocation = new Vector3(0, 0, 0);
            MarkerPosition = new Vector3(0f, 0f, 0f);
        }

        public uint LevelID {get; set;}
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public eDimensionIndex DimensionIndex {get; set;}
        public eLocalZoneIndex Zone {get; set;}
        public LG_LayerType Layer {get; set;}
        public int AreaIndex {get; set;}
        public uint ChainedPuzzleID {get; set;}
        public Vector3 SpawnPointLocation {get; set;}
        public Vector3 MarkerPosition {get; set;}
    }

    /// <summary>
    /// Settings for one effect volume on the prefab child found at ChildPath. They give light
    /// color, what the volume contains and how it modifies, ordering and inversion, and range,
    /// intensity and density values.
    /// </summary>
    public class FogSpherePrefabInfo
    {
        public FogSpherePrefabInfo()
        {
            ChildPath = "";
            // Unity's three-argument Color sets alpha to 1, so this default is opaque black, as is
            // every Color(0,0,0) default in the document.
            LightColor = new Color(0,0,0);
            Content = eEffectVolumeContents.Lights;
            Modification = eEffectVolumeModification.Override;
            ModificationScale = 0;
            // effectOrder is the only numeric member here that starts non-zero, at 1.
            effectOrder = 1;
            invert = false;
            MinRange = 0;
            MaxRange = 0;
            Intensity = 0;
            Density = 0;
        }

        public string ChildPath {get; set;}
        public Color LightColor {get; set;}
        public eEffectVolumeContents Content {get; set;}
        public eEffectVolumeModification Modification {get; set;}
        public float ModificationScale {get; set;}
        public int effectOrder {get; set;}
        public bool invert {get; set;}
        public float MinRange {get; set;}
        public float MaxRange {get; set;}
        public float Intensity {get; set;}
        public float Density {get; set;}
    }

    /// <summary>
    /// Light overrides for a child object at ChildPath: color, intensity and range, all zeroed by
    /// default and with an empty path.
    /// </summary>
    public class FX_LightsConfigs
    {
        public FX_LightsConfigs()
        {
            ChildPath = "";
            LightColor = new Color(0,0,0);
            Intensity = 0;
            Range = 0;
        }
        public string ChildPath {get; set;}
        public Color LightColor {get; set;}
        public float Intensity {get; set;}
        public float Range {get; set;}
    }

    /// <summary>
    /// Names a zone by local index, layer and dimension, the same triple used across these configs,
    /// plus a flag to despawn enemies. The default points at Zone_0 of the main layer in Reality.
    /// </summary>
    public class GeneralZoneInformation
    {
        public GeneralZoneInformation()
        {
            ZoneIndex = eLocalZoneIndex.Zone_0;
            ZoneLayer = LG_LayerType.MainLayer;
            ZoneDimension = eDimensionIndex.Reality;
            DespawnEnemiesIfAny = false;
        }
        public eLocalZoneIndex ZoneIndex {get; set;}
        public LG_LayerType ZoneLayer {get; set;}
        public eDimensionIndex ZoneDimension {get; set;}
        public bool DespawnEnemiesIfAny {get; set;}
    }

    /// <summary>
    /// Names a generator by ChildAlign and Name and picks its GeneratorSetupType,
    /// DistributePowercell by default.
    /// </summary>
    public class GeneratorInfo
    {
        public GeneratorInfo()
        {
            ChildAlign = "";
            Name = "";
            SetupType = GeneratorSetupType.DistributePowercell;
        }

        public string ChildAlign {get; set;}
        public string Name {get; set;}
        public GeneratorSetupType SetupType {get; set;}
    }

    /// <summary>
    /// Level-scoped list of security door lock entries, each pairing a chained puzzle ID with wave
    /// IDs and a hack-miss flag.
    /// </summary>
    public class HackSecurityDoorConfig
    {
        public HackSecurityDoorConfig()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            // Replaces the field initializer's list with one holding a single default entry. An
            // unedited config therefore has one door entry with puzzle ID 0 and
            // SpawnEnemyWaveOnHackMiss false.
            DoorLockInfo = new List<HackSecurityDoorSecondConfig>();
            DoorLockInfo.Add(new HackSecurityDoorSecondConfig());
        }

        public uint LevelID {get; set;}
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        /// <summary>
        /// Like every List member in this document, this is a public field, while the scalar
        /// members are auto-properties.
        /// </summary>
        public List<HackSecurityDoorSecondConfig> DoorLockInfo = new List<HackSecurityDoorSecondConfig>();
    }

    /// <summary>
    /// One door lock entry. Its population member is named SurvivalWavePopulationSetting, while
    /// EnemyWaveInfo calls the matching value SurvivalWavePopulationID.
    /// </summary>
    public class HackSecurityDoorSecondConfig
    {
        public HackSecurityDoorSecondConfig()
        {
            ChainedPuzzleID = 0;
            SurvivalWavePopulationSetting = 0;
            SurvivalWaveSettingsID = 0;
            SpawnEnemyWaveOnHackMiss = false;
        }

        public uint ChainedPuzzleID {get; set;}
        public uint SurvivalWavePopulationSetting {get; set;}
        public uint SurvivalWaveSettingsID {get; set;}
        public bool SpawnEnemyWaveOnHackMiss {get; set;}
    }

    /// <summary>
    /// Names an HSU activator by ChildAlign and Name, with an ActivatorType defaulting to
    /// HSUActivator. It has the same shape as GeneratorInfo with a different enum.
    /// </summary>
    public class HSUActivatorInfo
    {
        public HSUActivatorInfo()
        {
            ChildAlign = "";
            Name = "";
            Type = ActivatorType.HSUActivator;
        }

        public string ChildAlign {get; set;}
        public string Name {get; set;}
        public ActivatorType Type {get; set;}
    }

    /// <summary>
    /// Locates an HSU activator by zone, layer, dimension and index, and gives an item ID with a
    /// Vector3 placement for that item. All values default to zero or the first zone.
    /// </summary>
    public class HSUActivatorInfoReactorWaveConfig
    {
        public HSUActivatorInfoReactorWaveConfig()
        {
            HSUActivatorZone = eLocalZoneIndex.Zone_0;
            HSUActivatorLayer = LG_LayerType.MainLayer;
            HSUActivatorDimension = eDimensionIndex.Reality;
            HSU_ActivatorIndex = 0;
            ItemGoingIn = 0;
            ItemSpawnPlacement = new Vector3(0,0,0);
        }

        public eLocalZoneIndex HSUActivatorZone {get; set;}
        public LG_LayerType HSUActivatorLayer {get; set;}
        public eDimensionIndex HSUActivatorDimension {get; set;}
        public int HSU_ActivatorIndex {get; set;}
        public uint ItemGoingIn {get; set;}
        public Vector3 ItemSpawnPlacement {get; set;}
    }

    /// <summary>
    /// Holds only a ChildAlign path and a Name, both empty strings rather than null by default.
    /// </summary>
    public class HSUConfigInfo
    {
        public HSUConfigInfo()
        {
            ChildAlign = "";
            Name = "";
        }

        public string ChildAlign {get; set;}
        public string Name {get; set;}
    }

    /// <summary>
    /// Hunter objective for one level and one enemy ID. It combines a kill count, flags for intel,
    /// a custom progression message, boss-death events and objective completion, and kill-triggered
    /// event groups.
    /// </summary>
    public class HunterMainConfig
    {
        public HunterMainConfig()
        {
            EnemyID = 0;
            // ShowWardenIntel is the only flag in this class that defaults to true.
            ShowWardenIntel = true;
            showCustomProgressionMessage = false;
            ProgressionMessage = "";
            UseOnBossDeathEvents = false;
            numberOfKillsNeeded = 0;
            CompleteObjective = false;
            UseEventsOnKills = false;
            TargetedObjectiveLayer = LG_LayerType.MainLayer;
            EventsOnKills = new List<HunterObjectiveEventInfo>();
            // A default instance nests two levels deep: one HunterObjectiveEventInfo with
            // KillRequirement 0, which itself holds one default WardenEventDataConfig.
            EventsOnKills.Add(new HunterObjectiveEventInfo());
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
        }

        public uint EnemyID {get; set;}
        public bool ShowWardenIntel {get; set;}
        public bool showCustomProgressionMessage {get; set;}
        public string ProgressionMessage {get; set;}
        public bool UseOnBossDeathEvents {get; set;}
        public List<HunterObjectiveEventInfo> EventsOnKills = new List<HunterObjectiveEventInfo>();
        public int numberOfKillsNeeded {get; set;}
        public bool CompleteObjective {get; set;}
        public bool UseEventsOnKills {get; set;}
        public LG_LayerType TargetedObjectiveLayer {get; set;}
        public uint LevelID {get; set;}
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
    }

    /// <summary>
    /// Groups a list of events under a kill requirement. The constructor seeds the list with one
    /// default WardenEventDataConfig.
    /// </summary>
    public class HunterObjectiveEventInfo
    {
        public HunterObjectiveEventInfo()
        {
            KillRequirement = 0;
            EventsInfo = new List<WardenEventDataConfig>();
            EventsInfo.Add(new WardenEventDataConfig());
        }

        public int KillRequirement {get; set;}
        public List<WardenEventDataConfig> EventsInfo = new List<WardenEventDataConfig>();
    }

    /// <summary>
    /// Paths to a light prefab's spot ambient, ambient point and two emitter children, with
    /// category, scale, mesh colors for current and disabled states, light color and intensity. All
    /// paths start empty and all colors opaque black.
    /// </summary>
    public class LightPrefabInfo
    {
        public LightPrefabInfo()
        {
            SpotLightAmbientPath = "";
            AmbientPointPath = "";
            LightEmitterPath = "";
            SecondLightEmitterPath = "";
            AmbientPointScale = 0;
            LightCategory = LG_Light.LightCategory.Regular;
            UseLightMesh = false;
            LightMeshColorCurrent = new Color(0,0,0);
            LightMeshColorDisabled = new Color(0,0,0);
            LightColor = new Color(0,0,0);
            Intensity = 0;
        }
        public string SpotLightAmbientPath {get; set;}
        public string AmbientPointPath {get; set;}
        public string LightEmitterPath {get; set;}
        public string SecondLightEmitterPath {get; set;}
        public float AmbientPointScale {get;set;}
        public LG_Light.LightCategory LightCategory {get;set;}
        public bool UseLightMesh {get;set;}
        public Color LightMeshColorCurrent {get;set;}
        public Color LightMeshColorDisabled {get;set;}
        public Color LightColor {get;set;}
        public float Intensity {get;set;}
    }

    /// <summary>
    /// Lights-on objective for a level: the amount needed, a progression message, a target layer
    /// and an IsObjective flag, plus secondary entries that each name a zone to repair.
    /// </summary>
    public class LightsOnObjectiveMainConfig
    {
        public LightsOnObjectiveMainConfig()
        {
            ObjectiveAmountNeeded = 0;
            HaveCustomProgressionMessage = false;
            CustomProgressionMessage = "";
            TargetedObjectiveLayer = LG_LayerType.MainLayer;
            IsObjective = false;
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            ObjectiveInfo = new List<LightsOnObjectiveSecondaryConfig>();
            // Seeded with one default secondary entry, which itself carries one default event in
            // each of its three event lists.
            ObjectiveInfo.Add(new LightsOnObjectiveSecondaryConfig());
        }
        public int ObjectiveAmountNeeded {get; set;}
        public bool HaveCustomProgressionMessage {get; set;}
        public string CustomProgressionMessage {get; set;}
        public LG_LayerType TargetedObjectiveLayer {get; set;}
        public bool IsObjective {get; set;}
        public uint LevelID {get; set;}
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<LightsOnObjectiveSecondaryConfig> ObjectiveInfo = new List<LightsOnObjectiveSecondaryConfig>();
    }

    /// <summary>
    /// Describes how one zone is repaired. Either a terminal does it, with a command slot, optional
    /// verification on another or random terminal and an optional terminal move, or generators do.
    /// It then sets light intensity, door locking, affected zones and three event lists.
    /// </summary>
    public class LightsOnObjectiveSecondaryConfig
    {
        #region Repair Hack Specifics
        public LightsOnObjectiveSecondaryConfig()
        {
            ZoneNeedingRepaired = eLocalZoneIndex.Zone_0;
            ZoneDimensionNeedingRepaired = eDimensionIndex.Reality;
            ZoneLayerNeedingRepaired = LG_LayerType.MainLayer;
            RepairFromTerminal = false;
            TerminalRepairIndex = 0;
            // Both puzzle IDs in this constructor default to 4, matching ExitSpawnPointOverride.
            ChainedPuzzleID = 4;
            UniqueCommandSlotNumber = 0;
            NeedVerificationCode = false;
            VerifyCommandFromOtherTerminal = false;
            ChangeTerminalTransformation = false;
            NewAreaIndex = 0;
            newTerminalPosition = new Vector3(0,0,0);
            newTerminalRotation = new Vector3(0,0,0);
            VerificationChainedPuzzleID = 4;
            UniqueCommandSlotForVerification = 0;
            VerificationTerminalZoneIndex = eLocalZoneIndex.Zone_0;
            VerificationTerminalLayerType = LG_LayerType.MainLayer;
            VerificationTerminalDimensionIndex = eDimensionIndex.Reality;
            RandomTerminal = false;
            VerificationTerminalIndex = 0;
            RepairFromGenerators = false;
            NumberOfGeneratorsToPower = 0;
            NewLightIntensityOnRepair = 0;
            CloseAndLockSecurityDoor = false;
            // ZonesAffected starts empty, unlike the three event lists below, which each get one
            // default event.
            ZonesAffected = new List<GeneralZoneInformation>();
            EventsOnEndSequence = new List<WardenEventDataConfig>();
            EventsOnEndSequence.Add(new WardenEventDataConfig());
            EventsOnOtherTerminalVerifySequence = new List<WardenEventDataConfig>();
            EventsOnOtherTerminalVerifySequence.Add(new WardenEventDataConfig());
            EventsOnVerifyCodeStart = new List<WardenEventDataConfig>();
            EventsOnVerifyCodeStart.Add(new WardenEventDataConfig());
        }        
        public eLocalZoneIndex ZoneNeedingRepaired {get; set;}
        public eDimensionIndex ZoneDimensionNeedingRepaired {get; set;}
        public LG_LayerType ZoneLayerNeedingRepaired {get; set;}
        public bool RepairFromTerminal {get; set;}
        public int TerminalRepairIndex {get; set;}
        public uint ChainedPuzzleID {get; set;}
        public int UniqueCommandSlotNumber {get; set;}
        public bool NeedVerificationCode {get; set;}
        public bool VerifyCommandFromOtherTerminal {get; set;}
        public bool ChangeTerminalTransformation {get; set;}
        public int NewAreaIndex {get; set;}
        public Vector3 newTerminalPosition {get; set;}
        /// <summary>
        /// Rotation is held as a Vector3, not a Quaternion, and defaults to zero on all axes.
        /// </summary>
        public Vector3 newTerminalRotation {get; set;}
        public uint VerificationChainedPuzzleID {get; set;}
        public int UniqueCommandSlotForVerification {get; set;}
        public eLocalZoneIndex VerificationTerminalZoneIndex {get; set;}
        public LG_LayerType VerificationTerminalLayerType {get; set;}
        public eDimensionIndex VerificationTerminalDimensionIndex {get; set;}
        public bool RandomTerminal {get; set;}
        public int VerificationTerminalIndex{get; set;}
        public bool RepairFromGenerators {get; set;}
        public int NumberOfGeneratorsToPower {get; set;}
        public float NewLightIntensityOnRepair {get; set;}
        /// <summary>
        /// UseOldBehaviour is the one property the constructor leaves unset, so it keeps the bool
        /// default false.
        /// </summary>
        public bool UseOldBehaviour {get;set;}
        public bool CloseAndLockSecurityDoor {get;set;}
        #endregion
        public List<GeneralZoneInformation> ZonesAffected = new List<GeneralZoneInformation>();
        public List<WardenEventDataConfig> EventsOnEndSequence = new List<WardenEventDataConfig>();
        public List<WardenEventDataConfig> EventsOnVerifyCodeStart = new List<WardenEventDataConfig>();
        public List<WardenEventDataConfig> EventsOnOtherTerminalVerifySequence = new List<WardenEventDataConfig>();
    }

    /// <summary>
    /// Token collection setup. It holds the token count, messages for the locked door and the UI,
    /// the prefab to spawn and where its collider lives, the door to lock by zone, layer and
    /// dimension, and candidate layouts with a RandomizeLayout flag.
    /// </summary>
    public class MainTokenConfig
    {
        public MainTokenConfig()
        {
            AmountOfTokensToCollect = 0;
            // Both messages default to uppercase placeholder text rather than empty strings.
            DoorLockdownMessage = "MESSAGE THAT WILL SHOW UP ON DOOR";
            UIMessage = "MESSAGE THAT WILL SHOW UP ON UI";
            PrefabToSpawn = "";
            ColliderLocatedInChild = false;
            ChildColliderPath = "";
            RandomizeLayout = false;
            DoorZoneIndex = eLocalZoneIndex.Zone_0;
            DoorLayerType = LG_LayerType.MainLayer;
            DoorDimension = eDimensionIndex.Reality;
            Layouts = new List<TokePositionInfo>();
            // Seeds one default TokePositionInfo so Layouts is never empty on a fresh instance.
            Layouts.Add(new TokePositionInfo());
        }

        public int AmountOfTokensToCollect {get; set;}
        public string DoorLockdownMessage {get; set;}
        public string UIMessage {get; set;}
        public string PrefabToSpawn{get; set;}
        public bool ColliderLocatedInChild {get; set;}
        public string ChildColliderPath {get; set;}
        public bool RandomizeLayout {get; set;}
        public List<TokePositionInfo> Layouts = new List<TokePositionInfo>();
        public eLocalZoneIndex DoorZoneIndex {get; set;}
        public LG_LayerType DoorLayerType {get; set;}
        public eDimensionIndex DoorDimension {get; set;}
    }

    /// <summary>
    /// Picks a terminal by dimension, layer, zone and index, and a PasswordParts value in
    /// PartWitheld that defaults to Full.
    /// </summary>
    public class MakeShiftTerminalZoneSelectionData 
    {
        public MakeShiftTerminalZoneSelectionData()
        {
            TerminalDimension = eDimensionIndex.Reality;
            TerminalLayer = LG_LayerType.MainLayer;
            TerminalZoneIndex = eLocalZoneIndex.Zone_0;
            TerminalIndex = 0;
            PartWitheld = PasswordParts.Full;
        }
        public eDimensionIndex TerminalDimension {get; set;}
        public LG_LayerType TerminalLayer {get; set;}
        public eLocalZoneIndex TerminalZoneIndex {get; set;}
        public int TerminalIndex {get; set;}
        public PasswordParts PartWitheld {get; set;}
    }

    /// <summary>
    /// Names a marker by child path, an int type and a persistent ID, all empty or zero by default.
    /// </summary>
    public class MarkerInfo
    {
        public MarkerInfo()
        {
            MarkerPath = "";
            MarkerType = 0;
            MarkerPersistentID = 0;
        }
        public string MarkerPath {get; set;}
        public int MarkerType {get; set;}
        public uint MarkerPersistentID {get; set;}
    }

    /// <summary>
    /// Level-scoped list of scan entries, seeded with one default entry whose puzzle ID is 0 and
    /// whose two flags are false.
    /// </summary>
    public class OpenDoorOnScanCompleteConfig
    {
        public OpenDoorOnScanCompleteConfig()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            DoorInfo = new List<OpenDoorOnScanCompleteSecondConfig>();
            DoorInfo.Add(new OpenDoorOnScanCompleteSecondConfig());
        }
        public uint LevelID {get; set;}
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }

        public List<OpenDoorOnScanCompleteSecondConfig> DoorInfo = new List<OpenDoorOnScanCompleteSecondConfig>();
    }

    /// <summary>
    /// Ties a chained puzzle ID to two flags, opening a door on completion and marking an exit
    /// scan, both false by default.
    /// </summary>
    public class OpenDoorOnScanCompleteSecondConfig
    {
        public OpenDoorOnScanCompleteSecondConfig()
        {
            ChainedPuzzleID = 0;
            OpenDoorOnScanComplete = false;
            IsWardenExpeditionExitScan = false;
        }
        public uint ChainedPuzzleID {get; set;}
        public bool OpenDoorOnScanComplete {get; set;}
        public bool IsWardenExpeditionExitScan {get; set;}
    }

    /// <summary>
    /// Spawn location held by EnemyWaveInfo.SpawnSettings. It defaults to area 0 of Zone_0 on the
    /// main layer in Reality.
    /// </summary>
    public class OverridedSpawnSettings
    {
        public OverridedSpawnSettings()
        {
            DimensionForSpawn = eDimensionIndex.Reality;
            ZoneForSpawn = eLocalZoneIndex.Zone_0;
            LayerForSpawn = LG_LayerType.MainLayer;
            AreaIndex = 0;
        }

        public eDimensionIndex DimensionForSpawn {get; set;}
        public eLocalZoneIndex ZoneForSpawn {get; set;}
        public LG_LayerType LayerForSpawn {get; set;}
        public int AreaIndex {get; set;}
    }

    /// <summary>
    /// Oxygen setup for a level: gain and decrease values and per-zone entries. With no
    /// constructor, internalName is null, internalEnabled is false and both floats are 0 unless
    /// set.
    /// </summary>
    public class OxygenConfigMain
    {
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public uint LevelID {get; set;}
        public float OxygenGain {get; set;}
        public float OxygenDecrease {get; set;}
        /// <summary>
        /// Starts empty, so unlike the seeded lists elsewhere a default object has no zone entries.
        /// </summary>
        public List<OxygenConfigSecondary> ZoneInfo = new List<OxygenConfigSecondary>();
        
    }

    /// <summary>
    /// Names a zone, whether oxygen decreases there, and the stations placed in it.
    /// StationPlacements starts empty.
    /// </summary>
    public class OxygenConfigSecondary
    {
        public eLocalZoneIndex ZoneIndex {get; set;}
        public LG_LayerType ZoneLayer {get; set;}
        public eDimensionIndex ZoneDimension {get; set;}
        public bool DecreaseOxygen {get; set;}
        public List<OxygenStationPlacement> StationPlacements = new List<OxygenStationPlacement>();
    }

    /// <summary>
    /// One station: prefab path, child path to its interaction, position and rotation vectors,
    /// setup type, number of uses and oxygen given. Both strings default to null here since there
    /// is no constructor.
    /// </summary>
    public class OxygenStationPlacement
    {
        public string PrefabPath {get; set;}
        public string ChildPathToInteraction {get; set;}
        public Vector3 Position {get; set;}
        public Vector3 Rotation {get; set;}
        public OxygenStationSetupType SetupType {get; set;}
        public int AmountofUses {get; set;}
        public float AmountOfOxygenGiven {get; set;}
    }

    /// <summary>
    /// Links an enemy ID to pouncer tuning. PouncerData and every object nested below it default to
    /// null, so each level stays null until assigned.
    /// </summary>
    public class PouncerConfigData
    {
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public uint EnemyId { get; set; }
        public PouncerData PouncerData { get; set; } 
    }

    /// <summary>
    /// Two float modifiers, for speed and acceleration, reused for dash movement and for held
    /// pathing speed.
    /// </summary>
    public class PouncerMovementData
    {
        public float SpeedModifier { get; set; }
        public float AccelerationModifier { get; set; }
    }

    /// <summary>
    /// Timings and damage values for holding a player, plus a PathingData reference that is null by
    /// default.
    /// </summary>
    public class PouncerHeldData
    {    
        public float HeldStartAnimationDuration { get; set; }
        public float MaxHeldDuration { get; set; }
        public float DamageToPlayerPerSecond { get; set; }
        public float DamageOnStartHolding { get; set; }
        public float AfterHeldRunAwayDuration { get; set; }
        public float SpitOutStateDuration { get; set; }
        public PouncerHeldPathingData PathingData { get; set; }
    }

    /// <summary>
    /// A distance to keep and a change rate, with a nested speed modifier. The type serves both
    /// HeldData.PathingData and PouncerData.CombatPathing.
    /// </summary>
    public class PouncerHeldPathingData
    {
        public float TryToKeepDistance { get; set; }
        public float DistanceChangeRate { get; set; }
        public PouncerMovementData SpeedModificationData { get; set; }
    }

    /// <summary>
    /// Min and Max bound a dash cooldown. Nothing here enforces that Min does not exceed Max.
    /// </summary>
    public class PouncerDashCoolDown
    {
        public float Min { get; set; }
        public float Max { get; set; }
    }

    /// <summary>
    /// Root of the pouncer tuning tree. It holds dash movement, held data, combat pathing and
    /// cooldown, then charge, consume and dash durations, stagger thresholds and duration, and a
    /// line-of-sight requirement for dashing.
    /// </summary>
    public class PouncerData
    {
        public PouncerMovementData DashMovementModifier { get; set; }
        public PouncerHeldData HeldData { get; set; }
        public PouncerHeldPathingData CombatPathing { get; set; }
        public PouncerDashCoolDown DashCoolDown { get; set; }
        public float ChargeDuration { get; set; }
        public float ConsumeDuration { get; set; }
        public float DashMaxTime { get; set; }
        public float ChargeStaggerDamageThreshold { get; set; }
        public float DashStaggerDamageThreshold { get; set; }
        public float StaggerDuration { get; set; }
        public bool LOSRequiredForDash { get; set; }
    }

    /// <summary>
    /// Shader swap for a prefab, applied to all objects or to one ChildPath and material index. It
    /// includes optional name exclusions and optional property edits.
    /// </summary>
    public class PrefabShaderInfo
    {
        public PrefabShaderInfo()
        {
            ApplyToAll = false;
            ExludeObjects = false;
            // NamesToExlude starts empty, while PropertyEdits below is seeded with one default
            // edit.
            NamesToExlude = new List<string>();
            ShaderName = "";
            MaterialIndex = 0;
            UsingMeshRenderer = false;
            ChildPath = "";
            EditShaderProperties = false;
            PropertyEdits = new List<ShaderPropertiesEdit>();
            PropertyEdits.Add(new ShaderPropertiesEdit());
        }
        public bool ApplyToAll {get; set;}
        public bool ExludeObjects {get; set;}
        public List<string> NamesToExlude = new List<string>();
        public string ShaderName {get; set;}
        public int MaterialIndex{get; set;}
        public bool UsingMeshRenderer {get; set;}
        public string ChildPath {get; set;}
        public bool EditShaderProperties {get; set;}
        public List<ShaderPropertiesEdit> PropertyEdits = new List<ShaderPropertiesEdit>();
    }

    /// <summary>
    /// One property edit keyed by name. IsColor, IsFloat and IsBool each flag one of the matching
    /// value members, and all three start false, so a default edit selects no value type.
    /// </summary>
    public class ShaderPropertiesEdit
    {
        public ShaderPropertiesEdit()
        {
            PropertyToEdit = "";
            IsColor = false;
            ColorValue = new Color(0,0,0);
            IsFloat = false;
            FloatValue = 0;
            IsBool = false;
            BoolValue = false;
        }
        public string PropertyToEdit {get; set;}
        public bool IsColor {get; set;}
        public Color ColorValue {get; set;}
        public bool IsFloat {get; set;}
        public float FloatValue {get; set;}
        public bool IsBool {get;set;}
        public bool BoolValue {get;set;}
    }

    /// <summary>
    /// Holds a prefab path, a UsePrefabPath flag, and a game object path or name to find. The
    /// strings start empty and the flag false.
    /// </summary>
    public class PrefabSpawnerConfig
    {
        public PrefabSpawnerConfig()
        {
            PrefabSpawnerPath = "";
            UsePrefabPath = false;
            GameobjectPathorNameToFind = "";
        }
        public string PrefabSpawnerPath {get; set;}
        public bool UsePrefabPath {get; set;}
        public string GameobjectPathorNameToFind {get; set;}
    }

    /// <summary>
    /// Per-archetype gear tweaks: sentry tagging, ping and detection settings, firing an item,
    /// reload, ammo and foam flags, force and pellet amount, and damage bonuses against tagged
    /// enemies.
    /// </summary>
    public class PublicGearModifier
    {
        public PublicGearModifier()
        {
            ArchetypeID = 0;
            isSentry = false;
            HaveSound = false;
            SentryTagsEnemiesStatically = false;
            SentryPingTime = 0;
            DetectionRadius = 0;
            CanTagHibernating = false;
            RetagEnemies = false;
            FiresItem = false;
            ItemIdToFire = 0;
            NoReloadRequired = false;
            InfiniteAmmo = false;
            FoamBullets = false;
            ForceApplied = 0;
            AmountOfPellets = 0;
            DealMoreDamageIfEnemyTagged = false;
            // DamageMultiplier is the only numeric default here that is not 0. At 1 it leaves a
            // value unchanged when multiplied, whereas 0 would zero it.
            DamageMultiplier = 1f;
            TagEnemiesOnHit = false;
        }

        public uint ArchetypeID {get;set;}
        public bool isSentry {get;set;}
        public bool HaveSound {get;set;}
        public bool SentryTagsEnemiesStatically {get;set;}
        public float SentryPingTime {get;set;}
        public float DetectionRadius {get;set;}
        public bool CanTagHibernating {get;set;}
        public bool RetagEnemies {get;set;}
        public bool FiresItem {get;set;}
        public uint ItemIdToFire {get;set;}
        public bool NoReloadRequired {get;set;}
        public bool InfiniteAmmo {get;set;}
        public bool FoamBullets {get;set;}
        public float ForceApplied {get;set;}
        /// <summary>
        /// AmountOfPellets is a float, not an int, so a whole count such as 8 is stored as 8.0.
        /// </summary>
        public float AmountOfPellets {get;set;}
        public bool DealMoreDamageIfEnemyTagged {get;set;}
        public float DamageMultiplier {get;set;}
        public bool TagEnemiesOnHit {get;set;}
    }

    /// <summary>
    /// Level-scoped list of candidate doors, seeded with one default RandomAlarmSecondaryConfig so
    /// a fresh instance is never empty.
    /// </summary>
    public class RandomAlarmMainConfig
    {
        public RandomAlarmMainConfig()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            PossibleRandomDoors = new List<RandomAlarmSecondaryConfig>();
            PossibleRandomDoors.Add(new RandomAlarmSecondaryConfig());
        }

        public uint LevelID {get; set;}
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<RandomAlarmSecondaryConfig> PossibleRandomDoors = new List<RandomAlarmSecondaryConfig>();
    }
}
