/*
 * Groups reactor placement entries under a level ID, a name and an enabled flag. A new instance
 * starts disabled with LevelID 0 and exactly one default ReactorCustomZoneSecondary in
 * ReactorInfos.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class ReactorCustomZone
    {
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<ReactorCustomZoneSecondary> ReactorInfos = new List<ReactorCustomZoneSecondary>();

        public ReactorCustomZone()
        {
            LevelID = 0;

            internalName = "Test";

            internalEnabled = false;

            ReactorInfos = new List<ReactorCustomZoneSecondary>();

            ReactorInfos.Add(new ReactorCustomZoneSecondary());
        }
    }
}
