/*
 * Groups terminal alarm entries under a level ID, a name and an enabled flag. A new instance is
 * disabled with LevelID 0, and TerminalAlarmInfo holds exactly one default
 * TerminalAlarmSecondaryConfig.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TerminalAlarmMainConfig
    {
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }

        public List<TerminalAlarmSecondaryConfig> TerminalAlarmInfo = new List<TerminalAlarmSecondaryConfig>();


        public TerminalAlarmMainConfig()
        {
            LevelID = 0;

            internalName = "Test";

            internalEnabled = false;

            TerminalAlarmInfo = new List<TerminalAlarmSecondaryConfig>();

            TerminalAlarmInfo.Add(new TerminalAlarmSecondaryConfig());
        }
    }
}
