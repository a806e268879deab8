// Stand-in for the host: the game's computer terminals (LevelGeneration): the terminal, its command
// interpreter with the commands on their slots and the output it queues, its logs, and the uplink
// puzzle. Plain records of what is set, so that a run can print them.
using System.Runtime.CompilerServices;
using AIGraph;
using GameData;
using Localization;
using UnityEngine;

namespace LevelGeneration
{
    public enum TERM_Command
    {
        None, Empty, Help, Commands, Cls, Exit, ListItems, Query, Ping, ReadLog, ListLogs, ShowList, Info,
        TryUnlockingDoor, ActivateBeacon, ReactorStartup, ReactorVerify, ReactorShutdown,
        TerminalUplinkConnect, TerminalUplinkVerify, TerminalUplinkConfirm, TerminalCorruptedUplinkConnect,
        TerminalCorruptedUplinkVerify, AnalyzeResult_Disabled, ReadyToCollect_Collected, WardenObjectiveSpecialCommand,
        UniqueCommand1, UniqueCommand2, UniqueCommand3, UniqueCommand4, UniqueCommand5
    }

    public enum TERM_CommandRule { Normal, OnlyOnce, AddUniqueCommandOnceUsed }

    public enum TerminalLineType { Normal, ProgressWait, SpinningWaitDone, SpinningWaitNoDone, Warning, Fail }

    public enum TerminalSoundType { None, LineTypeDefault }

    public enum TERM_WO_Type { None, Uplink, CorruptedUplink, CorruptedUplinkSource, GatherTerminal, SpecialCommand, ReactorUplink, ReactorUplinkSource }

    public class TerminalCommandEntry
    {
        public string Name;

        public LocalizedText Help;

        public TERM_CommandRule Rule;
    }

    public class TerminalOutputLine
    {
        public TerminalLineType Type;

        public string Text;

        public float Time;
    }

    public class pComputerTerminalState
    {
        public readonly List<TERM_Command> UsedCommands = new();

        public readonly List<TERM_Command> RemovedCommands = new();
    }

    public class LG_ComputerTerminalStateReplicator
    {
        public pComputerTerminalState State = new();
    }

    /// <summary>A terminal's commands, by slot, and the output lines it queues, in order.</summary>
    public class LG_ComputerTerminalCommandInterpreter
    {
        public LG_ComputerTerminal m_terminal;

        public readonly Dictionary<TERM_Command, TerminalCommandEntry> m_commands = new();

        public readonly List<TerminalOutputLine> m_outputQueue = new();

        public Il2CppSystem.Action OnEndOfQueue;

        public void AddCommand(TERM_Command cmd, string cmdName, LocalizedText helpText, TERM_CommandRule rule = TERM_CommandRule.Normal) =>
            m_commands[cmd] = new TerminalCommandEntry { Name = cmdName, Help = helpText, Rule = rule };

        public void AddOutput(TerminalLineType type, string line, float time = 0f, TerminalSoundType soundType = TerminalSoundType.LineTypeDefault, TerminalSoundType soundTypeEnd = TerminalSoundType.None) =>
            m_outputQueue.Add(new TerminalOutputLine { Type = type, Text = line, Time = time });

        public void AddOutputEmptyLine(float time = 0f) => AddOutput(TerminalLineType.Normal, "", time);

        public void TerminalUplinkVerify(string param1, string param2) =>
            Console.WriteLine($"{m_terminal.PublicName}: UPLINK_VERIFY {param1} {param2}");

        /// <summary>A typed command: marked used, and removed when its rule allows it only once.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveCommand(TERM_Command cmd, string inputLine, string param1, string param2)
        {
            var state = m_terminal.m_stateReplicator.State;
            state.UsedCommands.Add(cmd);
            if (m_commands.TryGetValue(cmd, out var entry) && entry.Rule == TERM_CommandRule.OnlyOnce && !state.RemovedCommands.Contains(cmd))
                state.RemovedCommands.Add(cmd);
        }
    }

    public class LG_ComputerTerminal : MonoBehaviour
    {
        public int m_serialNumber;

        public string PublicName => $"TERMINAL_{m_serialNumber}";

        public LG_ComputerTerminalCommandInterpreter m_command;

        public LG_ComputerTerminalStateReplicator m_stateReplicator = new();

        public LG_GenericTerminalItem m_terminalItem = new();

        public AIG_CourseNode SpawnNode => m_terminalItem.SpawnNode;

        public TerminalStartStateData StartStateData;

        public CellSoundPlayer m_sound;

        public Transform m_wardenObjectiveSecurityScanAlign;

        public bool m_hasInteractingPlayer;

        public bool m_isWardenObjective;

        public TERM_WO_Type WardenObjectiveType;

        public TerminalUplinkPuzzle UplinkPuzzle;

        public LG_ComputerTerminal CorruptedUplinkReceiver;

        public string m_password;

        public string[] m_passwordHints;

        public readonly List<string> m_lines = new();

        public readonly List<TerminalLogFileData> m_localLogs = new();

        public LG_ComputerTerminal() => m_command = new LG_ComputerTerminalCommandInterpreter { m_terminal = this };

        public void Setup(TerminalStartStateData startStateData = null) => StartStateData = startStateData;

        public void SetupAsWardenObjectiveTerminalUplink(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.Uplink);

        public void SetupAsWardenObjectiveCorruptedTerminalUplink(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.CorruptedUplink);

        public void SetupAsWardenObjectiveGatherTerminal(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.GatherTerminal);

        public void SetupAsWardenObjectiveSpecialCommand(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.SpecialCommand);

        private void SetupAsWardenObjective(TERM_WO_Type type)
        {
            m_isWardenObjective = true;
            WardenObjectiveType = type;
        }

        public void AddLine(string line, bool addToLog = false) => m_lines.Add(line);

        public void AddLocalLog(TerminalLogFileData data, bool fromSync = false) => m_localLogs.Add(data);

        public void LockWithPassword(string password, string[] hints)
        {
            m_password = password;
            m_passwordHints = hints;
        }

        public bool CommandIsUsed(TERM_Command cmd) => m_stateReplicator.State.UsedCommands.Contains(cmd);

        public bool CommandIsHidden(TERM_Command cmd) => m_stateReplicator.State.RemovedCommands.Contains(cmd);
    }

    /// <summary>What a terminal item (terminal, generator, HSU, reactor) lists: where it spawned.</summary>
    public class LG_GenericTerminalItem : MonoBehaviour
    {
        public AIG_CourseNode SpawnNode { get; set; }
    }

    public class TerminalUplinkPuzzleRound
    {
        public bool ShowGui;
    }

    /// <summary>A terminal's uplink: its IP from the seed, and its rounds.</summary>
    public class TerminalUplinkPuzzle
    {
        public LG_ComputerTerminal m_terminal;

        public uint m_seed;

        public bool IsCorrupted;

        public string TerminalUplinkIP;

        public readonly List<TerminalUplinkPuzzleRound> m_rounds = new();

        public int m_roundIndex;

        public bool Connected;

        public bool Solved;

        public bool m_guiVisible;

        public Il2CppSystem.Action OnPuzzleSolved;

        public TerminalUplinkPuzzleRound CurrentRound => m_rounds[m_roundIndex];

        public void Setup(LG_ComputerTerminal terminal, uint seed, int chainIndex = 0, int roundOverride = -1)
        {
            m_terminal = terminal;
            m_seed = seed;
            var random = new System.Random((int)seed);
            TerminalUplinkIP = $"{random.Next(1, 256)}.{random.Next(0, 256)}.{random.Next(0, 256)}.{random.Next(0, 256)}";
            if (m_rounds.Count == 0)
                m_rounds.Add(new TerminalUplinkPuzzleRound());
        }

        public void UpdateGUI(bool forceHide) => m_guiVisible = !forceHide && CurrentRound.ShowGui;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStartSequence()
        {
            Connected = true;
            m_roundIndex = 0;
        }

        /// <summary>The next round, or the puzzle solved after the last one.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryGoToNextRound()
        {
            if (m_roundIndex + 1 < m_rounds.Count)
            {
                m_roundIndex++;
                return;
            }
            Solved = true;
            OnPuzzleSolved?.Invoke();
        }
    }
}
