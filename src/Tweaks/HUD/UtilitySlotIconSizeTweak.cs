/*
 * Makes the utility slot icon the same size and scale as its frame when the HUD starts.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(HUDManager))]
internal static class UtilitySlotIconSizeTweak
{
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    private static void Postfix(HUDManager __instance)
    {
        // The tweak is skipped when either image is missing or when the two already match.
        if (__instance.itemOnlySlotIcon == null || __instance.itemOnlySlotIconFrame == null)
            return;
        var frameRect = __instance.itemOnlySlotIconFrame.rectTransform;
        var iconRect = __instance.itemOnlySlotIcon.rectTransform;
        if (iconRect.sizeDelta == frameRect.sizeDelta && iconRect.localScale == frameRect.localScale)
            return;
        iconRect.sizeDelta = frameRect.sizeDelta;
        iconRect.localScale = frameRect.localScale;
    }
}
