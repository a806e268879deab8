// Stand-in for the host: what `show level` prints of the built level: the expedition, zones with
// their doors, terminals, generators, reactors and portals, the elevator landing, enemies, players.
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
            foreach (var reactor in zone.GetComponentsInChildren<LG_WardenObjective_Reactor>())
                Console.WriteLine($"  reactor at {reactor.transform.position}: terminal align {reactor.m_terminalAlign?.position}, puzzle align {reactor.m_chainedPuzzleAlign?.position}, mid-objective align {reactor.m_chainedPuzzleAlignMidObjective?.position}, components {string.Join(", ", reactor.gameObject.GetComponentsInChildren<Component>().Where(c => c.gameObject == reactor.gameObject).Select(c => c.GetType().Name))}");
        }
        if (ElevatorShaftLanding.Current is ElevatorShaftLanding landing)
            Console.WriteLine($"elevator landing: puzzle {landing.m_puzzle?.Data?.persistentID} at {landing.m_puzzle?.transform.position}, marker at {landing.m_marker.transform.position}");
        foreach (var enemy in Level.Enemies)
            Console.WriteLine($"enemy {enemy.name} ({enemy.EnemyData?.name}) in {enemy.CourseNode.m_zone.LocalIndex}: {enemy.Locomotion.CurrentStateEnum}{(enemy.GetComponent<PouncerBehaviour>() is PouncerBehaviour pouncer ? $", pouncer data {pouncer.m_data?.name ?? "default"}" : "")}");
        foreach (var player in Level.Players)
        {
            var exposure = player.FPSCamera.postProcessing.m_autoExposure;
            Console.WriteLine($"player {player.PlayerName} (slot {player.PlayerSlotIndex}) in {player.CourseNode.m_zone.LocalIndex} at {player.transform.position}: camera exposure {exposure.eyeAdaptation.value} {exposure.minLuminance.value}..{exposure.maxLuminance.value}");
        }
    }
}
