// Stand-in for the host: HarmonyX's Harmony.CreateAndPatchAll, which the plugins call and
// Lib.Harmony lacks, handed on to the real Lib.Harmony.
namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        extension(Harmony)
        {
            public static Harmony CreateAndPatchAll(Type type, string id = null)
            {
                var harmony = new Harmony(id ?? type.FullName);
                harmony.CreateClassProcessor(type).Patch();
                return harmony;
            }
        }
    }
}
