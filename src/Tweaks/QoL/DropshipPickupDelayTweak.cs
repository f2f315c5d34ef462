/*
 * After any interaction with a trigger under the item dropship, the player's interact input is
 * blocked for one second. Postfix records the end time. Prefix refuses interact input until
 * Time.time reaches that time, then clears the block.
 */
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.QoL;

internal static class DropshipPickupDelayTweak {
    private static float blockUntilTime;
    private static bool blockActive;

    [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.Interact_performed))]
    [HarmonyPrefix]
    private static bool Prefix() {
        if (!blockActive) return true;
        if (Time.time >= blockUntilTime) {
            blockActive = false;
            return true;
        }

        // Returning false makes Harmony skip the original Interact_performed.
        return false;
    }
    [HarmonyPatch(typeof(InteractTrigger), nameof(InteractTrigger.Interact))]
    [HarmonyPostfix]
    private static void Postfix(InteractTrigger __instance) {
        // Triggers that have no ItemDropship above them leave the block untouched.
        if (__instance.GetComponentInParent<ItemDropship>() == null) return;
        blockUntilTime = Time.time + 1f;
        blockActive = true;
    }
}
