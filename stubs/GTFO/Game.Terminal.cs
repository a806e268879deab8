// Stand-in for the host: the local player at a terminal. `terminal ZONE I TEXT` types TEXT on
// terminal I of a zone (the game's interpreter runs it; the screen shows its output in the next
// frames), and `show terminals` prints each terminal's commands, lines, logs, output and uplink.
using LevelGeneration;

namespace GTFO;

public partial class Game
{
    /// <summary>terminal ZONE I TEXT: the local player uses terminal I of ZONE and types TEXT there.</summary>
    [Command("terminal")]
    void TypeOnTerminal(string[] words)
    {
        if (words.Length < 4)
        {
            Console.WriteLine("usage: terminal ZONE I TEXT");
            return;
        }
        var terminal = Level.Zone(words[1]).TerminalsSpawnedInZone[int.Parse(words[2])];
        terminal.m_hasInteractingPlayer = true;
        terminal.m_command.EvaluateInput(string.Join(' ', words.Skip(3)));
    }

    [Show("terminals")]
    void ShowTerminals()
    {
        if (Level == null)
            return;
        foreach (var zone in Level.Zones)
        {
            foreach (var terminal in zone.TerminalsSpawnedInZone)
            {
                var state = terminal.m_stateReplicator.State;
                Console.WriteLine($"terminal {terminal.PublicName} in {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}{(terminal.m_hasInteractingPlayer ? ", player at it" : "")}{(terminal.m_isWardenObjective ? $", warden objective {terminal.WardenObjectiveType}" : "")}");
                foreach (var (slot, command) in terminal.m_command.m_commands)
                    Console.WriteLine($"  command {command.Name} ({slot}, {command.Rule}): {command.Help}{(state.UsedCommands.Contains(slot) ? ", used" : "")}{(state.RemovedCommands.Contains(slot) ? ", removed" : "")}");
                foreach (var line in terminal.m_lines)
                    Console.WriteLine($"  line: {line}");
                foreach (var log in terminal.m_localLogs)
                    Console.WriteLine($"  log {log.FileName}: {log.FileContent}");
                foreach (var line in terminal.m_outputLines)
                    Console.WriteLine($"  output: {line.Text}");
                if (terminal.m_command.m_outputQueue.Count > 0)
                    Console.WriteLine($"  queued: {terminal.m_command.m_outputQueue.Count} line(s)");
                if (terminal.UplinkPuzzle is TerminalUplinkPuzzle uplink)
                    Console.WriteLine($"  uplink {uplink.TerminalUplinkIP}{(uplink.IsCorrupted ? " (corrupted)" : "")}: round {uplink.m_roundIndex + 1}/{uplink.m_rounds.Count}, {(uplink.Solved ? "solved" : uplink.Connected ? "connected" : "not connected")}, gui {(uplink.m_guiVisible ? "shown" : "hidden")}");
                for (var i = 0; terminal.UplinkPuzzle != null && i < terminal.UplinkPuzzle.m_rounds.Count; i++)
                    Console.WriteLine($"  uplink round {i + 1}: {string.Join(" ", terminal.UplinkPuzzle.m_rounds[i].Codes)}, key X{terminal.UplinkPuzzle.m_rounds[i].CorrectIndex + 1:D2} ({terminal.UplinkPuzzle.m_rounds[i].CorrectCode})");
            }
        }
    }
}
