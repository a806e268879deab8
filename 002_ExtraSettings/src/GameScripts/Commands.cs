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

    /// <summary>
    /// The command slot of a config's slot number: 1 to 5 name UniqueCommand1 to UniqueCommand5; any
    /// other number uses UniqueCommand1.
    /// </summary>
    public static TERM_Command GetCommandSlot(int slotNumber)
    {
        switch (slotNumber)
        {
            case 2:
                return TERM_Command.UniqueCommand2;
            case 3:
                return TERM_Command.UniqueCommand3;
            case 4:
                return TERM_Command.UniqueCommand4;
            case 5:
                return TERM_Command.UniqueCommand5;
            default:
                return TERM_Command.UniqueCommand1;
        }
    }
}
