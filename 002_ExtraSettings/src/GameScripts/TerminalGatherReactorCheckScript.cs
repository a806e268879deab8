/*
 * Adds a one-use collect command to a terminal for one reactor wave. Setup keeps the reactor, the
 * terminal and the wave number. It also keeps the text shown while downloading, the text shown
 * when done, and the download time. It logs the terminal and the wave.
 */
using ExtraSetting.Managers;
using ExtraSettings.Managers;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using LevelGeneration;
using Localization;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    public class TerminalGatherReactorCheckScript : MonoBehaviour
    {
        /// <summary>
        /// These three values come straight from Setup's arguments. Nothing else in the class
        /// changes them.
        /// </summary>
        public string DownloadingText;
        public string FinishedDownloadText;
        public float TimeUntilDownloadFinished;
        public int WaveNumberActive;
        public LG_ComputerTerminal ConnectedTerminal;
        public LG_WardenObjective_Reactor ConnectedReactor;
        public void Setup(string CommandDownloadingText, string DownloadFinishedText, float DownloadTime, LG_ComputerTerminal TargetedTerminal, LG_WardenObjective_Reactor Reactor, int WaveNumber, string Command, string CmdDescription)
        {
            ConnectedReactor = Reactor;
            ConnectedTerminal = TargetedTerminal;
            WaveNumberActive = WaveNumber;

            // The command uses the LICENCE_COLLECT slot with the OnlyOnce rule, so it can be
            // issued only once.
            TargetedTerminal.m_command.AddCommand(Commands.LICENCE_COLLECT, Command, new LocalizedText { UntranslatedText = CmdDescription }, TERM_CommandRule.OnlyOnce);
            DownloadingText = CommandDownloadingText;
            FinishedDownloadText = DownloadFinishedText;
            TimeUntilDownloadFinished = DownloadTime;
            PluginSetup.logSource.LogDebug($"Setting up Gather {TargetedTerminal.PublicName} for wave: {WaveNumber}");
        }
    }
} // End namespace
