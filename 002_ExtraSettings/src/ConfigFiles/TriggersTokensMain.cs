/*
 * Groups token configs under a level ID, a name and an enabled flag. A new instance is disabled
 * with LevelID 0 and holds one default MainTokenConfig in TokenConfigs.
 */
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TriggersTokensMain
    {
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }

        public List<MainTokenConfig> TokenConfigs = new List<MainTokenConfig>();

        public TriggersTokensMain()
        {
            LevelID = 0;

            internalName = "Test";

            internalEnabled = false;

            TokenConfigs = new List<MainTokenConfig>();

            TokenConfigs.Add(new MainTokenConfig());
        }
    }
}
