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

        /// <summary>The game's own commands that every terminal has from the start.</summary>
        public void SetupDefaultCommands()
        {
            AddCommand(TERM_Command.Commands, "COMMANDS", new LocalizedText { UntranslatedText = "List the commands" });
            AddCommand(TERM_Command.ListLogs, "LOGS", new LocalizedText { UntranslatedText = "List the log files" });
            AddCommand(TERM_Command.ReadLog, "READ", new LocalizedText { UntranslatedText = "Read a log file" });
            AddCommand(TERM_Command.Exit, "EXIT", new LocalizedText { UntranslatedText = "Leave the terminal" });
        }

        /// <summary>The slot of a command word that the terminal shows (not one removed after its only use).</summary>
        public bool TryGetCommand(string word, out TERM_Command cmd)
        {
            var removed = m_terminal.m_stateReplicator.State.RemovedCommands;
            foreach (var (slot, entry) in m_commands)
            {
                if (string.Equals(entry.Name, word, StringComparison.OrdinalIgnoreCase) && !removed.Contains(slot))
                {
                    cmd = slot;
                    return true;
                }
            }
            cmd = TERM_Command.None;
            return false;
        }

        /// <summary>
        /// A line typed on the terminal: its first word is looked up among the terminal's commands and
        /// the command runs with the next two words as its parameters; an unknown word prints an error.
        /// </summary>
        public void EvaluateInput(string inputLine)
        {
            var words = inputLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            m_terminal.Print($"typed: {inputLine}");
            if (m_terminal.IsPasswordLocked)
            {
                var unlocked = m_terminal.TryUnlockWithPassword(inputLine);
                AddOutput(unlocked ? TerminalLineType.Normal : TerminalLineType.Fail, unlocked ? "Password accepted: terminal unlocked" : "Wrong password: the terminal stays locked");
                return;
            }
            if (words.Length == 0)
                return;
            if (!TryGetCommand(words[0], out var cmd))
            {
                AddOutput(TerminalLineType.Fail, $"'{words[0]}' is not a valid command");
                return;
            }
            ReceiveCommand(cmd, inputLine, words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : "");
        }

        /// <summary>
        /// One frame of the screen: the queued lines are shown in order, and once the queue is empty
        /// the end-of-queue callbacks run (in the order they were added) and are cleared.
        /// </summary>
        public void UpdateOutput()
        {
            while (m_outputQueue.Count > 0)
            {
                var line = m_outputQueue[0];
                m_outputQueue.RemoveAt(0);
                m_terminal.m_outputLines.Add(line);
                m_terminal.Print(line.Type == TerminalLineType.Normal && line.Time == 0f ? $"output: {line.Text}" : $"output: {line.Text} ({line.Type}, {line.Time}s)");
            }
            if (OnEndOfQueue != null)
            {
                var onEnd = OnEndOfQueue;
                OnEndOfQueue = null;
                m_terminal.Print("end of queue");
                onEnd.Invoke();
            }
        }

        /// <summary>UPLINK_CONNECT IP: the terminal's uplink starts when the IP is its own.</summary>
        public void TerminalUplinkConnect(string param1, string param2)
        {
            var uplink = m_terminal.UplinkPuzzle;
            if (uplink == null)
                AddOutput(TerminalLineType.Fail, "No uplink available on this terminal");
            else if (uplink.Connected)
                AddOutput(TerminalLineType.Warning, $"Already connected to {uplink.TerminalUplinkIP}");
            else if (param1 != uplink.TerminalUplinkIP)
                AddOutput(TerminalLineType.Fail, $"Failed to connect to {param1}: no such uplink");
            else
            {
                AddOutput(TerminalLineType.ProgressWait, $"Establishing connection to {param1}", 3f);
                uplink.OnStartSequence();
            }
        }

        /// <summary>UPLINK_VERIFY CODE: the right code of the current round goes on to the next round.</summary>
        public void TerminalUplinkVerify(string param1, string param2)
        {
            var uplink = m_terminal.UplinkPuzzle;
            if (uplink == null || !uplink.Connected)
                AddOutput(TerminalLineType.Fail, "No uplink connection established");
            else if (uplink.Solved)
                AddOutput(TerminalLineType.Warning, "The uplink is already established");
            else if (!string.Equals(param1, uplink.CurrentRound.CorrectCode, StringComparison.OrdinalIgnoreCase))
                AddOutput(TerminalLineType.Fail, $"Verification failed: {param1} is not the right code");
            else
            {
                AddOutput(TerminalLineType.ProgressWait, $"Verifying code {param1}", 2f);
                uplink.TryGoToNextRound();
            }
        }

        /// <summary>
        /// A typed command: marked used, and removed when its rule allows it only once; the game's own
        /// commands do their work (the plugins' unique commands only get marked).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveCommand(TERM_Command cmd, string inputLine, string param1, string param2)
        {
            var state = m_terminal.m_stateReplicator.State;
            state.UsedCommands.Add(cmd);
            if (m_commands.TryGetValue(cmd, out var entry) && entry.Rule == TERM_CommandRule.OnlyOnce && !state.RemovedCommands.Contains(cmd))
                state.RemovedCommands.Add(cmd);
            switch (cmd)
            {
                case TERM_Command.Commands:
                case TERM_Command.Help:
                    foreach (var (slot, command) in m_commands)
                    {
                        if (!state.RemovedCommands.Contains(slot))
                            AddOutput(TerminalLineType.Normal, $"{command.Name}  {command.Help}");
                    }
                    break;
                case TERM_Command.ListLogs:
                    foreach (var log in m_terminal.m_localLogs)
                        AddOutput(TerminalLineType.Normal, log.FileName);
                    break;
                case TERM_Command.ReadLog:
                    var found = m_terminal.m_localLogs.Find(l => string.Equals(l.FileName, param1, StringComparison.OrdinalIgnoreCase));
                    AddOutput(found == null ? TerminalLineType.Fail : TerminalLineType.Normal, found == null ? $"No log named {param1}" : found.FileContent?.ToString());
                    break;
                case TERM_Command.Exit:
                    m_terminal.m_hasInteractingPlayer = false;
                    break;
                case TERM_Command.TerminalUplinkConnect:
                    TerminalUplinkConnect(param1, param2);
                    break;
                case TERM_Command.TerminalUplinkVerify:
                    TerminalUplinkVerify(param1, param2);
                    break;
            }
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

        /// <summary>The output lines that the screen has shown, in order.</summary>
        public readonly List<TerminalOutputLine> m_outputLines = new();

        public LG_ComputerTerminal()
        {
            m_command = new LG_ComputerTerminalCommandInterpreter { m_terminal = this };
            m_command.SetupDefaultCommands();
        }

        /// <summary>A line on this terminal's screen, printed with the terminal's name.</summary>
        public void Print(string text) => Console.WriteLine($"{PublicName} {text}");

        /// <summary>Each frame the screen shows what the command interpreter queued.</summary>
        public void Update() => m_command.UpdateOutput();

        /// <summary>The command state when the last checkpoint was stored (none: the level's start).</summary>
        private pComputerTerminalState m_checkpointState = new();

        private void StoreCheckpointState()
        {
            m_checkpointState = new pComputerTerminalState();
            m_checkpointState.UsedCommands.AddRange(m_stateReplicator.State.UsedCommands);
            m_checkpointState.RemovedCommands.AddRange(m_stateReplicator.State.RemovedCommands);
        }

        /// <summary>On a reload the commands are as they were at the checkpoint, the screen is cleared and nobody is at the terminal.</summary>
        private void ReloadCheckpointState()
        {
            var state = m_stateReplicator.State;
            state.UsedCommands.Clear();
            state.UsedCommands.AddRange(m_checkpointState.UsedCommands);
            state.RemovedCommands.Clear();
            state.RemovedCommands.AddRange(m_checkpointState.RemovedCommands);
            m_command.m_outputQueue.Clear();
            m_command.OnEndOfQueue = null;
            m_hasInteractingPlayer = false;
        }

        /// <summary>A copy (Instantiate) gets its own interpreter, state and terminal item instead of its original's.</summary>
        private void Awake()
        {
            SNetwork.CheckpointManager.OnStore += StoreCheckpointState;
            SNetwork.CheckpointManager.OnReload += ReloadCheckpointState;
            if (m_command.m_terminal == this)
                return;
            m_command = new LG_ComputerTerminalCommandInterpreter { m_terminal = this };
            m_command.SetupDefaultCommands();
            m_stateReplicator = new();
            m_terminalItem = new();
        }

        /// <summary>Takes the start state; a terminal without a serial number (a placed copy of a prefab) gets a new one.</summary>
        public void Setup(TerminalStartStateData startStateData = null)
        {
            StartStateData = startStateData;
            if (m_serialNumber == 0)
                m_serialNumber = SerialGenerator.GetUniqueSerialNo();
        }

        public void SetupAsWardenObjectiveTerminalUplink(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.Uplink);

        public void SetupAsWardenObjectiveCorruptedTerminalUplink(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.CorruptedUplink);

        public void SetupAsWardenObjectiveGatherTerminal(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.GatherTerminal);

        public void SetupAsWardenObjectiveSpecialCommand(int chainIndex) => SetupAsWardenObjective(TERM_WO_Type.SpecialCommand);

        private void SetupAsWardenObjective(TERM_WO_Type type)
        {
            m_isWardenObjective = true;
            WardenObjectiveType = type;
        }

        public void AddLine(string line, bool addToLog = false)
        {
            m_lines.Add(line);
            Print($"line: {line}");
        }

        public void AddLocalLog(TerminalLogFileData data, bool fromSync = false) => m_localLogs.Add(data);

        public void LockWithPassword(string password, string[] hints)
        {
            m_password = password;
            m_passwordHints = hints;
            m_passwordUnlocked = false;
        }

        public bool m_passwordUnlocked;

        /// <summary>Whether the terminal asks for its password before it takes commands.</summary>
        public bool IsPasswordLocked => m_password != null && !m_passwordUnlocked;

        /// <summary>A line typed on a password-locked terminal: the password (in any letter case) unlocks it.</summary>
        public bool TryUnlockWithPassword(string input) =>
            m_passwordUnlocked = string.Equals(input?.Trim(), m_password, StringComparison.OrdinalIgnoreCase);

        public bool CommandIsUsed(TERM_Command cmd) => m_stateReplicator.State.UsedCommands.Contains(cmd);

        public bool CommandIsHidden(TERM_Command cmd) => m_stateReplicator.State.RemovedCommands.Contains(cmd);
    }

    /// <summary>What a terminal item (terminal, generator, HSU, reactor) lists: where it spawned.</summary>
    public class LG_GenericTerminalItem : MonoBehaviour
    {
        public AIG_CourseNode SpawnNode { get; set; }
    }

    /// <summary>A round of an uplink: the codes shown, and the one that verifies it.</summary>
    public class TerminalUplinkPuzzleRound
    {
        public bool ShowGui;

        public string[] Codes;

        public int CorrectIndex;

        public string CorrectCode => Codes[CorrectIndex];
    }

    /// <summary>A terminal's uplink: its IP from the seed, and its rounds.</summary>
    public class TerminalUplinkPuzzle
    {
        /// <summary>How many rounds an uplink has when its setup does not say (the level file's UplinkRounds).</summary>
        public static int DefaultRounds = 3;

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
            m_rounds.Clear();
            for (var i = 0; i < (roundOverride > 0 ? roundOverride : DefaultRounds); i++)
            {
                var codes = new string[4];
                for (var c = 0; c < codes.Length; c++)
                    codes[c] = SerialGenerator.CodeWords[random.Next(SerialGenerator.CodeWords.Count)] + random.Next(10, 100);
                m_rounds.Add(new TerminalUplinkPuzzleRound { Codes = codes, CorrectIndex = random.Next(codes.Length) });
            }
        }

        /// <summary>
        /// The current round on the terminal: its codes, and which one verifies it; a corrupted
        /// uplink shows that key on its receiver terminal instead (when it has one).
        /// </summary>
        public void ShowRound()
        {
            var round = CurrentRound;
            var codes = string.Join("  ", round.Codes.Select((code, i) => $"X{i + 1:D2}: {code}"));
            m_terminal.m_command.AddOutput(TerminalLineType.Normal, $"UPLINK ROUND {m_roundIndex + 1}/{m_rounds.Count}: {codes}");
            var keyTerminal = IsCorrupted && m_terminal.CorruptedUplinkReceiver != null ? m_terminal.CorruptedUplinkReceiver : m_terminal;
            keyTerminal.m_command.AddOutput(TerminalLineType.Normal, $"UPLINK {TerminalUplinkIP}: VERIFY WITH THE CODE AT X{round.CorrectIndex + 1:D2}");
        }

        public void UpdateGUI(bool forceHide) => m_guiVisible = !forceHide && CurrentRound.ShowGui;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStartSequence()
        {
            Connected = true;
            m_roundIndex = 0;
            ShowRound();
        }

        /// <summary>The next round, or the puzzle solved after the last one.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryGoToNextRound()
        {
            if (m_roundIndex + 1 < m_rounds.Count)
            {
                m_roundIndex++;
                ShowRound();
                return;
            }
            Solved = true;
            m_terminal.m_command.AddOutput(TerminalLineType.Normal, $"UPLINK {TerminalUplinkIP} ESTABLISHED");
            OnPuzzleSolved?.Invoke();
        }
    }
}
