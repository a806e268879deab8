// Stand-in for the host: the game's managers of the global namespace that run the expedition's
// world: the active expedition, the elevator, enemy waves (Mastermind), noise, zone lights and fog
// effect volumes.
using AIGraph;
using Agents;
using GameData;
using LevelGeneration;
using UnityEngine;

public static class RundownManager
{
    public static ExpeditionInTierData ActiveExpedition = new();
}

public class ElevatorCage : MonoBehaviour
{
    public Animator m_animator;

    public Interact_EnterElevator m_interactEnter;

    public bool m_winConditionActive;

    public void ActivateWinCondition()
    {
        m_winConditionActive = true;
        m_interactEnter?.SetActive(true);
        Console.WriteLine("elevator cage: win condition armed");
    }
}

public static class ElevatorRide
{
    public static ElevatorCage Cage;
}

public class MastermindEvent : Il2CppSystem.Object
{
    public ushort ID;

    public bool Stopped;

    public void StopEvent()
    {
        Stopped = true;
        Mastermind.Current.Events.Remove(ID);
        Console.WriteLine($"mastermind: event {ID} stopped");
    }
}

public class SurvivalWave : MastermindEvent
{
    public uint SettingsID;

    public uint PopulationDataID;

    public AIG_CourseNode RefNode;
}

public class Mastermind : MonoBehaviour
{
    public static Mastermind Current;

    public readonly Dictionary<ushort, MastermindEvent> Events = new();

    ushort nextEventID = 1;

    public bool TryGetEvent(ushort eventID, out MastermindEvent mastermindEvent) => Events.TryGetValue(eventID, out mastermindEvent);

    public bool TriggerSurvivalWave(AIG_CourseNode refNode, uint settingsID, uint populationDataID, out ushort eventID, SurvivalWaveSpawnType spawnType = SurvivalWaveSpawnType.InRelationToClosestAlivePlayer, float spawnDelay = 0f, float playerDistance = 2f, bool playScreamOnSpawn = true, bool doAlarm = false, Vector3 position = default)
    {
        // Only records a SurvivalWave under the next ID and logs it, so no enemies spawn.
        // spawnType and spawnDelay are only printed, the other options are unused, and the call
        // always returns true.
        eventID = nextEventID++;
        Events[eventID] = new SurvivalWave { ID = eventID, SettingsID = settingsID, PopulationDataID = populationDataID, RefNode = refNode };
        Console.WriteLine($"mastermind: survival wave {eventID} (settings {settingsID}, population {populationDataID}, {spawnType}, delay {spawnDelay})");
        return true;
    }
}

public enum NM_NoiseType
{
    Detectable,
    InstaDetect,
}

public struct NM_NoiseData
{
    public Agent noiseMaker;
    public AIG_CourseNode node;
    public Vector3 position;
    public float radiusMin;
    public float radiusMax;
    public float yScale;
    public NM_NoiseType type;
    public bool includeToNeightbourAreas;
    public bool raycastFirstNode;
}

public static class NoiseManager
{
    public static readonly List<NM_NoiseData> Noises = new();

    public static void MakeNoise(NM_NoiseData noiseData)
    {
        Noises.Add(noiseData);
        Console.WriteLine($"noise at {noiseData.position}, radius {noiseData.radiusMin}-{noiseData.radiusMax}");
    }
}

public static class EnvironmentStateManager
{
    /// <summary>Whether the lights of each zone are on, as last set.</summary>
    public static readonly Dictionary<GlobalZoneIndex, bool> ZoneLightsOn = new();

    public static void AttemptSetExpeditionLightModeInZone(GlobalZoneIndex zone, bool lightsOn, pLightSequenceData sequence)
    {
        ZoneLightsOn[zone] = lightsOn;
        Console.WriteLine($"zone {zone}: lights {(lightsOn ? "on" : "off")}");
    }
}

public class EV_Sphere
{
    public eEffectVolumeContents contents;
    public eEffectVolumeModification modification;
    public float modificationScale;
    public int effectOrder;
    public bool invert;
    public float minRadius;
    public float maxRadius;
    public Vector3 position;
}

public static class EffectVolumeManager
{
    public static readonly List<EV_Sphere> Volumes = new();

    public static void RegisterVolume(EV_Sphere volume) => Volumes.Add(volume);

    public static void UnregisterVolume(EV_Sphere volume) => Volumes.Remove(volume);
}

public class FogSphereAllocator
{
    public static int Allocated;

    public bool IsAllocated;

    public Vector3 Position;

    public float Range;

    public Color Radiance;

    public float Intensity;

    public float Density;

    public bool TryAllocate()
    {
        // This always succeeds here because there is no pool limit. A second call on an allocator
        // that already holds a sphere leaves Allocated unchanged.
        if (!IsAllocated)
        {
            IsAllocated = true;
            Allocated++;
        }
        return true;
    }

    public void Deallocate()
    {
        if (IsAllocated)
        {
            IsAllocated = false;
            Allocated--;
        }
    }

    public void SetPositionRange(Vector3 position, float range)
    {
        Position = position;
        Range = range;
    }

    public void SetRadiance(Color color, float intensity)
    {
        Radiance = color;
        Intensity = intensity;
    }

    public void SetDensity(float density) => Density = density;
}
