// Stand-in for the host: the game's own types that the plugins use or patch. Patched methods
// are real methods that the stand-in game (stubs/GTFO) calls.
using System.Runtime.CompilerServices;
using UnityEngine;

public class StartMainGame : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() { }
}

namespace CellMenu
{
    public class CM_Item : MonoBehaviour { }

    public class CM_PageRundown_New : MonoBehaviour
    {
        public CM_Item m_buttonVanityItemDrops;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() { }
    }
}

namespace SNetwork
{
    public class SNet_Player { }
}

namespace Player
{
    public class PlayerAgent : MonoBehaviour { }
}
