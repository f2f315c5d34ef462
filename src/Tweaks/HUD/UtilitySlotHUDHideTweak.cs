/*
 * Deactivates the parent of the utility slot key text on HUD start, hiding that whole group.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(HUDManager))]
internal static class UtilitySlotHUDHideTweak
{
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    private static void Postfix(HUDManager __instance)
    {
        __instance.utilitySlotKeyText.transform.parent.gameObject.SetActive(false);
    }
}
