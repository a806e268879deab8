// Stand-in for the host: the level of the stand-in game. `build` builds the zones of the level file
// (areas with course nodes, source gates with security doors and locks, terminals, generators,
// reactor, portal, elevator landing, enemies) and the players, then calls the game methods that the
// plugins patch in the game's order.
using System.Text.Json;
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
    public readonly List<LG_HSUActivator_Core> HSUActivators = new();
    public readonly List<LG_DimensionPortal> Portals = new();
    public readonly List<EnemyAgent> Enemies = new();
    public readonly List<PlayerAgent> Players = new();
    public readonly List<LG_HSU> HSUs = new();
    /// <summary>The scene's objects when the build started (to tell the objects that the build put at the scene's root).</summary>
    public readonly HashSet<GameObject> SceneBeforeBuild = new(GameObject.All);
    /// <summary>The HSU sample objectives, each set up on a zone's HSU after the function markers are populated.</summary>
    public readonly List<WO_HSUFindTakeSample> SampleObjectives = new();
    readonly Dictionary<LG_SecurityDoor, uint> doorPuzzles = new();
    int serial = 100;
    uint exitPuzzle;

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
        TerminalUplinkPuzzle.DefaultRounds = (int?)file["UplinkRounds"] ?? 3;
        ElevatorShaftLanding.Current = null;
        ElevatorRide.Cage = new GameObject("ElevatorCage").AddComponent<ElevatorCage>();
        ElevatorRide.Cage.m_interactEnter = ElevatorRide.Cage.gameObject.AddComponent<Interact_EnterElevator>();
        ElevatorRide.Cage.m_animator = ElevatorRide.Cage.gameObject.AddComponent<Animator>();
        foreach (var zone in file["Zones"]?.AsArray() ?? [])
            level.BuildZone(zone);
        // The active warden objective of each layer: "WardenObjectives": { "MainLayer": data block id }.
        foreach (var (layer, id) in file["WardenObjectives"]?.AsObject() ?? [])
            WardenObjectiveManager.Current.m_activeWardenObjectives[Enum.Parse<LG_LayerType>(layer)] = WardenObjectiveDataBlock.GetBlock((uint)id);
        foreach (var player in file["Players"]?.AsArray() ?? [new JsonObject { ["Name"] = SNet.LocalPlayer.NickName }])
            level.AddPlayer(player, file);
        level.UpdatePlayerCoverage();

        // Each step is a game call that the plugin patches: one that throws is logged and the build goes on.
        Game.Safely("Builder.Build", Builder.Build);
        Game.Safely("LG_Distribute_WardenObjective.Build", () => new LG_Distribute_WardenObjective().Build());
        Game.Safely("LG_BuildAIGraphJob_Prepare.Build", () => new LG_BuildAIGraphJob_Prepare().Build());
        foreach (var zone in level.Zones)
            Game.Safely("LG_PopulateFunctionMarkersInZoneJob.Build", () => new LG_PopulateFunctionMarkersInZoneJob().Build());
        foreach (var hsu in level.HSUs)
        {
            var objective = new WO_HSUFindTakeSample();
            Game.Safely("WO_HSUFindTakeSample.OnSetupFunctionGO", () => objective.OnSetupFunctionGO(hsu.gameObject, hsu));
            level.SampleObjectives.Add(objective);
        }
        foreach (var generator in level.Generators)
            Game.Safely("LG_PowerGenerator_Core.Setup", generator.Setup);
        foreach (var (door, puzzle) in level.doorPuzzles)
            Game.Safely("LG_SecurityDoor.SetupChainedPuzzleLock", () => door.SetupChainedPuzzleLock(puzzle));
        foreach (var portal in level.Portals)
            Game.Safely("LG_DimensionPortal.Setup", portal.Setup);
        // A scan of a movable puzzle moves along its positions: the puzzle's movement is set up in the order the puzzles were made.
        foreach (var puzzle in ChainedPuzzleManager.Instances.Where(p => p.Data?.IsMovable == true).ToArray())
        {
            var movable = puzzle.gameObject.AddComponent<CP_BasicMovable>();
            movable.ScanPositions.Add(puzzle.transform.position);
            movable.m_amountOfPositions = movable.ScanPositions.Count;
            movable.m_movementSpeed = 1;
            Game.Safely("ChainedPuzzleInstance.SetupMovement", () => puzzle.SetupMovement(puzzle.gameObject, puzzle.m_sourceArea));
        }
        foreach (var reactor in GameObject.FindObjectsOfType<LG_WardenObjective_Reactor>())
        {
            Game.Safely("LG_WardenObjective_Reactor.OnBuildDone", reactor.OnBuildDone);
            Game.Safely("LG_WardenObjective_Reactor.Start", reactor.RunStart);
        }
        if (ElevatorShaftLanding.Current is ElevatorShaftLanding landing)
        {
            landing.m_puzzle = ChainedPuzzleManager.CreatePuzzleInstance(level.exitPuzzle, landing.GetComponentInParent<LG_Area>(), landing.transform.position, landing.transform);
            landing.m_puzzle.Master_OnPlayerScanChangedCallback = progress => Console.WriteLine($"extraction scan progress {progress}");
            Game.Safely("ElevatorShaftLanding.OnBuildDone", landing.OnBuildDone);
        }
        Game.Safely("Builder.BuildDone", Builder.BuildDone);
        foreach (var enemy in level.Enemies)
            Game.Safely("EnemyAgent.Setup", enemy.Setup);
        foreach (var player in level.Players)
            Game.Safely("PlayerAgent.Setup", player.Setup);
        GameStateManager.ChangeState(eGameStateName.ReadyToStopElevatorRide);
        return level;
    }

    /// <summary>
    /// Each course node's distance in nodes to the nearest player. The level's nodes form a chain in
    /// build order: a zone's areas in turn, its door joining its first area to the last area of the
    /// zone built before it.
    /// </summary>
    public void UpdatePlayerCoverage()
    {
        var nodes = Zones.SelectMany(zone => zone.m_courseNodes).ToList();
        var playerNodes = Players.Select(player => nodes.IndexOf(player.CourseNode)).Where(index => index >= 0).ToList();
        for (var i = 0; i < nodes.Count; i++)
            nodes[i].m_playerCoverage.m_nodeDistanceToPlayerUnblocked = playerNodes.Count == 0 ? int.MaxValue : playerNodes.Min(index => Math.Abs(index - i));
    }

    void BuildZone(JsonNode data)
    {
        var name = ((string)data["Zone"]).Split('/');
        var zone = new GameObject($"Zone_{data["Zone"]}").AddComponent<LG_Zone>();
        zone.DimensionIndex = Enum.Parse<eDimensionIndex>(name[0]);
        zone.Layer = new LG_Layer { m_type = Enum.Parse<LG_LayerType>(name[1]) };
        zone.LocalIndex = (eLocalZoneIndex)int.Parse(name[2]);
        zone.NavInfo.Number = Zones.Count;
        zone.m_settings.m_zoneData = new ExpeditionZoneData { EventsOnBossDeath = data["EventsOnBossDeath"]?.Deserialize<List<WardenObjectiveEventData>>() ?? new() };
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
            terminal.m_wardenObjectiveSecurityScanAlign = Child(terminal.transform, "SecurityScanAlign", new Vector3(0, 0, 2));
            terminal.m_sound = new CellSoundPlayer(terminal.transform.position);
            zone.TerminalsSpawnedInZone.Add(terminal);
        }
        for (var i = 0; i < ((int?)data["Generators"] ?? 0); i++)
        {
            var generator = Place<LG_PowerGenerator_Core>(zone, i, "PowerGenerator");
            generator.SpawnNode = generator.GetComponentInParent<LG_Area>().m_courseNode;
            generator.PublicName = $"GENERATOR_{Generators.Count}";
            Generators.Add(generator);
        }
        for (var i = 0; i < ((int?)data["HSUActivators"] ?? 0); i++)
        {
            var activator = Place<LG_HSUActivator_Core>(zone, i, "HSUActivator");
            activator.SpawnNode = activator.m_terminalItem.SpawnNode = activator.GetComponentInParent<LG_Area>().m_courseNode;
            activator.PublicName = $"HSU_ACTIVATOR_{HSUActivators.Count}";
            activator.m_itemComingOutAlign = Child(activator.transform, "ItemComingOutAlign", new Vector3(0, 1, 0));
            activator.m_insertHSUInteraction = Child(activator.transform, "InsertHSUInteraction", Vector3.zero).gameObject.AddComponent<Interact_Timed>();
            activator.m_insertHSUInteraction.SetActive(false);
            HSUActivators.Add(activator);
        }
        if ((bool?)data["Reactor"] == true)
        {
            var reactor = Place<LG_WardenObjective_Reactor>(zone, 0, "Reactor");
            reactor.m_reactorArea = zone.m_areas[0];
            reactor.m_terminalAlign = Child(reactor.transform, "TerminalAlign", new Vector3(2, 0, 0));
            reactor.m_chainedPuzzleAlign = Child(reactor.transform, "ChainedPuzzleAlign", new Vector3(0, 0, 3));
            reactor.PublicName = $"REACTOR_{Reactors.Count}";
            // The startup waves: a number of default waves, or a list of {Warmup, Wave, Verify} in seconds.
            if (data["ReactorWaves"] is JsonArray waves)
                reactor.m_waves.AddRange(waves.Select(wave => wave.Deserialize<ReactorWaveData>()));
            else
                reactor.m_waves.AddRange(Enumerable.Range(0, (int?)data["ReactorWaves"] ?? 3).Select(_ => new ReactorWaveData()));
            Reactors.Add(reactor);
        }
        if ((bool?)data["Portal"] == true)
        {
            var portal = Place<LG_DimensionPortal>(zone, 0, "DimensionPortal");
            portal.m_serialNumber = serial++;
            portal.SpawnNode = portal.GetComponentInParent<LG_Area>().m_courseNode;
            Portals.Add(portal);
        }
        if ((bool?)data["HSU"] == true)
        {
            var hsu = Place<LG_HSU>(zone, 0, "HSU");
            hsu.SpawnNode = hsu.GetComponentInParent<LG_Area>().m_courseNode;
            HSUs.Add(hsu);
        }
        if (data["Elevator"] is JsonObject || (bool?)(data["Elevator"] as JsonValue) == true)
        {
            // "Elevator": true, or { "ChainedPuzzle": id } for the extraction scan's puzzle (1 by default).
            ElevatorShaftLanding.Current = Place<ElevatorShaftLanding>(zone, 0, "ElevatorShaftLanding");
            ElevatorShaftLanding.Current.m_marker = Child(ElevatorShaftLanding.Current.transform, "NavMarker", Vector3.zero).gameObject.AddComponent<NavMarker>();
            ElevatorShaftLanding.Current.m_marker.TrackingTrans = ElevatorShaftLanding.Current.m_marker.transform;
            exitPuzzle = (uint?)(data["Elevator"] as JsonObject)?["ChainedPuzzle"] ?? 1;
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
        gate.transform.SetParent(zone.m_areas[0].transform, false);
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
        enemy.Locomotion.Hibernate = new ES_Hibernate();
        enemy.Locomotion.HibernateWakeup = new ES_HibernateWakeUp { m_locomotion = enemy.Locomotion };
        // The enemy's damageable body: a collider on the enemy layer with its ragdoll owner, and its health.
        enemy.gameObject.layer = LayerManager.LAYER_ENEMY_DAMAGABLE;
        enemy.gameObject.AddComponent<Collider>();
        enemy.gameObject.AddComponent<EnemyRagdollBodyController>().m_owner = enemy;
        enemy.Damage = enemy.gameObject.AddComponent<Dam_EnemyDamageBase>();
        enemy.Damage.Owner = enemy;
        enemy.Damage.Health = (float?)data["Health"] ?? 100;
        enemy.AI = enemy.gameObject.AddComponent<EnemyAI>();
        enemy.AI.m_enemyAgent = enemy;
        enemy.AI.m_locomotion = enemy.Locomotion;
        enemy.AI.m_behaviour = enemy.gameObject.AddComponent<EnemyBehaviour>();
        if (enemy.EnemyData?.PouncerBehaviour == true)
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
        // In the first zone by default; a level without zones keeps its players at the origin.
        var zone = data["Zone"] is JsonNode zoneName ? Zone((string)zoneName) : Zones.FirstOrDefault();
        var player = new GameObject(name).AddComponent<PlayerAgent>();
        player.transform.position = zone?.m_areas[0].transform.position ?? Vector3.zero;
        player.Owner = owner;
        player.PlayerName = name;
        player.PlayerSlotIndex = (int?)data["Slot"] ?? Players.Count;
        player.IsLocallyOwned = owner.IsLocal;
        // The player's body: a collider on the local (mover) or the synced player layer.
        player.gameObject.layer = owner.IsLocal ? LayerManager.LAYER_PLAYER_MOVER : LayerManager.LAYER_PLAYER_SYNCED;
        player.gameObject.AddComponent<Collider>();
        player.CourseNode = zone?.m_areas[0].m_courseNode;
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
        player.FPSCamera.HUDGlassShatter = player.FPSCamera.gameObject.AddComponent<HUDGlassShatter>();
        player.Sound = new CellSoundPlayer(player.transform.position);
        player.Type = Agents.AgentType.Normal;
        // Every player shares the game's player data block (the level file's PlayerDataBlock 1, or the game's defaults).
        player.PlayerData = PlayerDataBlock.GetBlock(1);
        if (player.PlayerData == null)
            PlayerDataBlock.Blocks.Add(player.PlayerData = new PlayerDataBlock { persistentID = 1, name = "Default", health = 25, walkMoveSpeed = 2.5f, runMoveSpeed = 5f });
        if (owner.IsLocal)
        {
            var ammo = PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage;
            (ammo[0].AmmoMaxCap, ammo[0].AmmoInPack) = (player.PlayerData.AmmoStandardMaxCap, player.PlayerData.AmmoStandardInitial);
            (ammo[1].AmmoMaxCap, ammo[1].AmmoInPack) = (player.PlayerData.AmmoSpecialMaxCap, player.PlayerData.AmmoSpecialInitial);
            (ammo[2].AmmoMaxCap, ammo[2].AmmoInPack) = (player.PlayerData.AmmoClassMaxCap, player.PlayerData.AmmoClassInitial);
        }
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

    /// <summary>
    /// The level file's "Assets" (path: prefab), the loaded assets that GTFO-API serves: each a blank
    /// placeholder prefab named after its file, with optional "Components" (type names), "Materials"
    /// (of its mesh renderer: a shader name, or { "Shader": name, "Properties": { name: number or
    /// [r, g, b, a] } }; the shaders are the bundle's own, not the game's), "Position", "Rotation"
    /// (euler angles) and "Scale", and "Children" by path ("A/B"), each with the same parts.
    /// </summary>
    public static void LoadAssets(JsonNode assets)
    {
        foreach (var (path, data) in assets?.AsObject() ?? [])
        {
            var prefab = new GameObject(Path.GetFileNameWithoutExtension(path)) { isPrefabAsset = true };
            Dress(prefab, data);
            foreach (var (childPath, childData) in data?["Children"]?.AsObject() ?? [])
            {
                var child = prefab.transform;
                foreach (var part in childPath.Split('/'))
                    child = child.FindChild(part) ?? Child(child, part, Vector3.zero);
                Dress(child.gameObject, childData);
            }
            GTFO.API.AssetAPI.LoadedAssets[path] = prefab;
        }
    }

    static void Dress(GameObject go, JsonNode data)
    {
        static Vector3 Vector(JsonNode v) => new((float)v[0], (float)v[1], (float)v[2]);
        if (data?["Position"] is JsonArray position)
            go.transform.localPosition = Vector(position);
        if (data?["Rotation"] is JsonArray rotation)
            go.transform.localEulerAngles = Vector(rotation);
        if (data?["Scale"] is JsonArray scale)
            go.transform.localScale = Vector(scale);
        foreach (var name in data?["Components"]?.AsArray() ?? [])
            go.AddComponent(typeof(Component).Assembly.GetTypes().FirstOrDefault(t => t.Name == (string)name && typeof(Component).IsAssignableFrom(t)) ?? throw new ArgumentException($"no component type {name}"));
        if (data?["Materials"] is JsonArray materials)
            go.AddComponent<MeshRenderer>().sharedMaterials = materials.Select(m =>
            {
                var material = new Material(new Shader { name = (string)(m is JsonObject ? m["Shader"] : m) });
                foreach (var (property, value) in (m as JsonObject)?["Properties"]?.AsObject() ?? [])
                    material.Properties[property] = value is JsonArray c ? new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]) : (float)value;
                return material;
            }).ToArray();
    }

    static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent, false);
        child.localPosition = localPosition;
        return child;
    }
}
