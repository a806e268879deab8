/*
 * A plain settings object with a countdown, a UI message, a forward-extraction flag with an
 * elevator position and rotation, and an internal name, enabled flag and level ID.
 */
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class BackToElevatorMainConfig
    {
        public float CountdownTimer { get; set; }
        public string UIMessage { get; set; }
        public bool IsForwardExtract { get; set; }
        public Vector3 ElevatorPositionForForwardExtract { get; set; }
        public Vector3 ElevatorRotationForForwardExtract { get; set; }

        public string internalName { get; set; }
        public bool InternalEnabled { get; set; }
        public uint LevelID { get; set; }
    }
}
