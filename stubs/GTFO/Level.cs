// Stand-in for the host: the level of the stand-in game. `build` builds the zones of the level file
// (areas with course nodes, source gates with security doors and locks, terminals, generators,
// reactor, portal, elevator landing, enemies) and the players, then calls the game methods that the
// plugins patch in the game's order.
using System.Text.Json.Nodes;
using AIGraph;
using ChainedPuzzles;
using Enemies;
using GameData;
using LevelGeneration;
using Player;
using SNetwork;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace GTFO;

public class Level
{
    public readonly List<LG_Zone> Zones = new();
    public readonly List<LG_SecurityDoor> Doors = new();
    public readonly List<LG_PowerGenerator_Core> Generators = new();
    public readonly List<LG_WardenObjective_Reactor> Reactors = new();
    public readonly List<LG_DimensionPortal> Portals = new();
    public readonly List<EnemyAgent> Enemies = new();
    public readonly List<PlayerAgent> Players = new();
    readonly Dictionary<LG_SecurityDoor, uint> doorPuzzles = new();
    int serial = 100;

    /// <summary>A zone named by dimension, layer and local index, e.g. Reality/MainLayer/2.</summary>
    public LG_Zone Zone(string name)
    {
        var parts = name.Split('/');
        Builder.CurrentFloor.TryGetZoneByLocalIndex(Enum.Parse<eDimensionIndex>(parts[0]), Enum.Parse<LG_LayerType>(parts[1]), (eLocalZoneIndex)int.Parse(parts[2]), out var zone);
        return zone ?? throw new ArgumentException($"no zone {name}");
    }

    /// <summary>Builds the level of the level file, in the game's order.</summary>
    public static Level Build(JsonNode file)
    {
        GameStateManager.ChangeState(eGameStateName.Generating);
        var level = new Level();
        Builder.Current = new GameObject("Builder").AddComponent<Builder>();
        Builder.Current.m_currentFloor = new LG_Floor();
        ElevatorRide.Cage = new GameObject("ElevatorCage").AddComponent<ElevatorCage>();
        foreach (var zone in file["Zones"]?.AsArray() ?? [])
            level.BuildZone(zone);
        foreach (var player in file["Players"]?.AsArray() ?? [new JsonObject { ["Name"] = SNet.LocalPlayer.NickName }])
            level.AddPlayer(player, file);

        Builder.Build();
        new LG_Distribute_WardenObjective().Build();
        new LG_BuildAIGraphJob_Prepare().Build();
        new LG_PopulateFunctionMarkersInZoneJob().Build();
        foreach (var generator in level.Generators)
            generator.Setup();
        foreach (var (door, puzzle) in level.doorPuzzles)
            door.SetupChainedPuzzleLock(puzzle);
        foreach (var portal in level.Portals)
            portal.Setup();
        foreach (var puzzle in ChainedPuzzleManager.Instances.ToArray())
        {
            if (puzzle.GetComponent<CP_BasicMovable>() != null)
                puzzle.SetupMovement(puzzle.gameObject, puzzle.m_sourceArea);
        }
        foreach (var reactor in GameObject.FindObjectsOfType<LG_WardenObjective_Reactor>())
        {
            reactor.OnBuildDone();
            reactor.RunStart();
        }
        ElevatorShaftLanding.Current?.OnBuildDone();
        Builder.BuildDone();
        foreach (var enemy in level.Enemies)
            enemy.Setup();
        foreach (var player in level.Players)
            player.Setup();
        GameStateManager.ChangeState(eGameStateName.ReadyToStopElevatorRide);
        return level;
    }

    void BuildZone(JsonNode data)
    {
        var name = ((string)data["Zone"]).Split('/');
        var zone = new GameObject($"Zone_{data["Zone"]}").AddComponent<LG_Zone>();
        zone.DimensionIndex = Enum.Parse<eDimensionIndex>(name[0]);
        zone.Layer = new LG_Layer { m_type = Enum.Parse<LG_LayerType>(name[1]) };
        zone.LocalIndex = (eLocalZoneIndex)int.Parse(name[2]);
        zone.NavInfo.Number = Zones.Count;
        for (var i = 0; i < ((int?)data["Areas"] ?? 1); i++)
        {
            var area = new GameObject($"Area_{(char)('A' + i)}").AddComponent<LG_Area>();
            area.transform.SetParent(zone.transform);
            area.transform.position = new Vector3(Zones.Count * 100 + i * 20, 0, 0);
            area.m_courseNode = new AIG_CourseNode { gameObject = area.gameObject, m_zone = zone, m_area = area, m_dimension = new Dimension { DimensionIndex = zone.DimensionIndex } };
            zone.m_areas.Add(area);
            zone.m_courseNodes.Add(area.m_courseNode);
        }
        if (data["Door"] is JsonNode door)
            AddDoor(zone, door);
        for (var i = 0; i < ((int?)data["Terminals"] ?? 0); i++)
        {
            var terminal = Place<LG_ComputerTerminal>(zone, i, "Terminal");
            terminal.m_serialNumber = serial++;
            terminal.m_terminalItem.SpawnNode = terminal.GetComponentInParent<LG_Area>().m_courseNode;
            zone.TerminalsSpawnedInZone.Add(terminal);
        }
        for (var i = 0; i < ((int?)data["Generators"] ?? 0); i++)
        {
            var generator = Place<LG_PowerGenerator_Core>(zone, i, "PowerGenerator");
            Generators.Add(generator);
        }
        if ((bool?)data["Reactor"] == true)
        {
            var reactor = Place<LG_WardenObjective_Reactor>(zone, 0, "Reactor");
            reactor.m_reactorArea = zone.m_areas[0];
            reactor.m_terminalAlign = Child(reactor.transform, "TerminalAlign", new Vector3(2, 0, 0));
            reactor.m_chainedPuzzleAlign = Child(reactor.transform, "ChainedPuzzleAlign", new Vector3(0, 0, 3));
            Reactors.Add(reactor);
        }
        if ((bool?)data["Portal"] == true)
        {
            var portal = Place<LG_DimensionPortal>(zone, 0, "DimensionPortal");
            portal.m_serialNumber = serial++;
            Portals.Add(portal);
        }
        if ((bool?)data["Elevator"] == true)
        {
            ElevatorShaftLanding.Current = Place<ElevatorShaftLanding>(zone, 0, "ElevatorShaftLanding");
            ElevatorShaftLanding.Current.m_marker = Child(ElevatorShaftLanding.Current.transform, "NavMarker", Vector3.zero).gameObject.AddComponent<NavMarker>();
        }
        foreach (var enemy in data["Enemies"]?.AsArray() ?? [])
            AddEnemy(zone, enemy);
        Zones.Add(zone);
        Builder.CurrentFloor.allZones.Add(zone);
    }

    /// <summary>The zone's source gate with its security door, its locks and the chained puzzle that the door is set up with.</summary>
    void AddDoor(LG_Zone zone, JsonNode data)
    {
        var source = Zones.LastOrDefault()?.m_areas.Last() ?? zone.m_areas[0];
        var gate = new GameObject("Gate").AddComponent<LG_Gate>();
        gate.transform.SetParent(zone.m_areas[0].transform);
        gate.CoursePortal = new AIG_CoursePortal { m_nodeA = source.m_courseNode, m_nodeB = zone.m_areas[0].m_courseNode };
        gate.ProgressionSourceArea = source;
        var door = gate.gameObject.AddComponent<LG_SecurityDoor>();
        door.m_serialNumber = serial++;
        door.Gate = gate;
        door.m_sync.m_id = door.m_serialNumber;
        door.m_locks = gate.gameObject.AddComponent<LG_SecurityDoor_Locks>();
        door.m_locks.m_door = door;
        door.m_locks.m_hasAlarm = (bool?)data["Alarm"] == true;
        door.m_locks.m_intOpenDoor = gate.gameObject.AddComponent<Interact_Timed>();
        door.m_bioScanAlign = Child(gate.transform, "BioScanAlign", new Vector3(0, 0, -2));
        door.m_sync.m_state.status = door.m_locks.m_hasAlarm ? eDoorStatus.Closed_LockedWithChainedPuzzle_Alarm : eDoorStatus.Closed_LockedWithChainedPuzzle;
        gate.SpawnedDoor = door;
        zone.m_sourceGate = gate;
        doorPuzzles[door] = (uint?)data["ChainedPuzzle"] ?? 1;
        Doors.Add(door);
    }

    void AddEnemy(LG_Zone zone, JsonNode data)
    {
        var area = zone.m_areas[(int?)data["Area"] ?? 0];
        var enemy = new GameObject($"Enemy_{Enemies.Count}").AddComponent<EnemyAgent>();
        enemy.transform.SetParent(area.transform);
        enemy.transform.localPosition = new Vector3(5, 0, 5);
        enemy.Type = Agents.AgentType.Enemy;
        enemy.EnemyData = EnemyDataBlock.GetBlock((uint)data["Id"]);
        enemy.CourseNode = area.m_courseNode;
        enemy.Locomotion = enemy.gameObject.AddComponent<EnemyLocomotion>();
        enemy.Locomotion.CurrentStateEnum = (bool?)data["Hibernating"] == true ? ES_StateEnum.Hibernate : ES_StateEnum.PathMove;
        enemy.AI = enemy.gameObject.AddComponent<EnemyAI>();
        enemy.AI.m_enemyAgent = enemy;
        enemy.AI.m_locomotion = enemy.Locomotion;
        enemy.AI.m_behaviour = enemy.gameObject.AddComponent<EnemyBehaviour>();
        if ((bool?)data["Pouncer"] == true)
            enemy.gameObject.AddComponent<PouncerBehaviour>();
        enemy.m_replicator = new EnemyReplicator { m_agent = enemy };
        area.m_courseNode.m_enemiesInNode.Add(enemy);
        Enemies.Add(enemy);
    }

    /// <summary>A player of the session in its zone; the local one is the slot of the local player.</summary>
    void AddPlayer(JsonNode data, JsonNode file)
    {
        var name = (string)data["Name"];
        var owner = SNet.LobbyPlayers.FirstOrDefault(p => p.NickName == name);
        if (owner == null)
            SNet.LobbyPlayers.Add(owner = new SNet_Player { NickName = name, Lookup = (ulong)SNet.LobbyPlayers.Count + 1 });
        var zone = data["Zone"] is JsonNode zoneName ? Zone((string)zoneName) : Zones[0];
        var player = new GameObject(name).AddComponent<PlayerAgent>();
        player.transform.position = zone.m_areas[0].transform.position;
        player.Owner = owner;
        player.PlayerName = name;
        player.PlayerSlotIndex = (int?)data["Slot"] ?? Players.Count;
        player.IsLocallyOwned = owner.IsLocal;
        player.CourseNode = zone.m_areas[0].m_courseNode;
        player.Damage = player.gameObject.AddComponent<Dam_PlayerDamageBase>();
        player.Damage.Owner = player;
        player.Damage.HealthMax = player.Damage.Health = 25;
        player.Inventory = player.gameObject.AddComponent<PlayerInventoryBase>();
        player.Locomotion = player.gameObject.AddComponent<PlayerLocomotion>();
        player.Stamina = player.gameObject.AddComponent<PlayerStamina>();
        player.FPSCamera = Child(player.transform, "FPSCamera", new Vector3(0, 1.6f, 0)).gameObject.AddComponent<FPSCamera>();
        player.FPSCamera.postProcessing = player.FPSCamera.gameObject.AddComponent<PostProcessingAdapter>();
        player.FPSCamera.postProcessing.m_autoExposure = new AutoExposure();
        player.FPSCamera.postProcessing.m_autoExposure.minLuminance.value = (float?)file["CameraMinLuminance"] ?? -3f;
        player.FPSCamera.postProcessing.m_autoExposure.maxLuminance.value = (float?)file["CameraMaxLuminance"] ?? 2f;
        if (owner.IsLocal)
            PlayerManager.LocalPlayerAgent = player;
        PlayerManager.PlayerAgentsInLevel.Add(player);
        Players.Add(player);
    }

    static T Place<T>(LG_Zone zone, int index, string name) where T : Component
    {
        var area = zone.m_areas[index % zone.m_areas.Count];
        var transform = Child(area.transform, name, new Vector3(index * 3 + 1, 0, 2));
        return transform.gameObject.AddComponent<T>();
    }

    static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent, false);
        child.localPosition = localPosition;
        return child;
    }
}
