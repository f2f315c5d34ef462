/*
 * When a day passes on the server with the quota unmet and no deadline time left, clears every
 * item in the ship inventory. The prefix runs first and records in StoredScrapPresent whether any
 * stored item is scrap. The postfix runs last, after the game's own day change, and does the
 * clearing.
 */
using HarmonyLib;
using ShipInventoryUpdated.Objects;
using ShipInventoryUpdated.Scripts;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.ShipInventory {

    internal static class ShipInventoryDeadlineEjectionCompat {

        internal static bool StoredScrapPresent;

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.PassTimeToNextDay))]
        [HarmonyPriority(Priority.First)]
        [HarmonyPrefix]
        private static void Prefix() {
            // The flag is reset on every call, so a result from an earlier day never carries over.
            StoredScrapPresent = false;
            ItemData[] storedItems = global::ShipInventoryUpdated.Scripts.Inventory.Items;
            for (int i = 0; i < storedItems.Length; i++) {
                Item item = storedItems[i].GetItem();
                // The scan stops at the first scrap item found, and entries with no resolvable
                // item are skipped.
                if (item != null && item.isScrap) {
                    StoredScrapPresent = true;
                    return;
                }
            }
        }

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.PassTimeToNextDay))]
        [HarmonyPriority(Priority.Last)]
        [HarmonyPostfix]
        private static void Postfix(StartOfRound __instance) {
            TimeOfDay timeOfDay = TimeOfDay.Instance;
            if (!__instance.IsServer || __instance.isChallengeFile || timeOfDay.profitQuota <= timeOfDay.quotaFulfilled) return;
            // The deadline day count must be zero and no deadline time may remain; clients and
            // challenge files already returned above.
            if (timeOfDay.daysUntilDeadline != 0 || timeOfDay.timeUntilDeadline > 0f) return;
            global::ShipInventoryUpdated.Scripts.Inventory.Clear();
        }
    }
}
