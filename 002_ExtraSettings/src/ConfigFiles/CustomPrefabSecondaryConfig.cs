/*
 * One prefab placement within a level. It sets where the prefab goes (zone, layer, dimension,
 * area, position, rotation, scale), whether it is found by path or by name, which objects or areas
 * to hide, and child overrides. It also holds optional setup for terminals, fog spheres,
 * generators, HSUs, reactors and lights. Most optional parts pair a flag with data, such as
 * HasTerminal with TerminalInfo or IsReactor with ReactorInfo. All booleans start false except
 * UsePrefabPath, and each list the constructor builds gets one default entry.
 */
using GameData;
using LevelGeneration;
using System.Collections.Generic;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CustomPrefabSecondaryConfig
    {
        public CustomPrefabSecondaryConfig()
        {
            ZoneIndex = 0;
            ZoneLayer = 0;
            ZoneDimensionIndex = 0;
            AreaIndex = 0;
            HideArea = false;
            ObjectsToHide = new string[0];
            // UsePrefabPath is the only boolean in this class that defaults to true.
            UsePrefabPath = true;
            SpawnEmptyGameobject = false;
            PrefabPathOrNameToFind = "";
            prefabName = "";
            useLocalPosition = false;
            PrefabPosition = new Vector3(0, 0, 0);
            EulerAngles = new Vector3(0, 0, 0);
            // The default scale is zero on every axis, not one.
            localScale = new Vector3(0, 0, 0);
            EditChildren = false;
            ChildOverrides = new List<ChildComponentOverride>();
            ChildOverrides.Add(new ChildComponentOverride());
            isTerminal = false;
            isWardenObjective = false;
            // Defaults to the named UplinkSetup value.
            TerminalObjectiveSetupType = eTerminalObjectiveType.UplinkSetup;
            lockTerminalWithPassword = false;
            PasswordPlacements = new List<MakeShiftTerminalZoneSelectionData>();
            PasswordPlacements.Add(new MakeShiftTerminalZoneSelectionData());
            // A new TerminalStartStateData is created, so TerminalStartState is not null on a new
            // instance.
            TerminalStartState = new GameData.TerminalStartStateData();
            OverrideShaders = false;
            OverridedShaderInfo = new List<PrefabShaderInfo>();
            OverridedShaderInfo.Add(new PrefabShaderInfo());
            HasTerminal = false;
            TerminalInfo = new List<TerminalPrefabInfo>();
            TerminalInfo.Add(new TerminalPrefabInfo());
            HasFogSphere = false;
            FogSphereInfo = new List<FogSpherePrefabInfo>();
            FogSphereInfo.Add(new FogSpherePrefabInfo());
            IsGeneratorCluster = false;
            // The single-object parts (generator cluster, HSU, HSU activator, reactor) each get
            // one new default object rather than a list.
            GeneratorClusterInfo = new CustomGenClusterPrefab();
            IsHSU = false;
            HSUInfo = new HSUConfigInfo();
            IsHSUActivator = false;
            HSUActivatorInfo = new HSUActivatorInfo();
            HasGenerators = false;
            GenInfo = new List<GeneratorInfo>();
            GenInfo.Add(new GeneratorInfo());
            IsReactor = false;
            ReactorInfo = new CustomPrefabReactorInfo();
            HasFX_Lights = false;
            FX_LightInfo = new List<FX_LightsConfigs>();
            FX_LightInfo.Add(new FX_LightsConfigs());
        }
        public List<FX_LightsConfigs> FX_LightInfo = new List<FX_LightsConfigs>();
        /// <summary>
        /// The constructor never rebuilds LightInfo, so it starts empty; HasLGLights is not
        /// assigned either and stays false.
        /// </summary>
        public List<LightPrefabInfo> LightInfo = new List<LightPrefabInfo>();
        public eLocalZoneIndex ZoneIndex { get; set; }
        public LG_LayerType ZoneLayer { get; set; }
        public eDimensionIndex ZoneDimensionIndex { get; set; }
        public int AreaIndex { get; set; }
        public bool HideArea { get; set; }
        /// <summary>
        /// Starts as an empty array, not null.
        /// </summary>
        public string[] ObjectsToHide = new string[0];
        public bool UsePrefabPath { get; set; }
        public bool SpawnEmptyGameobject { get; set; }
        public string PrefabPathOrNameToFind { get; set; }
        public string prefabName { get; set; }
        public bool useLocalPosition { get; set; }
        public Vector3 PrefabPosition { get; set; }
        public Vector3 EulerAngles { get; set; }
        public Vector3 localScale { get; set; }
        public bool EditChildren { get; set; }
        public List<ChildComponentOverride> ChildOverrides = new List<ChildComponentOverride>();
        public bool isTerminal { get; set; }
        public bool isWardenObjective { get; set; }
        public eTerminalObjectiveType TerminalObjectiveSetupType { get; set; }
        public bool lockTerminalWithPassword { get; set; }
        /// <summary>
        /// This is a property with no initializer, so only the constructor's assignment keeps it
        /// non-null on a new instance.
        /// </summary>
        public List<MakeShiftTerminalZoneSelectionData> PasswordPlacements { get; set; }
        public TerminalStartStateData TerminalStartState { get; set; }
        public bool OverrideShaders { get; set; }
        public List<PrefabShaderInfo> OverridedShaderInfo = new List<PrefabShaderInfo>();
        public bool HasTerminal { get; set; }
        public List<TerminalPrefabInfo> TerminalInfo = new List<TerminalPrefabInfo>();
        public bool HasFogSphere { get; set; }
        public List<FogSpherePrefabInfo> FogSphereInfo = new List<FogSpherePrefabInfo>();
        public bool IsGeneratorCluster { get; set; }
        public CustomGenClusterPrefab GeneratorClusterInfo { get; set; }
        public bool IsHSUActivator { get; set; }
        public HSUActivatorInfo HSUActivatorInfo { get; set; }
        public bool HasGenerators { get; set; }
        public List<GeneratorInfo> GenInfo = new List<GeneratorInfo>();
        public bool IsHSU { get; set; }
        public HSUConfigInfo HSUInfo { get; set; }
        public bool IsReactor { get; set; }
        public CustomPrefabReactorInfo ReactorInfo { get; set; }
        public bool HasLGLights { get; set; }
        public bool HasFX_Lights { get; set; }
    }
}
