/*
 * Before a validated grab of a two-handed item is applied, shifts items so the grab lands in the
 * lowest non-reserved slot. The method finds that slot and the first empty non-reserved slot, and
 * if they are the same, it just selects it. Otherwise each occupied non-reserved slot between them
 * moves up one non-reserved place, working from the top down, and the lowest slot is then selected
 * for the grab. Only the owner's HUD icons follow the moves.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;
using Unity.Netcode;

namespace NicheTweaks.Tweaks.Gameplay {

    internal static class TwoHandedSlotOneTweak {

        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.GrabObjectClientRpc))]
        [HarmonyPrefix]
        private static void GrabObjectClientRpcPrefix(PlayerControllerB __instance, bool grabValidated, NetworkObjectReference grabbedObject) {
            // Rejected grabs and objects that cannot be resolved on this peer change nothing.
            if (!grabValidated || !grabbedObject.TryGet(out NetworkObject networkObject)) return;
            GrabbableObject grabbableObject = networkObject.GetComponentInChildren<GrabbableObject>();
            if (grabbableObject == null || grabbableObject.itemProperties == null || !grabbableObject.itemProperties.twoHanded) return;
            int lowestFreeSlot = -1;
            int emptySlot = -1;
            for (int i = 0; i < __instance.ItemSlots.Length; i++) {
                if (Keys.HasReservedItemSlotCore && ExternalTweaks.ReservedItemSlotCore.ReservedItemSlotCoreCompat.IsReservedSlot(__instance, i)) continue;
                if (lowestFreeSlot < 0) lowestFreeSlot = i;
                if (__instance.ItemSlots[i] == null) {
                    emptySlot = i;
                    break;
                }
            }
            // With no non-reserved slot or no empty one, the inventory is left as it is.
            if (lowestFreeSlot < 0 || emptySlot < 0) return;
            if (emptySlot == lowestFreeSlot) {
                __instance.currentItemSlot = lowestFreeSlot;
                return;
            }
            int rearrangeIndexStart = emptySlot;
            // Walking downward fills each slot freed in the step before. For example, with items
            // in 0 and 1 and slot 2 empty, 1 moves to 2, then 0 moves to 1, which leaves 0 free.
            for (int j = emptySlot - 1; j >= lowestFreeSlot; j--) {
                // Reserved slots stay in place, and items jump over them to the next non-reserved
                // slot above.
                if (Keys.HasReservedItemSlotCore && ExternalTweaks.ReservedItemSlotCore.ReservedItemSlotCoreCompat.IsReservedSlot(__instance, j)) continue;
                // Every non-reserved slot from lowestFreeSlot up to emptySlot is occupied, because
                // the search stopped at the first empty one, so shiftedItem is never null
                // here.
                GrabbableObject shiftedItem = __instance.ItemSlots[j];
                __instance.ItemSlots[rearrangeIndexStart] = shiftedItem;
                __instance.ItemSlots[j] = null;
                if (__instance.currentItemSlot == j) __instance.currentItemSlot = rearrangeIndexStart;
                if (__instance.IsOwner) {
                    HUDManager.Instance.itemSlotIcons[rearrangeIndexStart].sprite = shiftedItem.itemProperties.itemIcon;
                    HUDManager.Instance.itemSlotIcons[rearrangeIndexStart].enabled = true;
                    HUDManager.Instance.itemSlotIcons[j].enabled = false;
                }
                rearrangeIndexStart = j;
            }
            // The grab fills the current slot, so it moves to the freed lowest slot.
            __instance.currentItemSlot = lowestFreeSlot;
        }
    }
}
