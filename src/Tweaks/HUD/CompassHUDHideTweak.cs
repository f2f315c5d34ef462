/*
 * After the HUD starts, deactivates the compass image object, so the compass no longer shows.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class CompassHUDHideTweak
    {
        [HarmonyPatch(nameof(HUDManager.Start))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            __instance.compassImage.gameObject.SetActive(value: false);
        }
    }
}
