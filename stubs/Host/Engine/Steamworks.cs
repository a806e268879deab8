// Stand-in for the host: Steamworks.NET, which the plugin imports but does not call.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
    }
}
