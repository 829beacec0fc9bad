// Stand-in for the one Harmony member that the plugin calls and Lib.Harmony 2.4.3 lacks.
namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        /// <summary>Removes every patch that this Harmony instance made.</summary>
        public static void UnpatchSelf(this Harmony harmony)
        {
            harmony.UnpatchAll(harmony.Id);
        }
    }
}
