// Stand-in for HarmonyX's Harmony.PatchAll(Type), which Lib.Harmony lacks: patches one class.
namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();
    }
}
