/*
 * Per-level enemy cost setting with a level ID, a name and an enable flag.
 */
namespace ExtraSettings.ConfigFiles
{
    public class CustomEnemySpawnCap
    {
        public CustomEnemySpawnCap()
        {
            EnemyCost = 25;
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
        }
        /// <summary>
        /// The initializer and the constructor both give 25, so a new instance holds 25 either way.
        /// </summary>
        public float EnemyCost { get; set; } = 25;
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
    }
}
