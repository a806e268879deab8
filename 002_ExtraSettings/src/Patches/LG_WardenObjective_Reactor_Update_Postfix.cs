/*
 * Static counters and helpers that advance the reactor's startup sequence when a wave's side
 * objective is completed. The four counting helpers each bump their own counter and show a
 * progress message built from the matching field of WaveInfo[WaveNumber - 1] in the reactor's
 * ReactorScriptManager. Once a counter reaches the wave's requirement, the helper shows a
 * completion message, calls OnTerminalStartupSequenceVerify on the master only, and resets that
 * counter to zero. The backdoor helper keeps no counter. The counters are static, so they are
 * shared by every reactor.
 */
using AIGraph;
using BepInEx.Unity.IL2CPP.Utils;
using ChainedPuzzles;
using ExtraSettings.ConfigFiles;
using ExtraSettings.GameScripts;
using HarmonyLib;
using LevelGeneration;
using Localization;
using Player;
using SNetwork;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(LG_WardenObjective_Reactor), nameof(LG_WardenObjective_Reactor.Update))]
    public static class LG_WardenObjective_Reactor_Update_Postfix
    {
        /// <summary>
        /// Progress counts for the wave in progress. Each returns to zero when its target is met.
        /// </summary>
        public static int NumberOfTerminalsDone = 0;
        public static int NumberOfGeneratorsDone = 0;
        public static int NumberOfTerminalGathersDone = 0;
        public static int NumberOfCorruptedTerminalsDone = 0;
        public static int ReactorWaveIndexStatic = 0;
        public static int ReactorWaveUplinkIndexStatic = 0;
        public static int ReactorWaveGeneratorIndexStatic = 0;
        public static int ReactorWaveTerminalGatherIndexStatic = 0;
        public static int ReactorWaveCorruptedUplinkIndexStatic = 0;

        public static int NumberOfHSUInsertsDone = 0;
        public static int ReactorHSUInstertStaticIndex = 0;

        public static LG_LightCollection ReactorLightCollection = null;

        /// <summary>
        /// WaveNumber is 1-based: wave 1 reads WaveInfo[0]. Passing 0 throws an out-of-range
        /// exception.
        /// </summary>
        public static void UpdateTerminalCount(LG_WardenObjective_Reactor Reactor, int WaveNumber)
        {
            // If the reactor has no ReactorScriptManager, this is null and the CurrentData read
            // below throws.
            var ReactorScriptComponent = Reactor.gameObject.GetComponent<ReactorScriptManager>();

            // The counter goes up before the message is built, so the first sync shows 1. Example:
            // with AmountOfUplinkConnectionsNeeded 3, syncs show 1 / 3, 2 / 3 and 3 / 3, then the
            // completion message appears and the count returns to 0.
            NumberOfTerminalsDone++;
            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>TERMINAL SYNCED. TERMINALS SYNCED: </color><color=orange>{NumberOfTerminalsDone}" +
                $" / {ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].AmountOfUplinkConnectionsNeeded}" +
                $"</color>", false);
            
            // Uses >= rather than ==, so a requirement of 0 or less completes on the first call.
            if(NumberOfTerminalsDone >= ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].AmountOfUplinkConnectionsNeeded)
            {
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>TERMINAL UPLINK ESTABLISHED</color>", false);
                // Every client shows the messages, but only the master advances the reactor
                // sequence.
                if (SNet.IsMaster)
                {
                    Reactor.OnTerminalStartupSequenceVerify();
                }
                // The reset runs on every client, so the next wave's syncs count up from zero
                // again.
                NumberOfTerminalsDone = 0;

            }

        }


        /// <summary>
        /// Follows the same flow as UpdateTerminalCount, checked against AmountOfGeneratorsNeeded.
        /// The generator status patch calls it with the generator's active wave number.
        /// </summary>
        public static void UpdateGeneratorCount(LG_WardenObjective_Reactor Reactor, int WaveNumber)
        {

            var ReactorScriptComponent = Reactor.gameObject.GetComponent<ReactorScriptManager>();

            NumberOfGeneratorsDone++;

            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>GENERATOR POWERED. GENERATORS POWERED: </color><color=orange>{NumberOfGeneratorsDone}" +
                $" / {ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].AmountOfGeneratorsNeeded}" +
                $"</color>", false);

            // Example: with AmountOfGeneratorsNeeded 2, the second powered generator brings the
            // count to 2, which passes this check.
            if (NumberOfGeneratorsDone >= ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].AmountOfGeneratorsNeeded)
            {
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>REACTOR SUCCESSFULLY POWERED!</color>", false);
                if (SNet.IsMaster)
                {
                    Reactor.OnTerminalStartupSequenceVerify();
                }
                NumberOfGeneratorsDone = 0;

            }

        }

        /// <summary>
        /// Keeps no counter, so a single backdoor command completes the step at once.
        /// </summary>
        public static void OnRecieveBackdoorCommand(LG_WardenObjective_Reactor Reactor)
        {
            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>BACKDOOR COMMAND RECEIVED</color>", false);
            if (SNet.IsMaster)
            {
                Reactor.OnTerminalStartupSequenceVerify();
            }
        }

        /// <summary>
        /// Counts completed downloads against TerminalGatherCount for the given wave, with the same
        /// verify-and-reset rule as the other helpers.
        /// </summary>
        public static void OnTerminalGatherDownload(LG_WardenObjective_Reactor Reactor, int WaveNumber)
        {
            var ReactorScriptComponent = Reactor.gameObject.GetComponent<ReactorScriptManager>();

            NumberOfTerminalGathersDone++;

            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>DOWNLOAD COMPLETE. DOWNLOADS COMPLETED: </color><color=orange>{NumberOfTerminalGathersDone}" +
                $" / {ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].TerminalGatherCount}" +
                $"</color>", false);


            if(NumberOfTerminalGathersDone >= ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].TerminalGatherCount)
            {
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>REACTOR INFORMATION EXTRACTED SUCCESSFULLY</color>", false);
                if (SNet.IsMaster)
                {
                    Reactor.OnTerminalStartupSequenceVerify();
                }
                NumberOfTerminalGathersDone = 0;
            }

        }

        /// <summary>
        /// Keeps a separate counter from ordinary terminal syncs and is checked against
        /// CorruptedUplinkCountNeeded. It shows the same progress text as UpdateTerminalCount.
        /// </summary>
        public static void UpdateCorruptedUplinkCount(LG_WardenObjective_Reactor Reactor, int WaveNumber)
        {

            var ReactorScriptComponent = Reactor.gameObject.GetComponent<ReactorScriptManager>();

            NumberOfCorruptedTerminalsDone++;
            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>TERMINAL SYNCED. TERMINALS SYNCED: </color><color=orange>{NumberOfCorruptedTerminalsDone}" +
                $" / {ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].CorruptedUplinkCountNeeded}" +
                $"</color>", false);

            if (NumberOfCorruptedTerminalsDone >= ReactorScriptComponent.CurrentData.WaveInfo[WaveNumber - 1].CorruptedUplinkCountNeeded)
            {
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", $"<color=red>TERMINAL UPLINK ESTABLISHED</color>", false);
                if (SNet.IsMaster)
                {
                    Reactor.OnTerminalStartupSequenceVerify();
                }
                NumberOfCorruptedTerminalsDone = 0;

            }
        }

    }
}
