// Stand-in for the host: the game's own types of the global namespace (startup, game state, clock,
// sound, layers, items, sentries, damage, managers) that the plugins use or patch. Patched methods
// are real methods that the stand-in game (stubs/GTFO) calls. The GUI is in Gui.cs, the level's
// world managers in World.cs.
using System.Runtime.CompilerServices;
using Agents;
using Enemies;
using GameData;
using Player;
using UnityEngine;

public class StartMainGame : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() { }
}

public static class InteractionSetting { }

public static class Messages_ENUM { }

/// <summary>The game states; the plugin also names 14 (expedition success) and 15 (expedition fail) by number.</summary>
public enum eGameStateName
{
    None = 0,
    Startup = 1,
    Offline = 2,
    NoLobby = 3,
    Lobby = 4,
    Generating = 5,
    ReadyToStopElevatorRide = 6,
    StopElevatorRide = 7,
    ReadyToStartLevel = 8,
    InLevel = 10,
    AfterLevel = 13,
    ExpeditionSuccess = 14,
    ExpeditionFail = 15,
}

public class GameStateManager : MonoBehaviour
{
    public static GameStateManager Current;

    public static eGameStateName CurrentStateName { get; set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() { }

    public static void ChangeState(eGameStateName nextState)
    {
        Console.WriteLine($"game state: {CurrentStateName} -> {nextState}");
        CurrentStateName = nextState;
    }

    /// <summary>Whether the session is in the state (the stand-in keeps one state for every player).</summary>
    public static bool IsAnyoneInState(eGameStateName state, bool includeLocal) => CurrentStateName == state;
}

public class PlayerStamina : MonoBehaviour
{
    public struct ActionCost
    {
        public float baseStaminaCostInCombat;
        public float baseStaminaCostOutOfCombat;
        public bool resetRestingTimerInCombat;
        public bool resetRestingTimerOutOfCombat;
    }

    public float Stamina = 1f;

    public void UseStamina(ActionCost cost, float multiplier) =>
        Stamina = Math.Max(0f, Stamina - cost.baseStaminaCostOutOfCombat * multiplier);
}

public static class Clock
{
    public static float Time;

    public static float FixedDelta = 0.02f;
}

public static class CellSound
{
    public static readonly Dictionary<uint, float> GlobalRTPCValues = new();

    public static AKRESULT SetGlobalRTPCValue(uint rtpcID, float value)
    {
        GlobalRTPCValues[rtpcID] = value;
        return AKRESULT.AK_Success;
    }
}

public class CellSoundPlayer
{
    public Vector3 Position;

    public readonly List<uint> PostedEvents = new();

    public bool Recycled;

    public CellSoundPlayer() { }

    public CellSoundPlayer(Vector3 position) => Position = position;

    /// <summary>Every event posted by any player, in order.</summary>
    public static readonly List<(CellSoundPlayer Player, uint EventID)> Played = new();

    public void Post(uint eventID, bool isGlobal = false)
    {
        PostedEvents.Add(eventID);
        Played.Add((this, eventID));
    }

    public void Stop() => PostedEvents.Clear();

    public void Recycle() => Recycled = true;
}

public static class LayerManager
{
    public const int LAYER_PLAYER_SYNCED = 8;

    public const int LAYER_PLAYER_MOVER = 9;

    public const int LAYER_ENEMY_DAMAGABLE = 11;

    public const int MASK_AGENT = 1 << LAYER_PLAYER_SYNCED | 1 << LAYER_PLAYER_MOVER | 1 << LAYER_ENEMY_DAMAGABLE;

    public const int MASK_SENTRYGUN_DETECTION_TARGETS = 1 << LAYER_ENEMY_DAMAGABLE;
}

public class ItemEquippable : MonoBehaviour
{
    public PlayerAgent Owner;

    public ArchetypeDataBlock ArchetypeData;
}

public class SentryGunInstance : MonoBehaviour
{
    public PlayerAgent Owner;

    public ArchetypeDataBlock ArchetypeData;

    public bool LocallyPlaced;

    public CellSoundPlayer Sound;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() { }
}

public class Dam_EnemyDamageBase : MonoBehaviour
{
    public EnemyAgent Owner;

    public float Health;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BulletDamage(float dam, Agent sourceAgent) => Health -= dam;
}

public enum ItemMode
{
    Pickup,
    Dropped,
}

public static class ItemReplicationManager
{
    public static readonly List<pItemData> ThrownItems = new();

    public static void ThrowItem(pItemData data, pItemData_Custom? custom, ItemMode mode, Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 startPosition, AIGraph.AIG_CourseNode courseNode, PlayerAgent player)
    {
        ThrownItems.Add(data);
        Console.WriteLine($"{player?.PlayerName} throws item {data.itemID_gearCRC}");
    }
}

public static class ProjectileManager
{
    public static int GlueFired;

    public static void WantToFireGlue(PlayerAgent sourceAgent, Vector3 position, Vector3 velocity, float expandSpeed, bool isLocal)
    {
        GlueFired++;
        Console.WriteLine($"{sourceAgent?.PlayerName} fires a glue glob at speed {velocity.magnitude}");
    }
}

public static class ToolSyncManager
{
    public static void WantToTagEnemy(EnemyAgent enemy)
    {
        enemy.IsTagged = true;
        Console.WriteLine($"enemy {enemy.name} tagged");
    }
}

public static class PlayerDialogManager
{
    public static readonly List<uint> StartedDialogs = new();

    public static void WantToStartDialogForced(uint dialogID, PlayerAgent source) => StartedDialogs.Add(dialogID);
}

public static class AgentModifierManager
{
    public static readonly Dictionary<Agent, Dictionary<AgentModifier, float>> Modifiers = new();

    public static void AddModifierValue(Agent agent, AgentModifier modifier, float value, float delay = 0f)
    {
        if (!Modifiers.TryGetValue(agent, out var values))
            Modifiers[agent] = values = new();
        values[modifier] = values.GetValueOrDefault(modifier) + value;
    }

    public static void ClearAllModifiersOnAgent(Agent agent) => Modifiers.Remove(agent);

    /// <summary>A multiplier as a trait percentage: 1.25 is +25.</summary>
    public static float DecimalPercantageToTraitPercentage(float value) => (value - 1f) * 100f;
}

public enum AgentModifier
{
    None,
    Damage,
}

public class EnemyCostManager : MonoBehaviour
{
    public static EnemyCostManager Current;

    public float m_allowedTotalCost;
}
