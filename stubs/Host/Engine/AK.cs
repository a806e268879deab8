// Stand-in for the host: the Wwise sound engine (AkSoundEngine, AKRESULT) and the game's Wwise IDs
// (AK.EVENTS, AK.GAME_PARAMETERS), each ID the FNV-1 hash of its lower-case name as Wwise makes it.
public enum AKRESULT
{
    AK_NotImplemented = 0,
    AK_Success = 1,
    AK_Fail = 2,
    AK_InvalidParameter = 31,
}

public static class AkSoundEngine
{
    /// <summary>The banks loaded from memory, by ID, with their size in bytes.</summary>
    public static readonly Dictionary<uint, uint> LoadedBanks = new();

    /// <summary>Loads a bank from memory; its ID is the next free one.</summary>
    public static AKRESULT LoadBank(IntPtr in_pInMemoryBankPtr, uint in_uInMemoryBankSize, out uint out_bankID)
    {
        if (in_pInMemoryBankPtr == IntPtr.Zero || in_uInMemoryBankSize == 0)
        {
            out_bankID = 0;
            return AKRESULT.AK_InvalidParameter;
        }
        out_bankID = (uint)LoadedBanks.Count + 1;
        LoadedBanks[out_bankID] = in_uInMemoryBankSize;
        return AKRESULT.AK_Success;
    }
}

namespace AK
{
    public static class EVENTS
    {
        public const uint APEX_PUZZLE_START_ALARM = 3339129407U;
        public const uint APEX_PUZZLE_STOP_ALARM = 42633153U;
        public const uint FOG_REPELLER_ACTIVATE = 2159535867U;
        public const uint HACKING_PUZZLE_LOCK_ALARM = 966610395U;
        public const uint LIGHTS_ON_INTENSITY_4 = 3206896761U;
        public const uint REACTOR_ALARM_WARNING_1 = 806110670U;
        public const uint REACTOR_ALARM_WARNING_2 = 806110669U;
        public const uint REACTOR_ALARM_WARNING_3 = 806110668U;
        public const uint VISOR_CRACK = 1850860353U;
    }

    public static class GAME_PARAMETERS
    {
        public const uint SOUND_EFFECT_MUFFLE = 479676366U;
        public const uint VISOR_STRANGLE_SEQUENCE = 2229629441U;
    }
}
