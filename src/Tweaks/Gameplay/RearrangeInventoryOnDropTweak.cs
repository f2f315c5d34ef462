/*
 * After a player places, throws, despawns or destroys an item, compacts that player's item slots
 * so items fill the lowest non-reserved slots in their original order. Slots reserved by the
 * reserved-slot mod are neither moved nor used as targets. The slot that ends up holding the
 * previously held object becomes selected, and the switch happens unless that slot is 50. HUD
 * icons change only for the owning player.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay {

    internal static class RearrangeInventoryOnDropTweak {

        private const int UtilitySlotIndex = 50;

        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.PlaceObjectClientRpc))]
        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.ThrowObjectClientRpc))]
        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.DespawnHeldObjectClientRpc))]
        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.DestroyItemInSlot))]
        [HarmonyPostfix]
        private static void Postfix(PlayerControllerB __instance) {
            int selectedSlot = __instance.currentItemSlot;
            GrabbableObject currentlyHeldObject = __instance.currentlyHeldObjectServer;
            int freeSlotIndex = 0;
            for (int i = 0; i < __instance.ItemSlots.Length; i++) {
                if (Keys.HasReservedItemSlotCore && ExternalTweaks.ReservedItemSlotCore.ReservedItemSlotCoreCompat.IsReservedSlot(__instance, i)) continue;
                GrabbableObject grabbableObject = __instance.ItemSlots[i];
                if (grabbableObject == null) continue;
                while (Keys.HasReservedItemSlotCore && ExternalTweaks.ReservedItemSlotCore.ReservedItemSlotCoreCompat.IsReservedSlot(__instance, freeSlotIndex)) freeSlotIndex++;
                __instance.ItemSlots[freeSlotIndex] = grabbableObject;
                if (freeSlotIndex != i) __instance.ItemSlots[i] = null;
                // Matching by object rather than index keeps the held item selected after it
                // moves.
                if (currentlyHeldObject != null && grabbableObject == currentlyHeldObject) selectedSlot = freeSlotIndex;
                if (__instance.IsOwner) {
                    HUDManager.Instance.itemSlotIcons[freeSlotIndex].sprite = grabbableObject.itemProperties.itemIcon;
                    HUDManager.Instance.itemSlotIcons[freeSlotIndex].enabled = true;
                    if (freeSlotIndex != i) HUDManager.Instance.itemSlotIcons[i].enabled = false;
                }
                freeSlotIndex++;
            }
            // Non-reserved slots after the last placed item are emptied and their icons hidden,
            // while reserved slots are stepped over.
            while (freeSlotIndex < __instance.ItemSlots.Length) {
                if (Keys.HasReservedItemSlotCore && ExternalTweaks.ReservedItemSlotCore.ReservedItemSlotCoreCompat.IsReservedSlot(__instance, freeSlotIndex)) {
                    freeSlotIndex++;
                    continue;
                }
                __instance.ItemSlots[freeSlotIndex] = null;
                if (__instance.IsOwner) HUDManager.Instance.itemSlotIcons[freeSlotIndex].enabled = false;
                freeSlotIndex++;
            }
            // When nothing is held, selectedSlot keeps the slot that was selected before.
            if (selectedSlot == UtilitySlotIndex) return;
            __instance.currentItemSlot = selectedSlot;
            __instance.SwitchToItemSlot(selectedSlot);
        }
    }
}
