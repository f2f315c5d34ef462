/*
 * After the HUD starts, deactivates the clock number's parent object and the ship-leaving-early
 * icon, hiding the clock from the HUD.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class ClockHUDHideTweak
    {
        [HarmonyPatch(nameof(HUDManager.Start))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            __instance.clockNumber.transform.parent.gameObject.SetActive(value: false);
            __instance.shipLeavingEarlyIcon.gameObject.SetActive(value: false);
        }
    }
}
