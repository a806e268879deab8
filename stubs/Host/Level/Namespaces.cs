// Stand-in for the host: level namespaces that the plugins' files name only in using lines. A
// namespace needs a type to exist, so each holds one empty placeholder.
namespace LayerManagement { public static class LayerManagementNamespace { } }
namespace CullingSystem { public static class CullingSystemNamespace { } }
namespace CullSceneExteriorStuff { public static class CullSceneExteriorStuffNamespace { } }
namespace Shards { public static class ShardsNamespace { } }
