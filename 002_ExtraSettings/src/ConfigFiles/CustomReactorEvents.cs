/*
 * Reactor settings per level, and events during reactor waves. CustomReactorsMainConfig and
 * CustomReactorEventsConfig each tie a level ID, a name and an enable flag to a list.
 * CustomReactorSecondaryConfig entries place and align a reactor and its terminal.
 * CustomReactorEventsFixed entries name a reactor by dimension, layer and zone and carry
 * malfunction, light and wave settings. Each wave entry turns on optional steps through flags such
 * as PowerReactor, UplinkReactor, UseBackDoorCommand, TerminalGather and CorruptedUplinks, each
 * next to the counts, texts and locations it uses. Every constructor seeds its lists with one
 * default entry.
 */
using GameData;
using LevelGeneration;
using System.Collections.Generic;
using UnityEngine;


namespace ExtraSettings.ConfigFiles
{
    /// <summary>
    /// Groups reactor event entries for one level; the constructor replaces the initializer's empty
    /// ReactorInfos with a one-entry list.
    /// </summary>
    public class CustomReactorEventsConfig
    {
        public CustomReactorEventsConfig()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            ReactorInfos = new List<CustomReactorEventsFixed>();
            ReactorInfos.Add(new CustomReactorEventsFixed());
        }
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<CustomReactorEventsFixed> ReactorInfos = new List<CustomReactorEventsFixed>();
    }

    /// <summary>
    /// Names one reactor by dimension, layer and zone, then holds its malfunction, light and wave
    /// settings.
    /// </summary>
    public class CustomReactorEventsFixed
    {
        public CustomReactorEventsFixed()
        {
            // These defaults use named enum values (Reality, MainLayer, Zone_0) instead of a bare
            // 0.
            ReactorDimension = eDimensionIndex.Reality;
            ReactorLayer = LG_LayerType.MainLayer;
            ReactorZone = GameData.eLocalZoneIndex.Zone_0;
            ReactorMalfunctionAfterCompletion = false;
            ReactorMalfunctionTimer = 0; 
            ChangeLightColorDuringMalfunction = false;
            LightIntensity = 0; 
            // LightBlink is the only nonzero number among these defaults, at 250; the timer and
            // intensity start at 0.
            LightBlink = 250; 
            // Color's three-argument constructor sets alpha to 1, so the default is opaque black.
            LightColor = new Color(0, 0, 0);
            WaveInfo = new List<CustomReactorWaveEventsConfig>();
            WaveInfo.Add(new CustomReactorWaveEventsConfig());
        }

        public eDimensionIndex ReactorDimension { get; set; }
        public LG_LayerType ReactorLayer { get; set; }
        public GameData.eLocalZoneIndex ReactorZone { get; set; }
        public bool ReactorMalfunctionAfterCompletion { get; set; }
        public float ReactorMalfunctionTimer { get; set; }
        public bool ChangeLightColorDuringMalfunction { get; set; }
        public float LightIntensity { get; set; }
        public float LightBlink { get; set; }
        public Color LightColor { get; set; }
        public List<CustomReactorWaveEventsConfig> WaveInfo = new List<CustomReactorWaveEventsConfig>();
    }

    /// <summary>
    /// Placement and setup for one reactor: zone, layer, dimension and area, two chained puzzle
    /// IDs, optional alignment and rotation changes for the terminal and scan points, and terminal
    /// locking with help text.
    /// </summary>
    public class CustomReactorSecondaryConfig
    {
        public CustomReactorSecondaryConfig()
        {
            DestroyReactorComponent = false;
            // ReactorType is a plain int starting at 0, and both chained puzzle IDs also start at
            // 0.
            ReactorType = 0;
            ReactorZoneIndex = GameData.eLocalZoneIndex.Zone_0;
            ReactorLayer = LG_LayerType.MainLayer;
            ReactorDimension = eDimensionIndex.Reality;
            ReactorArea = 0;
            ChainedPuzzleToActive = 0;
            ChainedPuzzleMidObjective = 0;
            // Each alignment value is set next to its flag: changeTerminalAlign with
            // TerminalAlignment, ChangeTerminalRotation with TerminalRotation, ChangeMidScanAlign
            // with MidObjectiveScanAlignPosition, and ChangeStartAlign with
            // SequenceObjectiveScanAlignPosition. All of these flags start false and all the
            // vectors start at zero.
            changeTerminalAlign = false;
            TerminalAlignment = new Vector3(0, 0, 0);
            ChangeTerminalRotation = false;
            TerminalRotation = new Vector3(0, 0, 0);
            ChangeMidScanAlign = false;
            MidObjectiveScanAlignPosition = new Vector3(0, 0, 0);
            ChangeStartAlign = false;
            SequenceObjectiveScanAlignPosition = new Vector3(0, 0, 0);
            LockReactorTerminal = false;
            HelpText = "";
            TerminalInfo = new List<TerminalReactorInfoConfig>();
            TerminalInfo.Add(new TerminalReactorInfoConfig());
        }
        public bool DestroyReactorComponent { get; set; }
        public int ReactorType { get; set; }
        public GameData.eLocalZoneIndex ReactorZoneIndex { get; set; }
        public LG_LayerType ReactorLayer { get; set; }
        public eDimensionIndex ReactorDimension { get; set; }
        public int ReactorArea { get; set; }
        public uint ChainedPuzzleToActive { get; set; }
        public uint ChainedPuzzleMidObjective { get; set; }
        public bool changeTerminalAlign { get; set; }
        public Vector3 TerminalAlignment { get; set; }
        public bool ChangeTerminalRotation { get; set; }
        public Vector3 TerminalRotation { get; set; }
        public Vector3 MidObjectiveScanAlignPosition { get; set; }
        public Vector3 SequenceObjectiveScanAlignPosition { get; set; }
        public bool LockReactorTerminal { get; set; }
        public string HelpText { get; set; }
        public bool ChangeMidScanAlign { get; set; }
        public bool ChangeStartAlign { get; set; }
        public List<TerminalReactorInfoConfig> TerminalInfo = new List<TerminalReactorInfoConfig>();
    }

    /// <summary>
    /// Groups reactor placement entries for one level and starts with a single default entry.
    /// </summary>
    public class CustomReactorsMainConfig
    {
        public CustomReactorsMainConfig()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            ReactorInfo = new List<CustomReactorSecondaryConfig>();
            ReactorInfo.Add(new CustomReactorSecondaryConfig());
        }

        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<CustomReactorSecondaryConfig> ReactorInfo = new List<CustomReactorSecondaryConfig>();
    }

    /// <summary>
    /// Settings for one reactor wave, identified by WaveNumber, with optional steps that each have
    /// their own flag.
    /// </summary>
    public class CustomReactorWaveEventsConfig
    {
        public CustomReactorWaveEventsConfig()
        {
            WaveNumber = 0;
            AutoVerifyWave = false;
            // AutoVerifyWave and EndGameOnVerifyFail both start false, and GuiMessage starts
            // empty.
            EndGameOnVerifyFail = false;
            GuiMessage = "";
            PowerReactor = false;
            AmountOfGeneratorsNeeded = 0;
            GeneratorsZoneIndex = eLocalZoneIndex.Zone_0;
            GeneratorsLayerType = LG_LayerType.MainLayer;
            GeneratorsDimension = eDimensionIndex.Reality;
            UplinkReactor = false;
            AmountOfUplinkConnectionsNeeded = 0;
            TerminalInfo = new List<TerminalReactorInfoConfig>();
            TerminalInfo.Add(new TerminalReactorInfoConfig());
            UseBackDoorCommand = false;
            // Both backdoor chained puzzle IDs default to 4, unlike the zero puzzle IDs in
            // CustomReactorSecondaryConfig.
            ChainedPuzzleToActivateBackdoorCommand = 4;
            ChainedPuzzleForMidObjectiveBackdoorCommand = 4;
            BackDoorCommand = "";
            BackDoorCommandDescription = "";
            // BackdoorCommandInfo is a single location object, unlike TerminalInfo,
            // GatherTerminalLocation and CorruptedUplinkLocations, which are lists that each start
            // with one default entry.
            BackdoorCommandInfo = new TerminalReactorInfoConfig();
            TerminalGather = false;
            TerminalGatherCount = 0;
            TerminalGatherCommand = "";
            TerminalGatherCommandHelp = "";
            // The gather texts start empty, and TerminalGatherDownloadTime starts at 0.
            TerminalGatherDownloadCompleteText = "";
            TerminalGatherDownloadingText = "";
            TerminalGatherDownloadTime = 0;
            GatherTerminalLocation = new List<TerminalReactorInfoConfig>();
            GatherTerminalLocation.Add(new TerminalReactorInfoConfig());
            CorruptedUplinks = false;
            CorruptedUplinkCountNeeded = 0;
            CorruptedUplinkLocations = new List<TerminalReactorInfoConfig>();
            CorruptedUplinkLocations.Add(new TerminalReactorInfoConfig());
        }

        public int WaveNumber { get; set; }
        public bool AutoVerifyWave { get; set; }
        public bool EndGameOnVerifyFail { get; set; }
        /// <summary>
        /// The constructor does not assign GoToReactorPoweredState or StateToGoToPower, so they
        /// keep false and the enum's zero value.
        /// </summary>
        public bool GoToReactorPoweredState { get; set; }
        public eReactorStatus StateToGoToPower { get; set; }
        public string GuiMessage { get; set; }
        public bool PowerReactor { get; set; }
        public int AmountOfGeneratorsNeeded { get; set; }
        public eLocalZoneIndex GeneratorsZoneIndex { get; set; }
        public LG_LayerType GeneratorsLayerType { get; set; }
        public eDimensionIndex GeneratorsDimension { get; set; }
        public bool UplinkReactor { get; set; }
        public int AmountOfUplinkConnectionsNeeded { get; set; }
        public List<TerminalReactorInfoConfig> TerminalInfo = new List<TerminalReactorInfoConfig>();
        public bool UseBackDoorCommand { get; set; }
        public uint ChainedPuzzleToActivateBackdoorCommand { get; set; }
        public uint ChainedPuzzleForMidObjectiveBackdoorCommand { get; set; }
        public string BackDoorCommand { get; set; }
        public string BackDoorCommandDescription { get; set; }
        public TerminalReactorInfoConfig BackdoorCommandInfo { get; set; }
        public bool TerminalGather { get; set; }
        public int TerminalGatherCount { get; set; }
        public string TerminalGatherCommand { get; set; }
        public string TerminalGatherCommandHelp { get; set; }
        public string TerminalGatherDownloadingText { get; set; }
        public string TerminalGatherDownloadCompleteText { get; set; }
        public float TerminalGatherDownloadTime { get; set; }
        public List<TerminalReactorInfoConfig> GatherTerminalLocation = new List<TerminalReactorInfoConfig>();
        public bool CorruptedUplinks { get; set; }
        public int CorruptedUplinkCountNeeded { get; set; }
        public List<TerminalReactorInfoConfig> CorruptedUplinkLocations = new List<TerminalReactorInfoConfig>();
        /// <summary>
        /// The big-pickup fields and HSUActivatorInfo are also not assigned by the constructor, so
        /// they keep their type defaults.
        /// </summary>
        public bool NeedToInsertBigPickupItem { get; set; }
        public int NumberOfInstertedBigPickupItemsNeeded { get; set; }
        public HSUActivatorInfoReactorWaveConfig HSUActivatorInfo { get; set; }
    }
}
