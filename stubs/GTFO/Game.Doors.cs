// Stand-in for the host: the doors part of the stand-in game: this machine's role in the session, the
// local player hacking a door's hack lock, using a door, entering an orb's trigger, and what `show
// doors` prints of the security doors (status, lock, interactions, puzzles, what sits on them).
using ChainedPuzzles;
using LevelGeneration;
using Player;
using SNetwork;
using UnityEngine;

namespace GTFO;

public partial class Game
{
    /// <summary>`role master|client`: whether this machine is the session's master.</summary>
    [Command("role")]
    void Role(string[] words)
    {
        SNet.IsMaster = words[1] == "master";
        Console.WriteLine($"role: {(SNet.IsMaster ? "master" : "client")}");
    }

    /// <summary>A security door by its zone (Reality/MainLayer/1), its name (SECDOOR_101) or its serial number.</summary>
    LG_SecurityDoor DoorNamed(string name) => name.Contains('/')
        ? Level.Zone(name).m_sourceGate?.SpawnedDoor ?? throw new ArgumentException($"no door to {name}")
        : Level.Doors.FirstOrDefault(d => name == $"SECDOOR_{d.m_serialNumber}" || name == d.m_serialNumber.ToString()) ?? throw new ArgumentException($"no door {name}");

    /// <summary>`hack DOOR miss|success`: the local player's hacking of the door's hack lock misses a round or succeeds (with the sounds it made).</summary>
    [Command("hack")]
    void Hack(string[] words)
    {
        var locks = DoorNamed(words[1]).m_locks;
        if (!locks.m_intHack.m_isActive || locks.m_intHack.Hackable is not LG_GenericHackable hackable)
        {
            Console.WriteLine($"SECDOOR_{locks.m_door.m_serialNumber}: no hack lock");
            return;
        }
        var played = CellSoundPlayer.Played.Count;
        if (words[2] == "success")
            hackable.OnHackSuccess?.Invoke();
        else
            hackable.OnHackingMiss?.Invoke(PlayerManager.LocalPlayerAgent.CourseNode);
        foreach (var (player, eventID) in CellSoundPlayer.Played.Skip(played))
            Console.WriteLine($"sound {typeof(AK.EVENTS).GetFields().FirstOrDefault(f => (uint)f.GetRawConstantValue() == eventID)?.Name ?? eventID.ToString()} at {player.Position}");
        Console.WriteLine($"SECDOOR_{locks.m_door.m_serialNumber}: hack {words[2]}");
    }

    /// <summary>
    /// `use door DOOR`: the local player interacts with the door: a shown hack lock or message is all
    /// it gets; otherwise a locked door's chained puzzle activates, and an unlocked or closed door opens.
    /// </summary>
    [Use("door")]
    void UseDoor(string[] words)
    {
        var door = DoorNamed(words[2]);
        var locks = door.m_locks;
        var puzzle = locks.ChainedPuzzleToSolve;
        if (locks.m_intHack.m_isActive)
            Console.WriteLine($"SECDOOR_{door.m_serialNumber}: {locks.m_intHack.InteractionMessage}");
        else if (locks.m_intCustomMessage.m_isActive)
            Console.WriteLine($"SECDOOR_{door.m_serialNumber}: {locks.m_intCustomMessage.m_message}");
        else if (puzzle != null && !puzzle.IsSolved && door.LastStatus is eDoorStatus.Closed_LockedWithChainedPuzzle or eDoorStatus.Closed_LockedWithChainedPuzzle_Alarm)
            puzzle.AttemptInteract(eChainedPuzzleInteraction.Activate);
        else if (door.LastStatus is eDoorStatus.Closed or eDoorStatus.Unlocked && locks.m_intOpenDoor.IsActive)
            door.m_sync.AttemptDoorInteraction(eDoorInteractionType.Open);
        else
            Console.WriteLine($"SECDOOR_{door.m_serialNumber}: {door.LastStatus}");
    }

    /// <summary>The triggers of the scene: objects with a behaviour that Unity tells of a collider entering, in the order they were made.</summary>
    static List<GameObject> Triggers() => GameObject.All
        .Where(go => go.GetComponentsInChildren<MonoBehaviour>(true).Any(b => b.gameObject == go && b.GetType().GetMethod("OnTriggerEnter", [typeof(Collider)]) != null))
        .ToList();

    /// <summary>`use orb N`: the local player walks into the N-th orb (trigger) of the scene: Unity calls OnTriggerEnter with the player's collider.</summary>
    [Use("orb")]
    void UseOrb(string[] words)
    {
        var orb = Triggers().ElementAtOrDefault(int.Parse(words[2]));
        if (orb == null || !orb.activeInHierarchy)
        {
            Console.WriteLine($"orb {words[2]}: {(orb == null ? "none in the level" : "gone")}");
            return;
        }
        var collider = PlayerManager.LocalPlayerAgent.gameObject.GetComponent<Collider>();
        foreach (var behaviour in orb.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == orb))
            behaviour.GetType().GetMethod("OnTriggerEnter", [typeof(Collider)])?.Invoke(behaviour, [collider]);
    }

    [Show("doors")]
    void ShowDoors()
    {
        if (Level == null)
            return;
        foreach (var door in Level.Doors)
        {
            var zone = Level.Zones.First(z => z.m_sourceGate?.SpawnedDoor == door);
            var locks = door.m_locks;
            string Puzzle(ChainedPuzzleInstance p) => p == null ? "none" : $"{p.Data?.persistentID}{(p.IsSolved ? " solved" : p.IsActive ? " active" : "")}";
            Console.WriteLine($"door SECDOOR_{door.m_serialNumber} to {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}: {door.LastStatus}, puzzle {Puzzle(locks.ChainedPuzzleToSolve)}, shown puzzle {Puzzle(locks.m_chainedPuzzleOnGui.m_puzzle)}, checkpoint puzzle {Puzzle(door.m_checkpointPuzzle)}");
            Console.WriteLine($"  lock: open {(locks.m_intOpenDoor.IsActive ? "shown" : "hidden")}, hack {(locks.m_intHack.m_isActive ? $"shown \"{locks.m_intHack.InteractionMessage}\"" : "hidden")}{(locks.m_hackIntroSolved ? " (solved)" : "")}, message {(locks.m_intCustomMessage.m_isActive ? $"shown \"{locks.m_intCustomMessage.m_message}\"" : "hidden")}");
            var scripts = door.gameObject.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject == door.gameObject && b.GetType().Assembly != typeof(LG_SecurityDoor).Assembly).ToList();
            if (scripts.Count > 0)
                Console.WriteLine($"  on it: {string.Join(", ", scripts.Select(s => s.GetType().Name))}");
        }
        var triggers = Triggers();
        for (var i = 0; i < triggers.Count; i++)
            Console.WriteLine($"orb {i} at {triggers[i].transform.position}: {(triggers[i].activeInHierarchy ? "there" : "gone")}");
    }
}
