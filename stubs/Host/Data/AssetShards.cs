// Stand-in for the host: the game's asset shards (AssetShards). The stand-in game raises the
// startup and enemy asset events; a shard load is recorded and logged, and done at once.
using UnityEngine.SceneManagement;

namespace AssetShards
{
    public enum AssetBundleName { LEVEL_BUILDER, Complex, Building }

    public enum AssetBundleShard { GEO_MINI_1x1_C, ShardRowsRight, BuildingExterior }

    public static class AssetShardManager
    {
        public static Action OnStartupAssetsLoaded;
        public static Action OnEnemyAssetsLoaded;

        public static List<(AssetBundleName Bundle, AssetBundleShard Shard)> LoadRequests { get; } = new();

        public static void LoadShardAsync(AssetBundleName bundleName, AssetBundleShard shard, Action onLoaded, LoadSceneMode loadMode)
        {
            LoadRequests.Add((bundleName, shard));
            Console.WriteLine($"loading shard {bundleName}/{shard} ({loadMode})");
            onLoaded?.Invoke();
        }
    }
}
