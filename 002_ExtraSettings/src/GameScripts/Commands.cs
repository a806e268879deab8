using LevelGeneration;

namespace ExtraSettings.GameScripts;

/// <summary>
/// Terminal command slots for the reactor wave scripts. SPECIAL_LOGIN and LICENCE_COLLECT are the
/// slots the ReceiveCommand postfix dispatches on (TerminalHackuplinkPatch.cs); the uplink pair are
/// the game's own uplink commands, which the game's interpreter runs on the terminal's UplinkPuzzle.
/// </summary>
public static class Commands
{
    public const TERM_Command UPLINK_CONNECT = TERM_Command.TerminalUplinkConnect;
    public const TERM_Command UPLINK_VERIFY = TERM_Command.TerminalUplinkVerify;
    public const TERM_Command SPECIAL_LOGIN = TERM_Command.UniqueCommand1;
    public const TERM_Command LICENCE_COLLECT = TERM_Command.UniqueCommand2;
}
