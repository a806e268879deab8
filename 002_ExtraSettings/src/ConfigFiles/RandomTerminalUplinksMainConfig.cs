/*
 * Groups uplink entries under a level ID, a name and an enabled flag. A new instance is disabled
 * and has LevelID 0. It holds one default RandomTerminalUplinkSecondConfig, so UplinkInfo starts
 * with Count 1, not 0.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class RandomTerminalUplinksMainConfig
    {
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<RandomTerminalUplinkSecondConfig> UplinkInfo = new List<RandomTerminalUplinkSecondConfig>();

        public RandomTerminalUplinksMainConfig()
        {
            LevelID = 0;

            internalName = "Test";

            internalEnabled = false;

            UplinkInfo = new List<RandomTerminalUplinkSecondConfig>();

            UplinkInfo.Add(new RandomTerminalUplinkSecondConfig());
        }
    }
}
