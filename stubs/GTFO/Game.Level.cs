// Stand-in for the host: what `show level` prints of the built level: the expedition, zones with
// their doors, terminals, generators, reactors and portals, the chained puzzles, the elevator
// landing and cage, enemies, players.
using ChainedPuzzles;
using Enemies;
using LevelGeneration;
using UnityEngine;

namespace GTFO;

public partial class Game
{
    [Show("level")]
    void ShowLevel()
    {
        Console.WriteLine($"expedition: level {RundownManager.ActiveExpedition.LevelLayoutData}, allowed enemy cost {EnemyCostManager.Current.m_allowedTotalCost}");
        if (Level == null)
            return;
        foreach (var zone in Level.Zones)
        {
            Console.WriteLine($"zone {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}: {zone.m_areas.Count} area(s)");
            if (zone.m_sourceGate?.SpawnedDoor is LG_SecurityDoor door)
                Console.WriteLine($"  door SECDOOR_{door.m_serialNumber}: {door.LastStatus}, puzzle {door.m_locks.ChainedPuzzleToSolve?.Data?.persistentID}");
            foreach (var terminal in zone.TerminalsSpawnedInZone)
                Console.WriteLine($"  terminal {terminal.PublicName}");
            // The level's reactor objects (a reactor component may have been destroyed) and the reactors added to the zone.
            var reactorObjects = Level.Reactors.Select(r => r.gameObject).Where(go => go.GetComponentInParent<LG_Zone>() == zone)
                .Union(zone.GetComponentsInChildren<LG_WardenObjective_Reactor>().Select(r => r.gameObject));
            // Union drops repeated objects, so a reactor that is both in the level's list and
            // under this zone prints once, while GetComponentInParent keeps reactors of other
            // zones out of this zone's lines.
            foreach (var go in reactorObjects)
                ShowReactor(go);
        }
        foreach (var puzzle in ChainedPuzzleManager.Instances)
        {
            var movable = puzzle.GetComponent<CP_BasicMovable>();
            var moving = movable == null ? "" : $", moving along {string.Join(" ", movable.ScanPositions)}, {movable.m_amountOfPositions} position(s), speed {movable.m_movementSpeed}";
            Console.WriteLine($"chained puzzle {puzzle.Data?.persistentID} in {puzzle.m_sourceArea?.m_courseNode.m_zone.LocalIndex}/{puzzle.m_sourceArea?.name} at {puzzle.transform.position}: {(puzzle.IsSolved ? "solved" : puzzle.IsActive ? "active" : "idle")}{moving}");
        }
        if (ElevatorShaftLanding.Current is ElevatorShaftLanding landing)
            Console.WriteLine($"elevator landing: puzzle {landing.m_puzzle?.Data?.persistentID} at {landing.m_puzzle?.transform.position} ({(landing.m_puzzle?.Master_OnPlayerScanChangedCallback == null ? "no scan callback" : "scan callback kept")}), marker at {landing.m_marker.TrackingTrans?.position}");
        if (ElevatorRide.Cage is ElevatorCage cage)
            Console.WriteLine($"elevator cage: {Active(cage.gameObject)} at {cage.transform.position}, enter interaction {(cage.m_interactEnter?.m_isActive == true ? "on" : "off")}");
        foreach (var enemy in Level.Enemies)
            Console.WriteLine($"enemy {enemy.name} ({enemy.EnemyData?.name}) in {enemy.CourseNode.m_zone.LocalIndex}: {enemy.Locomotion.CurrentStateEnum}{(enemy.GetComponent<PouncerBehaviour>() is PouncerBehaviour pouncer ? $", pouncer data {Pouncer(pouncer.m_data)}" : "")}");
        foreach (var player in Level.Players)
        {
            var exposure = player.FPSCamera.postProcessing.m_autoExposure;
            Console.WriteLine($"player {player.PlayerName} (slot {player.PlayerSlotIndex}) in {player.CourseNode?.m_zone.LocalIndex.ToString() ?? "no zone"} at {player.transform.position}: camera exposure {exposure.eyeAdaptation.value} {exposure.minLuminance.value}..{exposure.maxLuminance.value}");
        }
    }

    static void ShowReactor(GameObject go)
    {
        var components = string.Join(", ", go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go).Select(c => c.GetType().Name));
        if (go.GetComponent<LG_WardenObjective_Reactor>() is not LG_WardenObjective_Reactor reactor)
        {
            Console.WriteLine($"  reactor object {go.name} at {go.transform.position}: no reactor component; components {components}");
            return;
        }
        var terminal = reactor.m_terminal == null ? "none" : $"{reactor.m_terminal.name} at {reactor.m_terminal.transform.position}";
        Console.WriteLine($"  reactor {go.name} at {go.transform.position}: terminal align {reactor.m_terminalAlign?.position} {reactor.m_terminalAlign?.eulerAngles}, puzzle align {reactor.m_chainedPuzzleAlign?.position}, mid-objective align {reactor.m_chainedPuzzleAlignMidObjective?.position}, terminal {terminal}, components {components}");
    }

    static string Pouncer(PouncerDataContainer data) => data == null
        ? "default"
        : $"{data.name} (dash cooldown {data.m_DashCooldown.x}..{data.m_DashCooldown.y}, charge {data.ChargeDuration}, consume {data.ConsumeDuration}, dash max {data.DashMaxTime}, stagger {data.StaggerDuration})";
}
