/*
 * Before a non-scrap item starts, its scrap value is set to 0. With a scan node, SetScrapValue(0)
 * is used, and the node's previous subtext is then put back unless it was empty or began with
 * "value" (any case). A custom tooltip therefore survives, while a value line is left as
 * SetScrapValue set it. Without a scan node, only the field is cleared.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using System;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class NonScrapValueRemovalTweak
{
    [HarmonyPatch(typeof(GrabbableObject), "Start")]
    [HarmonyPrefix]
    private static void Prefix(GrabbableObject __instance)
    {
        if (__instance.itemProperties == null || __instance.itemProperties.isScrap)
            return;

        ScanNodeProperties scanNodeProperties = __instance.GetComponentInChildren<ScanNodeProperties>();
        if (scanNodeProperties == null)
        {
            __instance.scrapValue = 0;
            return;
        }

        string originalTooltip = scanNodeProperties.subText;
        __instance.SetScrapValue(0);

        if (!string.IsNullOrEmpty(originalTooltip) &&
            !originalTooltip.StartsWith("value", StringComparison.OrdinalIgnoreCase))
        {
            scanNodeProperties.subText = originalTooltip;
        }
    }
}
