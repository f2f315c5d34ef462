/*
 * Lets DisplayTip run only for warnings, because a Prefix that returns false skips non-warning
 * tips.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD
{
    internal static class HideWarningDisplayTip
    {
        [HarmonyPatch(typeof(HUDManager), nameof(HUDManager.DisplayTip))]
        private static bool Prefix(bool isWarning)
        {
            return isWarning;
        }
    }
}
