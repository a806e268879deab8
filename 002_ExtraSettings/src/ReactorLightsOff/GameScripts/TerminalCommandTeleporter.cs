/*
 * Lets a terminal start a dimension portal through a custom command. While AddedTerminalCommand is
 * set, Update polls every frame; the first time an interacting player has used UniqueCommand5, it
 * queues terminal output. When that queue ends, it either activates the linked chained puzzle or,
 * with noChainedPuzzle set, announces the portal and runs its key-insert sequence.
 * OnCheckPointReload rearms the command and flags a header line, which Update writes once the game
 * state is back to InLevel.
 */
using ChainedPuzzles;
using GameData;
using LevelGeneration;
using System.Collections.Generic;
using UnityEngine;

namespace ReactorLightsOff.GameScripts
{
    public partial class TerminalCommandTeleporter : MonoBehaviour
    {
        public LG_ComputerTerminal Terminal;
        public LG_DimensionPortal Portal;
        public List<WardenObjectiveEventData> WardenEvents;
        public ChainedPuzzleInstance chainedPuzzleToActivate;
        public ChainedPuzzleDataBlock ChainedPuzzleData;
        /// <summary>
        /// Limits the command to one trigger; it is cleared after the first use and set again only
        /// by OnCheckPointReload.
        /// </summary>
        public bool IsFirstTime;
        public bool noChainedPuzzle;
        /// <summary>
        /// Set by OnCheckPointReload so Update writes the portal header line once after a
        /// checkpoint reload, then cleared.
        /// </summary>
        public bool HasBeenReset;
        /// <summary>
        /// Every action in Update is skipped while this is false.
        /// </summary>
        public bool AddedTerminalCommand;

        public void OnCheckPointReload()
        {
            IsFirstTime = true;
            HasBeenReset = true;
            ExtraSettings.PluginInfo.PluginSetup.logSource.LogDebug("ONCHECKPOINTRELOAD: PORTAL RESET:");
        }

        public void Update()
        {
            // The InLevel check holds the header back until the reload has finished and the level
            // state is active again.
            if (HasBeenReset && GameStateManager.CurrentStateName == eGameStateName.InLevel && AddedTerminalCommand)
            {
                Terminal.AddLine($"<color=yellow>PORTAL MAINTENANCE TERMINAL FOR PORTAL_{Portal.m_serialNumber}</color>", true);
                ExtraSettings.PluginInfo.PluginSetup.logSource.LogDebug("ONCHECKPOINTLOADED: PORTAL LATE SETUP");
                HasBeenReset = false;
            }
            if (AddedTerminalCommand)
            {
                if (Terminal.CommandIsUsed(TERM_Command.UniqueCommand5) && Terminal.m_hasInteractingPlayer && IsFirstTime)
                {
                    Terminal.m_command.AddOutput(TerminalLineType.SpinningWaitNoDone, "Processing Command...", 3.5f, TerminalSoundType.None, TerminalSoundType.None);
                    // noChainedPuzzle picks the path: with a puzzle, the portal is left to the
                    // puzzle; without one, the portal sequence starts straight away.
                    if (!noChainedPuzzle)
                    {
                        Terminal.m_command.AddOutput(TerminalLineType.SpinningWaitNoDone, "<color=yellow>Biometric Scan Required</color>", 3.5f, TerminalSoundType.None, TerminalSoundType.None);
                        Terminal.m_command.AddOutputEmptyLine(0f);
                        // OnEndOfQueue is assigned, not combined, so it replaces any handler
                        // already on this terminal's command and runs once the queued lines have
                        // played out.
                        Terminal.m_command.OnEndOfQueue = new System.Action(() =>
                        {
                            chainedPuzzleToActivate.AttemptInteract(eChainedPuzzleInteraction.Activate);
                            Debug.Log("Starting chainedpuzzle");
                        });
                    }
                    else if (noChainedPuzzle)
                    {
                        Terminal.m_command.AddOutput(TerminalLineType.SpinningWaitNoDone, "Preparing Portal For Startup", 3.5f, TerminalSoundType.None, TerminalSoundType.None);
                        Terminal.m_command.AddOutputEmptyLine(0f);
                        Terminal.m_command.OnEndOfQueue = new System.Action(() =>
                        {
                            // The message shows the portal serial number and the navigation number
                            // of the zone that holds the portal.
                            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=yellow>PORTAL_{Portal.m_serialNumber}</color><color=red> IS STARTING UP IN </color><color=yellow>ZONE_{Portal.SpawnNode.m_zone.NavInfo.Number}</color>", false, 200f, 4.5f, null);
                            Portal.PortalKeyInsertSequenceDone();
                            Debug.Log("Starting portal insert sequence");
                        });
                    }
                    // Cleared whichever branch ran, so later frames skip this block even while
                    // CommandIsUsed still returns true.
                    IsFirstTime = false;
                }
            }
        }
    }
}
