/*
 * Deactivates the weight counter's parent object on HUD start, hiding the counter together with
 * its siblings.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(HUDManager))]
internal static class WeightHUDHideTweak
{
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    private static void Postfix(HUDManager __instance)
    {
        __instance.weightCounter.transform.parent.gameObject.SetActive(false);
    }
}
