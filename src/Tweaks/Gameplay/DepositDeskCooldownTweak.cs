/*
 * When the deposit desk starts, shortens its interact trigger's cooldown to 0.1 seconds.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class DepositDeskCooldownTweak
{
    [HarmonyPatch(typeof(DepositItemsDesk), "Start")]
    [HarmonyPostfix]
    private static void Postfix(DepositItemsDesk __instance)
    {
        __instance.triggerScript.cooldownTime = 0.1f;
    }
}
