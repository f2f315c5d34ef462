/*
 * Prevents MoreBlood's MoreBlood method from running when its leaveFootprint argument is true. The
 * target is resolved from a "Type:method" string, and the patch is skipped when it is absent.
 */
using HarmonyLib;
using System.Reflection;

namespace NicheTweaks.ExternalTweaks.MoreBlood
{
    [HarmonyPatch]
    internal static class MoreBloodFootprintFixTweak
    {
        private static readonly MethodBase? footprintMethod = AccessTools.Method(
            "MoreBlood.Patches.MoreBloodPatcher:MoreBlood");

        [HarmonyPrepare]
        private static bool Prepare() => footprintMethod != null;

        [HarmonyTargetMethod]
        private static MethodBase? TargetMethod() => footprintMethod;

        [HarmonyPrefix]
        private static bool Prefix(bool leaveFootprint) => !leaveFootprint;
    }
}
