/*
 * Blocks a player's interact input while their shipTeleporterId is above zero; returning false
 * makes Harmony skip the original Interact_performed.
 */
using GameNetcodeStuff;
using HarmonyLib;

namespace NicheTweaks.Tweaks.QoL;

internal static class ShipTeleporterInteractBlock {
    [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.Interact_performed))]
    [HarmonyPrefix]
    private static bool Prefix(PlayerControllerB __instance) => __instance.shipTeleporterId <= 0;
}
