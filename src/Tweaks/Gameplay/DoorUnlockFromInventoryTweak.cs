/*
 * Lets a key open a locked door while it sits anywhere in the inventory, not only in hand. Each
 * frame, a locked door shows a "Use key" hover tip when the local player carries a key. Pressing
 * activate fires the first carried key that is not in hand. The key's ItemActivate is replaced to
 * raycast for a door, unlock it and remove the key. DestroyItemInSlot is intercepted so that
 * removing a key that is not the held item only clears its slot and despawns it on the server. A
 * slot value of 50 stands for ItemOnlySlot throughout.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class DoorUnlockFromInventoryTweak
{
    private const int UtilitySlotIndex = 50;

    [HarmonyPatch(typeof(DoorLock), "Update")]
    [HarmonyPostfix]
    private static void UpdatePostfix(DoorLock __instance)
    {
        GameNetworkManager networkManager = GameNetworkManager.Instance;
        // Only locked doors are touched, and only once a local player exists.
        if (!__instance.isLocked || networkManager == null || networkManager.localPlayerController == null)
            return;

        PlayerControllerB playerControllerB = networkManager.localPlayerController;
        // Checks ItemOnlySlot first, then ItemSlots; the loop stops at the first key.
        bool hasKey = playerControllerB.ItemOnlySlot is KeyItem;
        for (int i = 0; i < playerControllerB.ItemSlots.Length && !hasKey; i++)
            hasKey = playerControllerB.ItemSlots[i] is KeyItem;

        if (!hasKey)
            return;

        // disabledHoverTip is the text shown while the trigger can't be used. A door with a second
        // trigger gets the same tip on both.
        string controlTipLines = StartOfRound.Instance.localPlayerUsingController ? "Use key: [R-trigger]" : "Use key: [ LMB ]";
        __instance.doorTrigger.disabledHoverTip = controlTipLines;
        if (__instance.doorTriggerB != null)
            __instance.doorTriggerB.disabledHoverTip = controlTipLines;
    }

    [HarmonyPatch(typeof(PlayerControllerB), "ActivateItem_performed")]
    [HarmonyPostfix]
    private static void ActivateItem_performedPostfix(PlayerControllerB __instance)
    {
        // Skips unless this client owns and controls the player. On the server, it must also be
        // the host's own player object. A testing player bypasses both checks.
        if ((!__instance.IsOwner || !__instance.isPlayerControlled || __instance.IsServer && !__instance.isHostPlayerObject) &&
            !__instance.isTestingPlayer)
            return;
        // Also skips while a menu, terminal or chat is open, while dead or grabbing, or during a
        // special interact animation other than the shocking minigame.
        if (!(!__instance.quickMenuManager.isMenuOpen && !__instance.isPlayerDead && !__instance.isGrabbingObjectAnimation &&
              !__instance.inTerminalMenu && !__instance.isTypingChat) ||
            __instance.inSpecialInteractAnimation && !__instance.inShockingMinigame)
            return;

        // The first key in ItemSlots ends the search. If that key is the held item it is not fired
        // again here.
        for (int i = 0; i < __instance.ItemSlots.Length; i++)
        {
            if (__instance.ItemSlots[i] is not KeyItem key)
                continue;

            if (key != __instance.currentlyHeldObjectServer)
                key.ItemActivate(true, true);

            return;
        }

        // Reached only when ItemSlots holds no key.
        if (__instance.ItemOnlySlot is KeyItem utilityKey && utilityKey != __instance.currentlyHeldObjectServer)
            utilityKey.ItemActivate(true, true);
    }

    [HarmonyPatch(typeof(KeyItem), "ItemActivate")]
    [HarmonyPrefix]
    private static bool ItemActivatePrefix(KeyItem __instance)
    {
        PlayerControllerB playerHeldBy = __instance.playerHeldBy;
        // Returning false in every path replaces the original activation. It needs a holder,
        // ownership, and a raycast hit within 3 units along the camera's forward direction.
        if (playerHeldBy == null || !__instance.IsOwner ||
            !Physics.Raycast(new Ray(playerHeldBy.gameplayCamera.transform.position, playerHeldBy.gameplayCamera.transform.forward), out RaycastHit hitInfo, 3f, 2816))
            return false;

        // The hit may be the DoorLock itself or a TriggerPointToDoor that points at one.
        if (!hitInfo.transform.TryGetComponent<DoorLock>(out DoorLock doorLock))
        {
            if (!hitInfo.transform.TryGetComponent<TriggerPointToDoor>(out TriggerPointToDoor triggerPointToDoor))
                return false;

            doorLock = triggerPointToDoor.pointToDoor;
        }

        // Unlocked doors and doors being lock-picked are ignored.
        if (doorLock == null || !doorLock.isLocked || doorLock.isPickingLock)
            return false;

        // IndexOf gives -1 when the key is in no ItemSlots entry; it must then be in ItemOnlySlot,
        // or nothing happens.
        int itemSlot = System.Array.IndexOf(playerHeldBy.ItemSlots, __instance);
        if (itemSlot < 0 && playerHeldBy.ItemOnlySlot != __instance)
            return false;

        int unlockItemSlot = itemSlot >= 0 ? itemSlot : UtilitySlotIndex;
        // A key that is both held and in the selected slot unlocks the door and despawns as the
        // held object.
        if (playerHeldBy.currentlyHeldObjectServer == __instance && playerHeldBy.currentItemSlot == unlockItemSlot)
        {
            doorLock.UnlockDoorSyncWithServer();
            playerHeldBy.DespawnHeldObject();
            return false;
        }

        // With nothing in hand, the holding and two-handed flags are reset before the key's slot
        // is emptied.
        if (playerHeldBy.currentlyHeldObjectServer == null)
        {
            playerHeldBy.isHoldingObject = false;
            playerHeldBy.twoHanded = false;
            playerHeldBy.twoHandedAnimation = false;
        }

        // Hides the key's slot icon. The length check keeps an ItemSlots index beyond the HUD icon
        // array from indexing it.
        if (unlockItemSlot == UtilitySlotIndex)
            HUDManager.Instance.itemOnlySlotIcon.enabled = false;
        else if (unlockItemSlot < HUDManager.Instance.itemSlotIcons.Length)
            HUDManager.Instance.itemSlotIcons[unlockItemSlot].enabled = false;

        // Subtracts the key's weight above 1, clamped to 1–10. Example: a carryWeight of 1.5 and a
        // key weight of 1.2 leave 1.5 − 0.2 = 1.3.
        playerHeldBy.carryWeight = Mathf.Clamp(playerHeldBy.carryWeight - (__instance.itemProperties.weight - 1f), 1f, 10f);
        StartOfRound.Instance.SendChangedWeightEvent();
        doorLock.UnlockDoorSyncWithServer();
        playerHeldBy.DestroyItemInSlotAndSync(unlockItemSlot);
        return false;
    }

    [HarmonyPatch(typeof(PlayerControllerB), "DestroyItemInSlot")]
    [HarmonyPrefix]
    private static bool DestroyItemInSlotPrefix(PlayerControllerB __instance, int itemSlot)
    {
        GrabbableObject grabbableObject;
        if (itemSlot == UtilitySlotIndex)
            grabbableObject = __instance.ItemOnlySlot;
        else if (itemSlot >= 0 && itemSlot < __instance.ItemSlots.Length)
            grabbableObject = __instance.ItemSlots[itemSlot];
        else
            return true;

        if (grabbableObject == null || grabbableObject is not KeyItem ||
            (grabbableObject == __instance.currentlyHeldObjectServer && itemSlot == __instance.currentItemSlot))
            return true;

        // Only the slot reference is cleared, and each client does it for itself.
        if (itemSlot == UtilitySlotIndex)
            __instance.ItemOnlySlot = null;
        else
            __instance.ItemSlots[itemSlot] = null;

        if (__instance.IsOwner)
            Log.Info($"Removed key from {(itemSlot == UtilitySlotIndex ? "the utility slot" : $"inventory slot {itemSlot}")}.");
        // Only the server despawns the network object.
        if (__instance.IsServer)
            grabbableObject.NetworkObject.Despawn();

        return false;
    }
}
