// Stand-in for the host: the game's warden objectives and their level objects (LevelGeneration):
// the objective manager, the reactor, power generators and clusters, HSUs and their activators,
// dimension portals, the elevator landing and the level exit. Patched methods are real methods that
// the stand-in game (stubs/GTFO) calls; the rest records what is set.
using System.Runtime.CompilerServices;
using AIGraph;
using ChainedPuzzles;
using GameData;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Player;
using UnityEngine;

namespace LevelGeneration
{
    public enum eWardenObjectiveStatus { Started, WardenObjectiveItemSolved, WardenObjectiveComplete }

    public enum eWardenSubObjectiveStatus { None, GoToZone, FindLocationInfo, FindLocationInfoHelp, SolveItem, GoToElevator }

    public enum eWardenObjectiveInteractionType { SolveWardenObjectiveItem, Complete }

    public enum eReactorStatus { Inactive_Idle, Active_Idle, Startup_intro, Startup_intense, Startup_waitForVerify, Startup_complete, Shutdown_intro, Shutdown_waitForVerify, Shutdown_puzzleChaos, Shutdown_complete }

    public enum ePowerGeneratorStatus { UnPowered, PoweredOn }

    public enum eHSUActivatorStatus { NoHSU, WaitingForInsert, Inserting, Inserted, Extracting, Extracted }

    public struct pWardenObjectiveInteraction
    {
        public eWardenObjectiveInteractionType type;

        public LG_LayerType inLayer;

        public eWardenSubObjectiveStatus newSubObj;
    }

    public struct pWardenObjectiveState
    {
        public eWardenObjectiveStatus main_status;

        public eWardenObjectiveStatus second_status;

        public eWardenObjectiveStatus third_status;
    }

    public class WardenObjectiveManager : MonoBehaviour
    {
        public static WardenObjectiveManager Current;

        public pWardenObjectiveState m_currentState;

        public readonly Dictionary<LG_LayerType, WardenObjectiveDataBlock> m_activeWardenObjectives = new();

        public readonly List<pWardenObjectiveInteraction> m_interactions = new();

        public readonly List<LG_LayerType> m_winConditionsSolved = new();

        /// <summary>Every event that was executed, in order.</summary>
        public static readonly List<WardenObjectiveEventData> ExecutedEvents = new();

        public bool m_winConditionActivated;

        public static pWardenObjectiveState CurrentState => Current.m_currentState;

        /// <summary>Completing or solving a layer's objective marks its item solved.</summary>
        public void AttemptInteract(pWardenObjectiveInteraction interaction)
        {
            m_interactions.Add(interaction);
            switch (interaction.inLayer)
            {
                case LG_LayerType.MainLayer: m_currentState.main_status = eWardenObjectiveStatus.WardenObjectiveItemSolved; break;
                case LG_LayerType.SecondaryLayer: m_currentState.second_status = eWardenObjectiveStatus.WardenObjectiveItemSolved; break;
                case LG_LayerType.ThirdLayer: m_currentState.third_status = eWardenObjectiveStatus.WardenObjectiveItemSolved; break;
            }
            Console.WriteLine($"objective {interaction.inLayer}: {interaction.type}");
        }

        public bool CheckWardenObjectiveCompleted(LG_LayerType layer) => layer switch
        {
            LG_LayerType.MainLayer => m_currentState.main_status != eWardenObjectiveStatus.Started,
            LG_LayerType.SecondaryLayer => m_currentState.second_status != eWardenObjectiveStatus.Started,
            _ => m_currentState.third_status != eWardenObjectiveStatus.Started,
        };

        public static void OnWinConditionSolved(LG_LayerType layer)
        {
            Current.m_winConditionsSolved.Add(layer);
            Console.WriteLine($"win condition solved: {layer}");
        }

        /// <summary>
        /// This stub only checks the trigger, records the event and prints it. currentDuration is
        /// ignored and the event itself never runs, whereas the game goes on to execute the events
        /// it lets through.
        /// </summary>
        public static void CheckAndExecuteEventsOnTrigger(WardenObjectiveEventData eventToTrigger, eWardenObjectiveEventTrigger trigger, bool ignoreTrigger = false, float currentDuration = 0f)
        {
            if (!ignoreTrigger && eventToTrigger.Trigger != trigger)
                return;
            ExecutedEvents.Add(eventToTrigger);
            Console.WriteLine($"warden event: {eventToTrigger.Type} in {eventToTrigger.DimensionIndex}/{eventToTrigger.Layer}/{eventToTrigger.LocalIndex}");
        }

        public static void CheckAndExecuteEventsOnTrigger(List<WardenObjectiveEventData> eventsToTrigger, eWardenObjectiveEventTrigger trigger, bool ignoreTrigger = false, float currentDuration = 0f)
        {
            foreach (var eventToTrigger in eventsToTrigger)
                CheckAndExecuteEventsOnTrigger(eventToTrigger, trigger, ignoreTrigger, currentDuration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateWinCondition()
        {
            m_winConditionActivated = true;
            Console.WriteLine("win condition activated");
        }
    }

    public struct pReactorState
    {
        public eReactorStatus status;

        /// <summary>Set when a wave's verify time ran out and the wave started again.</summary>
        public bool verifyFailed;
    }

    public class LG_WardenObjective_Reactor : MonoBehaviour
    {
        public string PublicName { get; set; }

        public pReactorState m_currentState;

        public LG_Area m_reactorArea;

        public LG_GenericTerminalItem m_terminalItemComp;

        public GameObject m_terminalPrefab;

        public Transform m_terminalAlign;

        public Transform m_chainedPuzzleAlign;

        public Transform m_chainedPuzzleAlignMidObjective;

        public CellSoundPlayer m_sound;

        public bool m_lateBuildDone;

        /// <summary>How many startup waves were verified from a terminal.</summary>
        public int m_verifiedWaves;

        /// <summary>The startup waves of the level file, in order.</summary>
        public readonly List<ReactorWaveData> m_waves = new();

        /// <summary>The startup wave running (1-based), 0 before the startup.</summary>
        public int m_currentWaveCount;

        public int m_waveCountMax => m_waves.Count;

        public ReactorWaveData m_currentWaveData => m_currentWaveCount > 0 ? m_waves[m_currentWaveCount - 1] : null;

        /// <summary>Seconds left in the current startup phase.</summary>
        public float m_stateTimer;

        public bool InStartupWave => m_currentState.status is eReactorStatus.Startup_intro or eReactorStatus.Startup_intense or eReactorStatus.Startup_waitForVerify;


        /// <summary>The reactor's terminal, spawned from m_terminalPrefab at m_terminalAlign by the late build job.</summary>
        public LG_ComputerTerminal m_terminal;

        /// <summary>The late build job: the reactor's terminal is spawned from its prefab at the terminal align.</summary>
        public void OnLateBuildJob()
        {
            if (m_terminalPrefab != null)
            {
                var terminal = Instantiate(m_terminalPrefab, m_terminalAlign);
                m_terminal = terminal.GetComponentInChildren<LG_ComputerTerminal>() ?? terminal.AddComponent<LG_ComputerTerminal>();
                m_terminal.m_terminalItem.SpawnNode = m_reactorArea?.m_courseNode;
            }
            m_lateBuildDone = true;
        }

        /// <summary>A wave is verified: the next wave starts, or the startup is complete after the last one. Outside a startup wave nothing happens.</summary>
        public void OnTerminalStartupSequenceVerify()
        {
            if (!InStartupWave)
            {
                Console.WriteLine($"{PublicName}: verify ignored ({m_currentState.status})");
                return;
            }
            m_verifiedWaves++;
            Console.WriteLine($"{PublicName}: startup wave {m_verifiedWaves} verified");
            if (m_currentWaveCount < m_waveCountMax)
                StartWave(m_currentWaveCount + 1);
            else
                SetStatus(eReactorStatus.Startup_complete, 0);
        }

        /// <summary>The startup begins (REACTOR_STARTUP): wave 1 warms up. Only from idle, with waves to run.</summary>
        public bool AttemptStartup()
        {
            if (m_currentState.status is not (eReactorStatus.Inactive_Idle or eReactorStatus.Active_Idle) || m_waveCountMax == 0)
            {
                Console.WriteLine($"{PublicName}: startup refused ({m_currentState.status}, {m_waveCountMax} wave(s))");
                return false;
            }
            StartWave(1);
            return true;
        }

        void StartWave(int wave)
        {
            m_currentWaveCount = wave;
            m_currentState.verifyFailed = false;
            SetStatus(eReactorStatus.Startup_intro, m_currentWaveData.Warmup);
        }

        void SetStatus(eReactorStatus status, float time)
        {
            m_currentState.status = status;
            m_stateTimer = time;
            Console.WriteLine($"{PublicName}: wave {m_currentWaveCount}/{m_waveCountMax} {status}");
        }

        /// <summary>One frame of the startup: the warm-up, then the wave, then the wait for verify; when the verify time runs out the wave starts again.</summary>
        void RunStartup()
        {
            if (!InStartupWave)
                return;
            m_stateTimer -= Time.deltaTime;
            if (m_stateTimer > 0)
                return;
            switch (m_currentState.status)
            {
                case eReactorStatus.Startup_intro:
                    SetStatus(eReactorStatus.Startup_intense, m_currentWaveData.Wave);
                    break;
                case eReactorStatus.Startup_intense:
                    SetStatus(eReactorStatus.Startup_waitForVerify, m_currentWaveData.Verify);
                    break;
                default:
                    Console.WriteLine($"{PublicName}: wave {m_currentWaveCount} verify failed");
                    StartWave(m_currentWaveCount);
                    m_currentState.verifyFailed = true;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBuildDone() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() => RunStartup();
    }

    public struct pPowerGeneratorState
    {
        public ePowerGeneratorStatus status;
    }

    public class LG_PowerGenerator_Core : MonoBehaviour
    {
        public string PublicName { get; set; }

        public AIG_CourseNode SpawnNode;

        public LG_GenericTerminalItem m_terminalItemComp;

        public pPowerGeneratorState m_state;

        public bool m_canTakePowerCell;

        public bool m_isWardenObjective;

        public bool m_isCentralClusterGenerator;

        public void SetCanTakePowerCell(bool canTake) => m_canTakePowerCell = canTake;

        public void SetupAsPowerCellDistributionObjective() => m_isWardenObjective = true;

        public void SetupAsCentralGeneratorClusterObjective() => m_isCentralClusterGenerator = true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup() { }

        /// <summary>
        /// The new state is only stored, and isDropinState is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SyncStatusChanged(pPowerGeneratorState state, bool isDropinState) => m_state = state;

        /// <summary>A player inserts a power cell: the generator powers on, if it can take one and is not powered yet.</summary>
        public bool InsertPowerCell()
        {
            if (!m_canTakePowerCell || m_state.status == ePowerGeneratorStatus.PoweredOn)
                return false;
            m_canTakePowerCell = false;
            SyncStatusChanged(new pPowerGeneratorState { status = ePowerGeneratorStatus.PoweredOn }, false);
            return true;
        }
    }

    public class LG_PowerGeneratorCluster : MonoBehaviour
    {
        public string PublicName { get; set; }

        public AIG_CourseNode SpawnNode;

        public LG_GenericTerminalItem m_terminalItemComp;

        public GameObject m_generatorPrefab;

        public Il2CppReferenceArray<Transform> m_generatorAligns;

        public Transform m_chainedPuzzleAlignMidObjective;

        public readonly List<LG_PowerGenerator_Core> m_generators = new();

        /// <summary>One generator from the prefab on each align.</summary>
        public void Setup(int chainIndex)
        {
            // chainIndex is ignored. Generators are added, never cleared, so a second call appends
            // a second set.
            foreach (var align in m_generatorAligns)
                m_generators.Add(Instantiate(m_generatorPrefab, align).GetComponent<LG_PowerGenerator_Core>());
        }
    }

    public class LG_HSU : MonoBehaviour
    {
        public AIG_CourseNode SpawnNode;

        public LG_GenericTerminalItem m_terminalItemComp;

        public ChainedPuzzleInstance m_puzzle;

        public bool ObjectiveItemSolved;

        public bool m_isSetup;

        public bool m_isDNASampleObjective;

        /// <summary>Set up where its terminal item spawned.</summary>
        public void Setup()
        {
            m_isSetup = true;
            SpawnNode ??= m_terminalItemComp?.SpawnNode;
        }

        public void SetupAsDNASampleObjective() => m_isDNASampleObjective = true;
    }

    public struct pHSUActivatorState
    {
        public eHSUActivatorStatus status;

        public bool isSequenceIncomplete;
    }

    public class LG_HSUActivator_CoreStateReplicator
    {
        public pHSUActivatorState State;

        public void SetStateUnsynced(pHSUActivatorState state) => State = state;
    }

    public class LG_HSUActivator_Core : MonoBehaviour
    {
        public string PublicName { get; set; }

        public AIG_CourseNode SpawnNode;

        public LG_GenericTerminalItem m_terminalItem = new();

        public bool m_isWardenObjective;

        public Transform m_itemComingOutAlign;

        public Interact_Timed m_insertHSUInteraction;

        public CellSoundPlayer m_sound;

        public LG_HSUActivator_CoreStateReplicator m_stateReplicator = new();

        public pHSUActivatorState m_state;

        /// <summary>Raised when an HSU has come out of the activator again.</summary>
        public Action<LG_HSUActivator_Core> OnHSUExitSequence;

        public void SetupAsWardenObjective() => m_isWardenObjective = true;

        /// <summary>
        /// The state is only stored, and isRecall is ignored.
        /// </summary>
        public void SyncStatusChanged(ref pHSUActivatorState newState, bool isRecall) => m_state = newState;

        /// <summary>How many HSUs were inserted.</summary>
        public int m_insertCount;

        /// <summary>
        /// A player inserts an HSU: only while the insert interaction is on and no HSU is in. It goes
        /// in, the sequence runs, and the item comes out again (the exit sequence).
        /// </summary>
        public bool InsertHSU()
        {
            // The whole insert runs in one call here. The status goes straight from Inserted to
            // Extracted, isSequenceIncomplete stays false, and the exit callback fires at once,
            // with no timed insert or extract sequence between them.
            if (m_insertHSUInteraction == null || !m_insertHSUInteraction.IsActive || m_state.status is not (eHSUActivatorStatus.NoHSU or eHSUActivatorStatus.WaitingForInsert))
                return false;
            m_insertCount++;
            var state = new pHSUActivatorState { status = eHSUActivatorStatus.Inserted };
            SyncStatusChanged(ref state, false);
            state = new pHSUActivatorState { status = eHSUActivatorStatus.Extracted };
            SyncStatusChanged(ref state, false);
            m_stateReplicator.SetStateUnsynced(state);
            OnHSUExitSequence?.Invoke(this);
            return true;
        }
    }

    public class WO_HSUFindTakeSample
    {
        public LG_HSU m_hsu;

        /// <summary>The objective's HSU is the one of the function object given, set up as the sample objective.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSetupFunctionGO(GameObject GO, Component setupComponent)
        {
            if (setupComponent is not LG_HSU hsu)
                return;
            m_hsu = hsu;
            hsu.SetupAsDNASampleObjective();
        }
    }

    public class LG_DimensionPortal : MonoBehaviour
    {
        public int m_serialNumber;

        public AIG_CourseNode SpawnNode;

        public eDimensionIndex m_targetDimension;

        public eLocalZoneIndex m_targetZone;

        public bool m_keyInsertSequenceDone;

        public void PortalKeyInsertSequenceDone()
        {
            m_keyInsertSequenceDone = true;
            Console.WriteLine($"PORTAL_{m_serialNumber}: key insert sequence done");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup() { }
    }

    public class NavMarker : MonoBehaviour
    {
        public Transform TrackingTrans;
    }

    public class ElevatorShaftLanding : MonoBehaviour
    {
        public static ElevatorShaftLanding Current;

        public ChainedPuzzleInstance m_puzzle;

        public NavMarker m_marker;

        public static bool AmbientAlarmPlaying;

        public static void StopAmbientAlarm() => AmbientAlarmPlaying = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBuildDone() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateWinCondition() { }
    }

    public class Interact_EnterElevator : MonoBehaviour
    {
        public bool m_isActive;

        public void SetActive(bool active) => m_isActive = active;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayerSetSelected(bool selected, PlayerAgent agent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TriggerInteractionAction(PlayerAgent source) { }
    }

    public class LG_LevelExitGeo : MonoBehaviour
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateWinCondition() { }
    }
}
