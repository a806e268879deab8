/*
 * Groups timed door unlock entries under a level ID, a name and an enabled flag. A new instance is
 * disabled with LevelID 0, and DoorsInfo holds one default TimedDoorUnlockInfoConfig.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TimedDoorUnlockConfig
    {
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<TimedDoorUnlockInfoConfig> DoorsInfo = new List<TimedDoorUnlockInfoConfig>();

        public TimedDoorUnlockConfig()
        {
            LevelID = 0;

            internalName = "Test";

            internalEnabled = false;

            DoorsInfo = new List<TimedDoorUnlockInfoConfig>();

            DoorsInfo.Add(new TimedDoorUnlockInfoConfig());
        }
    }
}
