/*
 * Groups terminal portal entries under a level ID, a name and an enabled flag. A new instance is
 * disabled and has LevelID 0. It holds one default TerminalPortalConfigSecondary, so PortalInfo
 * starts with Count 1.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TerminalPortalConfigMain
    {
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<TerminalPortalConfigSecondary> PortalInfo = new List<TerminalPortalConfigSecondary>();

        public TerminalPortalConfigMain()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            PortalInfo = new List<TerminalPortalConfigSecondary>();
            PortalInfo.Add(new TerminalPortalConfigSecondary());
        }
    }
}
