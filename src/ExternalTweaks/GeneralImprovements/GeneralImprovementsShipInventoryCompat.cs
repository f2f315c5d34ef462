/*
 * Makes GeneralImprovements' ship-scrap monitors also count items stored in ShipInventoryUpdated's
 * Inventory. A postfix on UpdateCalculatedScrapMonitors recounts loose scrap in the ship, adds
 * qualifying inventory entries, and rewrites each SHIP_SCRAP monitor's text. A second postfix on
 * Inventory.Add and Inventory.Remove calls UpdateCalculatedScrapMonitors, which also runs the
 * first postfix, so the total refreshes whenever the inventory changes.
 */
using global::GeneralImprovements.API;
using global::GeneralImprovements.Enums;
using global::GeneralImprovements.Utilities;
using HarmonyLib;
using ShipInventoryUpdated.Scripts;
using System.Linq;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.GeneralImprovements
{
    internal static class GeneralImprovementsShipInventoryCompat
    {
        [HarmonyPatch(typeof(MonitorsHelper), nameof(MonitorsHelper.UpdateCalculatedScrapMonitors))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            // An object counts only if it is flagged both in the ship room and in the elevator.
            // Ragdolls are excluded, as are stun grenades that have exploded and are set to be
            // destroyed. Scrap whose minimum value is zero or less is skipped, the same rule the
            // inventory loop applies.
            var shipScrapObjects = Object.FindObjectsByType<GrabbableObject>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
                .Where(item => item.itemProperties.isScrap
                    && item.itemProperties.minValue > 0
                    && item is not RagdollGrabbableObject
                    && item is not StunGrenadeItem { hasExploded: true, DestroyGrenade: true }
                    && item.isInShipRoom
                    && item.isInElevator)
                .ToArray();

            var scrapValue = shipScrapObjects.Sum(item => item.scrapValue);
            var itemCount = shipScrapObjects.Length;

            // Inventory items are kept outside the normally scanned ship area, so we have to update these monitors by
            // ourselves.
            foreach (var item in Inventory.Items)
            {
                // Entries whose item definition can't be resolved are skipped. The entry's stored
                // SCRAP_VALUE is added, not a value taken from the definition.
                var actualItem = item.GetItem();
                if (actualItem == null || !actualItem.isScrap || actualItem.minValue <= 0)
                    continue;

                scrapValue += item.SCRAP_VALUE;
                itemCount++;
            }

            // Mirror MonitorsHelper's formatting and minimum-value-only semantics.
            for (var monitorIndex = 0; monitorIndex < MonitorsAPI.NumMonitorsActive; monitorIndex++)
            {
                var monitor = MonitorsAPI.GetMonitorAtIndex(monitorIndex);
                if (monitor.Assignment != eMonitorNames.SHIP_SCRAP || monitor.TextCanvas == null)
                    continue;

                // For example, a scrap value of 340 and 5 items produce "$340\n(5 ITEMS)".
                var scrapText = $"${scrapValue}\n({itemCount} ITEMS)";
                // A coloured monitor is recognised by a color tag already present in its current
                // text.
                if (monitor.TextCanvas.text.Contains("<color="))
                    scrapText = $"<color=#80ffff>{scrapText}</color>"; // Preserve the GI color style used on coloured monitors.

                var text = $"SHIP SCRAP:\n{scrapText}";
                // The monitor re-renders only when its text would actually change.
                if (monitor.TextCanvas.text != text)
                    monitor.QueueRender(text);
            }
        }

        [HarmonyPatch(typeof(Inventory), nameof(Inventory.Add))]
        [HarmonyPatch(typeof(Inventory), nameof(Inventory.Remove))]
        [HarmonyPostfix]
        private static void InventoryChangedPostfix()
        {
            // Calling the patched method here also triggers Postfix above, so the monitors reflect
            // the new inventory contents.
            MonitorsHelper.UpdateCalculatedScrapMonitors(false);
        }
    }
}
