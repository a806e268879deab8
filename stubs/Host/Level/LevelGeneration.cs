// Stand-in for the host: the game's level generation (LevelGeneration): the builder and its build
// jobs, the built floor with its zones, areas, gates and security doors, geomorphs and lights.
// Patched methods are real methods that the stand-in game (stubs/GTFO) calls.
using System.Runtime.CompilerServices;
using AIGraph;
using ChainedPuzzles;
using Expedition;
using GameData;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using UnityEngine;

namespace LevelGeneration
{
    public enum LG_LayerType : byte { MainLayer, SecondaryLayer, ThirdLayer }

    public enum eDimensionIndex { Reality, Dimension_1, Dimension_2, Dimension_3, Dimension_4, Dimension_5, Dimension_6, Dimension_7, Dimension_8, Dimension_9, Dimension_10, Dimension_11, Dimension_12, Dimension_13, Dimension_14, Dimension_15, Dimension_16, Dimension_17, Dimension_18, Dimension_19, Dimension_20 }

    public enum eDoorStatus
    {
        None, Closed, Open, Closed_LockedWithKeyItem, Closed_LockedWithPowerGenerator, Closed_LockedWithBulkheadDC,
        Closed_LockedWithChainedPuzzle, Closed_LockedWithChainedPuzzle_Alarm, Closed_LockedWithNoKey, Unlocked, Destroyed
    }

    public enum eDoorInteractionType { Open, Close, Unlock, Lock_Intact, Generic, ForceStartAlarm, OpenWithoutPower }

    public enum LG_GeomorphShapeType { Square, Rect }

    /// <summary>The builder of the level: the stand-in game calls Build, then BuildDone.</summary>
    public class Builder : MonoBehaviour
    {
        public static Builder Current;

        public static SeedRandom SessionSeedRandom = new();

        public LG_Floor m_currentFloor;

        public static LG_Floor CurrentFloor => Current.m_currentFloor;

        /// <summary>
        /// This only prints its name, unlike the game's Builder.Build, which generates the level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Build() => Console.WriteLine("Builder.Build");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BuildDone() => Console.WriteLine("Builder.BuildDone");
    }

    /// <summary>The session's seeded random numbers.</summary>
    public class SeedRandom
    {
        public int Seed;

        private System.Random random;

        public int Range(int min, int max, string tag)
        {
            random ??= new System.Random(Seed);
            return random.Next(min, max);
        }
    }

    public class LG_Floor
    {
        public readonly List<LG_Zone> allZones = new();

        public bool TryGetZoneByLocalIndex(eDimensionIndex dimensionIndex, LG_LayerType layerType, eLocalZoneIndex localIndex, out LG_Zone zone)
        {
            zone = allZones.Find(z => z.DimensionIndex == dimensionIndex && z.Layer.m_type == layerType && z.LocalIndex == localIndex);
            return zone != null;
        }
    }

    public class Dimension
    {
        public eDimensionIndex DimensionIndex;
    }

    /// <summary>A zone's address: dimension, layer and local index.</summary>
    public struct GlobalZoneIndex
    {
        public eDimensionIndex Dimension;

        public LG_LayerType Layer;

        public eLocalZoneIndex Zone;

        public GlobalZoneIndex(eDimensionIndex dimension, LG_LayerType layer, eLocalZoneIndex zone)
        {
            Dimension = dimension;
            Layer = layer;
            Zone = zone;
        }

        public override string ToString() => $"{Dimension}/{Layer}/{Zone}";
    }

    public class LG_Layer
    {
        public LG_LayerType m_type;
    }

    public class LG_NavInfo
    {
        public int Number;
    }

    public class LG_ZoneSettings
    {
        public ExpeditionZoneData m_zoneData;
    }

    public class LG_Zone : MonoBehaviour
    {
        public eDimensionIndex DimensionIndex;

        public LG_Layer Layer;

        public eLocalZoneIndex LocalIndex;

        public LG_NavInfo NavInfo = new();

        public LG_ZoneSettings m_settings = new();

        public LG_Gate m_sourceGate;

        public readonly List<LG_Area> m_areas = new();

        public readonly List<AIG_CourseNode> m_courseNodes = new();

        public readonly List<LG_ComputerTerminal> TerminalsSpawnedInZone = new();
    }

    public class LG_Area : MonoBehaviour
    {
        public AIG_CourseNode m_courseNode;
    }

    public class LG_AreaAIGraphSource : MonoBehaviour { }

    public class LG_MarkerProducer : MonoBehaviour
    {
        public uint m_markerDataBlockID;
    }

    public class MiningRefineryMarkerProducer : LG_MarkerProducer { }

    public class TechDataCenterMarkerProducer : LG_MarkerProducer { }

    public class ServiceFloodwaysMarkerProducer : LG_MarkerProducer { }

    public class LG_Plug : MonoBehaviour
    {
        public SubComplex m_subComplex;
    }

    public class LG_PrefabSpawner : MonoBehaviour { }

    public class LG_RandomSelectorBase : MonoBehaviour { }

    public class LG_Geomorph : MonoBehaviour
    {
        public GameObject m_geoPrefab;

        public LG_GeomorphShapeType m_goShapeType;

        public Il2CppSystem.Collections.Generic.List<LG_Plug> m_plugs;

        public Il2CppReferenceArray<LG_PrefabSpawner> m_prefabSpawners;

        public Il2CppReferenceArray<LG_Area> m_areas;

        public Il2CppReferenceArray<LG_RandomSelectorBase> m_randomSelectors;
    }

    /// <summary>A zone's entrance: its course portal and the door spawned on it.</summary>
    public class LG_Gate : MonoBehaviour
    {
        public AIG_CoursePortal CoursePortal;

        public LG_Area ProgressionSourceArea;

        public LG_SecurityDoor SpawnedDoor;

        public bool IsTraversable = true;

        public bool HasBeenOpenedDuringPlay;
    }

    public struct pDoorState
    {
        public eDoorStatus status;

        public bool hasBeenOpenedDuringGame;
    }

    /// <summary>A door's synced state: interactions change its status.</summary>
    public class LG_Door_Sync
    {
        public int m_id;

        public pDoorState m_state;

        public readonly List<eDoorInteractionType> m_interactions = new();

        public int GetIntID() => m_id;

        public pDoorState GetCurrentSyncState() => m_state;

        public void SetStateUnsynced(pDoorState state) => m_state = state;

        public void AttemptDoorInteraction(eDoorInteractionType interaction)
        {
            m_interactions.Add(interaction);
            switch (interaction)
            {
                case eDoorInteractionType.Open:
                case eDoorInteractionType.OpenWithoutPower:
                    m_state.status = eDoorStatus.Open;
                    m_state.hasBeenOpenedDuringGame = true;
                    break;
                case eDoorInteractionType.Close:
                    m_state.status = eDoorStatus.Closed;
                    break;
                case eDoorInteractionType.Unlock:
                    m_state.status = eDoorStatus.Unlocked;
                    break;
            }
            Console.WriteLine($"door {m_id}: {interaction} -> {m_state.status}");
        }
    }

    public class LG_SecurityDoor : MonoBehaviour
    {
        public int m_serialNumber;

        public LG_Gate Gate;

        public LG_Door_Sync m_sync = new();

        public LG_SecurityDoor_Locks m_locks;

        public LG_SecurityDoor_Locks m_locksComp => m_locks;

        public Transform m_bioScanAlign;

        public ChainedPuzzleInstance m_checkpointPuzzle;

        public bool InteractionAllowed { get; set; } = true;

        public eDoorStatus LastStatus => m_sync.m_state.status;

        public Func<bool> OnIsBuildDoneChange;

        public void add_OnIsBuildDoneChange(Func<bool> value) => OnIsBuildDoneChange += value;

        /// <summary>Locks the door with a new chained puzzle at its bioscan align.</summary>
        public void SetupChainedPuzzleLock(uint puzzleID) =>
            m_locks.SetupForChainedPuzzle(ChainedPuzzleManager.CreatePuzzleInstance(puzzleID, Gate.ProgressionSourceArea, m_bioScanAlign.position, transform));

        /// <summary>
        /// The empty body leaves the door's state unchanged, unlike the game's method, which opens
        /// the locked door.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenLockedSecurityDoor() { }
    }

    /// <summary>The interaction on a door lock that shows its chained puzzle.</summary>
    public class Interact_ChainedPuzzle : MonoBehaviour
    {
        public ChainedPuzzleInstance m_puzzle;

        public void SetPuzzle(ChainedPuzzleInstance puzzle) => m_puzzle = puzzle;
    }

    public interface iHackable { }

    public class Interact_Hack : MonoBehaviour
    {
        public bool m_isActive;

        public iHackable Hackable;

        public string InteractionMessage;

        public void SetActive(bool active) => m_isActive = active;
    }

    public class Interact_MessageOnScreen : MonoBehaviour
    {
        public bool m_isActive;

        public string m_message;

        public void SetActive(bool active) => m_isActive = active;
    }

    public class LG_GenericHackable : MonoBehaviour, iHackable
    {
        public Action OnHackSuccess;

        public Action<AIG_CourseNode> OnHackingMiss;

        public bool m_isSetup;

        public void Setup() => m_isSetup = true;
    }

    public class LG_SecurityDoor_Locks : MonoBehaviour
    {
        public LG_SecurityDoor m_door;

        public ChainedPuzzleInstance ChainedPuzzleToSolve;

        public Func<bool> DoorCanInteract;

        public Interact_ChainedPuzzle m_chainedPuzzleOnGui = new();

        public bool m_hasAlarm;

        public Interact_Hack m_intHack = new();

        public Interact_MessageOnScreen m_intCustomMessage = new();

        public Player.Interact_Timed m_intOpenDoor;

        public bool m_hackIntroSolved;

        /// <summary>The hack of the lock is done: the hack interaction goes, the lock's chained puzzle is next.</summary>
        public void OnPuzzleHackIntroSolved()
        {
            m_hackIntroSolved = true;
            m_intHack.SetActive(false);
            Console.WriteLine($"door {m_door.m_sync.m_id}: hack lock solved");
        }

        /// <summary>The lock takes the puzzle; when the puzzle (still the lock's) is solved, the door unlocks and can be opened.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupForChainedPuzzle(ChainedPuzzleInstance puzzle)
        {
            ChainedPuzzleToSolve = puzzle;
            if (puzzle != null)
                puzzle.OnPuzzleSolved += () =>
                {
                    if (ChainedPuzzleToSolve != puzzle)
                        return;
                    m_door.m_sync.AttemptDoorInteraction(eDoorInteractionType.Unlock);
                    m_intOpenDoor?.SetActive(true);
                };
        }
    }

    public class LG_Light : MonoBehaviour
    {
        public enum LightCategory { General, Special, Independent, Sign, Door, DoorImportant, Emergency, Regular }

        public float m_intensity;

        public void ChangeIntensity(float intensity) => m_intensity = intensity;
    }

    public class LG_LightCollection { }

    public class LG_SpotLightAmbient : MonoBehaviour
    {
        public Light m_spotLight;

        public float m_ambientScale;

        public LG_Light.LightCategory m_category;

        public Color m_color;

        public float m_intensity;

        public void ChangeColor(Color color) => m_color = color;

        public void ChangeIntensity(float intensity) => m_intensity = intensity;
    }

    public class LG_LightEmitterMesh : MonoBehaviour
    {
        public LG_Light.LightCategory m_categoryWhenStandalone;

        public Color m_colorCurrent;

        public Color m_colorDisabled;

        public Il2CppReferenceArray<MeshRenderer> m_emitterMeshes;

        public bool m_isEnabled;
    }

    public struct pLightSequenceData { }

    public class LG_Distribute_WardenObjective
    {
        /// <summary>
        /// This reports the job finished without building anything, unlike the game's build jobs,
        /// which do their part of the level build before returning; the two jobs below are the
        /// same.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Build() => true;
    }

    public class LG_PopulateFunctionMarkersInZoneJob
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Build() => true;
    }

    public class LG_BuildAIGraphJob_Prepare
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Build() => true;
    }
}
