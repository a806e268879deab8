/*
 * Harmony postfixes on terminal uplink puzzles and terminal command handling that pass commands to
 * custom terminal components. On terminals carrying RandomTerminalUplinkScript or
 * UplinkTerminalReactorScript, the uplink start and next-round postfixes turn the round GUI on and
 * refresh it. The command postfix checks the receiving terminal for several components in turn:
 * alarm code checks, lights repair, backdoor puzzles, reactor check downloads and uplink
 * verification. Each check runs on its own, so one command can trigger more than one. It ends by
 * showing the uplink IP address on terminals with either uplink script, after every command
 * received.
 */
using ExtraSettings.GameScripts;
using HarmonyLib;
using LevelGeneration;
using ExtraSetting.Managers;
using ExtraSettings.PluginInfo;
using GTFO.API;
using ExtraSettings.StructFiles;
using static ExtraSettings.StructFiles.PublicStructClass;
using Player;
using Agents;
using Localization;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(TerminalUplinkPuzzle), nameof(TerminalUplinkPuzzle.OnStartSequence))]
    public static class TerminalUplinkPuzzle_OnStartSequence_Postfix
    {
        public static void Postfix(TerminalUplinkPuzzle __instance)
        {
            // Unity's implicit bool conversion makes a missing component false.
            if (__instance.m_terminal.gameObject.GetComponent<RandomTerminalUplinkScript>() || __instance.m_terminal.gameObject.GetComponent<UplinkTerminalReactorScript>())
            {
                // Setting ShowGui and refreshing makes the round visible on these custom uplink
                // terminals.
                __instance.CurrentRound.ShowGui = true;
                __instance.UpdateGUI(false);
                PluginSetup.logSource.LogDebug("Detecting OnStartSequence on Uplink Terminal");
            }
        }
    }
    public static class LG_ComputerTerminalCommandInterpreter_ReceiveCommand_Postfix
    {
        [HarmonyPatch(typeof(TerminalUplinkPuzzle), nameof(TerminalUplinkPuzzle.TryGoToNextRound))]
        public static void Postfix(TerminalUplinkPuzzle __instance)
        {
            if (__instance.m_terminal.gameObject.GetComponent<RandomTerminalUplinkScript>() || __instance.m_terminal.gameObject.GetComponent<UplinkTerminalReactorScript>())
            {
                // A new handler is attached on every round and none is removed here, so after
                // three rounds one end-of-queue event logs three times.
                __instance.m_terminal.m_command.OnEndOfQueue += (Il2CppSystem.Action)new System.Action(() =>
                {
                    PluginSetup.logSource.LogDebug("OnEndOfQueue");
                });
                
                __instance.CurrentRound.ShowGui = true;
                __instance.UpdateGUI(false);
                PluginSetup.logSource.LogDebug("Detecting TryGoToNextRound on Uplink Terminal");
            }        
        }

        [HarmonyPatch(typeof(LG_ComputerTerminalCommandInterpreter), nameof(LG_ComputerTerminalCommandInterpreter.ReceiveCommand))]
        public static void Postfix(TERM_Command cmd, string inputLine, string param1, string param2, LG_ComputerTerminalCommandInterpreter __instance)
        {
            var ReceivingTerminal = __instance.m_terminal;
            if (ReceivingTerminal.gameObject.GetComponent<TerminalAlarm>())
            {
                // The code is checked only when the command is the alarm's verification slot and
                // the alarm is in its code-retrieval phase; param1 is the entered code.
                if (cmd == ReceivingTerminal.gameObject.GetComponent<TerminalAlarm>().CodeVerificationSlot && ReceivingTerminal.gameObject.GetComponent<TerminalAlarm>().RetrievingCodePhase)
                {
                    ReceivingTerminal.gameObject.GetComponent<TerminalAlarm>().DoorInfoVerify(param1);
                }
            }

            if (ReceivingTerminal.gameObject.GetComponent<LightsOnTerminalScript>())
            {
                // The repair code is tried only for the configured verification command, and only
                // while a code is still needed.
                if (cmd == ReceivingTerminal.gameObject.GetComponent<LightsOnTerminalScript>().VerificationCommandSlot && ReceivingTerminal.gameObject.GetComponent<LightsOnTerminalScript>().NeedVerificationCode)
                {
                    ReceivingTerminal.gameObject.GetComponent<LightsOnTerminalScript>().TryVerifyRepair(param1);
                }
            }

                // UniqueCommand1 starts the backdoor puzzles only while the reactor flag is set.
                if (cmd == TERM_Command.UniqueCommand1 && LG_PowerGenerator_Core_Setup_Postfix.ReactorActive)
            {
                if (ReceivingTerminal.gameObject.GetComponent<TerminalDummyBackDoorScript>())
                {
                    ReceivingTerminal.gameObject.GetComponent<TerminalDummyBackDoorScript>().StartChainedPuzzles();
                }         
            }

            if (cmd == TERM_Command.UniqueCommand2 && LG_PowerGenerator_Core_Setup_Postfix.ReactorActive)
            {
                if (ReceivingTerminal.gameObject.GetComponent<TerminalGatherReactorCheckScript>())
                {
                    // A progress line waits TimeUntilDownloadFinished, then the finished text
                    // prints with no delay.
                    ReceivingTerminal.m_command.AddOutput(TerminalLineType.ProgressWait, ReceivingTerminal.gameObject.GetComponent<TerminalGatherReactorCheckScript>().DownloadingText, ReceivingTerminal.gameObject.GetComponent<TerminalGatherReactorCheckScript>().TimeUntilDownloadFinished);
                    ReceivingTerminal.m_command.AddOutput(TerminalLineType.Normal, ReceivingTerminal.gameObject.GetComponent<TerminalGatherReactorCheckScript>().FinishedDownloadText, 0.0f);         
                    // The handler runs once the output queue drains, after both lines above, and
                    // passes the reactor and wave number to the reactor logic.
                    ReceivingTerminal.m_command.OnEndOfQueue += (Il2CppSystem.Action)new System.Action(() =>
                    {
                        LG_WardenObjective_Reactor_Update_Postfix.OnTerminalGatherDownload(ReceivingTerminal.gameObject.GetComponent<TerminalGatherReactorCheckScript>().ConnectedReactor, ReceivingTerminal.gameObject.GetComponent<TerminalGatherReactorCheckScript>().WaveNumberActive);
                    });
                }
            }

            // On a corrupted dummy terminal, UniqueCommand3 verifies only while the reactor is
            // active.
            if (cmd == TERM_Command.UniqueCommand3 && LG_PowerGenerator_Core_Setup_Postfix.ReactorActive)
            {
                if (ReceivingTerminal.gameObject.GetComponent<CorruptedTerminalDummyScript>())
                {
                    ReceivingTerminal.m_command.TerminalUplinkVerify(param1, param2);
                }
            }

            // The random uplink check has no reactor condition. On a terminal with both scripts
            // while the reactor is active, TerminalUplinkVerify runs twice.
            if (cmd == TERM_Command.UniqueCommand3)
            {
                if (ReceivingTerminal.gameObject.GetComponent<RandomTerminalUplinkScript>())
                {
                    ReceivingTerminal.m_command.TerminalUplinkVerify(param1, param2);
                }
            }

            // This runs after any command, including ones that none of the checks above matched.
            if (ReceivingTerminal.gameObject.GetComponent<RandomTerminalUplinkScript>())
            {
                ReceivingTerminal.gameObject.GetComponent<RandomTerminalUplinkScript>().ShowIPAdress();
            }

            // Reactor uplink terminals show their address after every command in the same way.
            if (ReceivingTerminal.gameObject.GetComponent<UplinkTerminalReactorScript>())
            {
                ReceivingTerminal.gameObject.GetComponent<UplinkTerminalReactorScript>().ShowIPAdress();
            }
        }
    }
}
