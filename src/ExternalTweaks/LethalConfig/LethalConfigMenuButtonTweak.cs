using HarmonyLib;
using System;
using System.Reflection;

namespace NicheTweaks.ExternalTweaks.LethalConfig
{
    /// <summary>
    /// Suppresses LethalConfig's main-menu injection when that mod is present. The target method is
    /// found by reflection once, and Prepare skips the whole patch when the type or method is
    /// missing. The prefix returns false, which stops the original from running.
    /// </summary>
    [HarmonyPatch]
    internal static class LethalConfigMenuButtonTweak
    {
        private static readonly MethodBase? menuMethod =
            Type.GetType("LethalConfig.Patches.MenuManagerPatches, LethalConfig")
                ?.GetMethod("InjectToMainMenu", BindingFlags.NonPublic | BindingFlags.Static);

        [HarmonyPrepare]
        private static bool Prepare() => menuMethod != null;

        [HarmonyTargetMethod]
        private static MethodBase? TargetMethod() => menuMethod;

        [HarmonyPrefix]
        private static bool Prefix() => false;
    }
}
