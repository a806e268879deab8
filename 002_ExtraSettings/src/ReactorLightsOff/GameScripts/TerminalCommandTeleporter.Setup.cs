using ChainedPuzzles;
using ExtraSetting.Managers;
using ExtraSettings.Managers;
using GameData;
using LevelGeneration;
using Localization;
using UnityEngine;

namespace ReactorLightsOff.GameScripts
{
    /// <summary>
    /// Setup half of the portal command terminal: points the portal at its target, adds the
    /// command and the optional scan, and registers the terminal for checkpoint reloads.
    /// </summary>
    public partial class TerminalCommandTeleporter
    {
        /// <summary>
        /// A chainedPuzzleID of 0 means no scan: the command starts the portal directly. The
        /// command and header are only added when addTerminalCommand is set.
        /// </summary>
        public void Setup(LG_DimensionPortal portal, LG_ComputerTerminal terminal, string terminalCommand, string terminalDescription, uint chainedPuzzleID, bool addTerminalCommand, eDimensionIndex targetedDimension, eLocalZoneIndex targetedDimensionZone)
        {
            Portal = portal;
            Terminal = terminal;
            AddedTerminalCommand = addTerminalCommand;
            IsFirstTime = true;
            HasBeenReset = false;

            // The portal takes the players to this dimension and zone.
            portal.m_targetDimension = targetedDimension;
            portal.m_targetZone = targetedDimensionZone;

            noChainedPuzzle = chainedPuzzleID == 0;
            if (!noChainedPuzzle)
            {
                ChainedPuzzleData = GameDataBlockBase<ChainedPuzzleDataBlock>.GetBlock(chainedPuzzleID);
                chainedPuzzleToActivate = ChainedPuzzleManager.CreatePuzzleInstance(chainedPuzzleID, terminal.SpawnNode.m_area, terminal.m_wardenObjectiveSecurityScanAlign.position, terminal.transform);
                // Solving the scan does what the command does without a scan: the startup message
                // and the portal's key insert sequence.
                chainedPuzzleToActivate.OnPuzzleSolved += new System.Action(() =>
                {
                    GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=yellow>PORTAL_{Portal.m_serialNumber}</color><color=red> IS STARTING UP IN </color><color=yellow>ZONE_{Portal.SpawnNode.m_zone.NavInfo.Number}</color>", false, 200f, 4.5f, null);
                    Portal.PortalKeyInsertSequenceDone();
                    Debug.Log("Portal scan solved: starting portal insert sequence");
                });
            }

            if (AddedTerminalCommand)
            {
                // Update polls UniqueCommand5 for this command.
                terminal.m_command.AddCommand(TERM_Command.UniqueCommand5, terminalCommand, new LocalizedText { UntranslatedText = terminalDescription }, TERM_CommandRule.OnlyOnce);
                terminal.AddLine($"<color=yellow>PORTAL MAINTENANCE TERMINAL FOR PORTAL_{portal.m_serialNumber}</color>", true);
            }

            SyncingManager.PortalTerminalCollection.Add(new PortalCommandTerminalCollection
            {
                CommandPortal = portal,
                CommandTerminal = terminal,
                TerminalCommand = terminalCommand,
                TerminalCommandDescription = terminalDescription,
                CommandChainedPuzzleID = chainedPuzzleID,
                CommandDimensionIndex = targetedDimension,
                CommandDimensionZoneIndex = targetedDimensionZone
            });
            ExtraSettings.PluginInfo.PluginSetup.logSource.LogDebug($"Setting up portal command on TERMINAL_{terminal.m_serialNumber} for PORTAL_{portal.m_serialNumber}. Count: {SyncingManager.PortalTerminalCollection.Count}");
        }
    }
}
