/*
 * Turns off the utility slot in two ways. When the network manager starts, every loaded Item asset
 * is marked as disallowing the utility slot and the number changed is logged. A prefix also stops
 * the player's utility-slot input handler from running.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay {

    internal static class UtilitySlotDisableTweak {

        [HarmonyPatch(typeof(GameNetworkManager), nameof(GameNetworkManager.Start))]
        [HarmonyPostfix]
        private static void GameNetworkManagerStart() {
            Item[] itemsAll = UnityEngine.Resources.FindObjectsOfTypeAll<Item>();
            int disabledSlotCount = 0;
            for (int i = 0; i < itemsAll.Length; i++) {
                Item item = itemsAll[i];
                // Items already disallowed are skipped, so the logged count covers only those this
                // call changed.
                if (item.disallowUtilitySlot) continue;
                item.disallowUtilitySlot = true;
                disabledSlotCount++;
            }
            Log.Debug($"Utility slot disabled for {disabledSlotCount} item resources.");
        }

        [HarmonyPatch(typeof(PlayerControllerB), "UseUtilitySlot_performed")]
        [HarmonyPrefix]
        private static bool Prefix() {
            return false;
        }
    }
}
