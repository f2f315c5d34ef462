/*
 * Draws a lightning border over the HUD slot that holds the item marked by the stormy weather
 * static electricity warning, and hides that slot's own frame image meanwhile. instances and
 * frames are parallel lists: each clone sits under the frame at the same index, covering the item
 * slot frames and then the utility slot frame. RefreshBorders rebuilds that mapping, and
 * RefreshTargetSlot finds the frame holding lightningTarget; both end in RefreshVisuals, which
 * shows only the clone on that frame. The HUD update postfix rebuilds when the mapping drifts, the
 * weather patches set or clear the target, and the round's OnDestroy destroys the clones.
 */
using System.Collections.Generic;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

namespace NicheTweaks.Tweaks.HUD;

public static class ItemLightningBorderTweak
{
    /// <summary>
    /// instances[i] is the border clone parented under frames[i]; RefreshBorders keeps both lists
    /// the same length.
    /// </summary>
    private static readonly List<GameObject> instances = new List<GameObject>();
    private static readonly List<Image> frames = new List<Image>();
    /// <summary>
    /// Number of entries in frames that came from itemSlotIconFrames at the last rebuild; any entry
    /// at or after this index is the utility slot frame.
    /// </summary>
    private static int inventoryFrameCount;
    private static Image utilitySlotFrame;
    private static GrabbableObject lightningTarget;
    /// <summary>
    /// Frame whose image is currently disabled and covered by a border; each path that replaces or
    /// drops it re-enables the image first.
    /// </summary>
    private static Image lightningFrame;

    [HarmonyPatch(typeof(HUDManager), "Start")]
    [HarmonyPatch(typeof(RoundManager), "Start")]
    [HarmonyPatch(typeof(EntranceTeleport), "TeleportPlayer")]
    [HarmonyPostfix]
    private static void RefreshPostfix()
    {
        RefreshBorders();
        RefreshTargetSlot();
    }

    [HarmonyPatch(typeof(HUDManager), "Update")]
    [HarmonyPostfix]
    private static void UpdatePostfix(HUDManager __instance)
    {
        if (ItemLightningBorderSetup.Prefab == null || __instance.itemSlotIconFrames == null)
            return;
        // Cheap checks come first: a different number of item frames, a replaced utility frame, or
        // lists of unequal length all force a rebuild.
        var mappingChanged =
            inventoryFrameCount != __instance.itemSlotIconFrames.Length ||
            utilitySlotFrame != __instance.itemOnlySlotIconFrame ||
            instances.Count != frames.Count;
        if (!mappingChanged)
        {
            for (var i = 0; i < frames.Count; i++)
            {
                // Indexes past inventoryFrameCount expect the utility frame, matching the order
                // RefreshBorders uses.
                var expected = i < inventoryFrameCount
                    ? __instance.itemSlotIconFrames[i]
                    : __instance.itemOnlySlotIconFrame;
                // A rebuild is also needed when a clone was destroyed (Unity null) or moved out of
                // its frame.
                if (frames[i] != expected ||
                    (expected != null &&
                     (instances[i] == null || instances[i].transform.parent != expected.transform)))
                {
                    mappingChanged = true;
                    break;
                }
            }
        }

        if (mappingChanged)
            RefreshBorders();
        // This runs every frame, so the border follows the item when it moves to another slot.
        RefreshTargetSlot();
    }

    [HarmonyPatch(typeof(StormyWeather), "SetStaticElectricityWarning")]
    [HarmonyPostfix]
    private static void SetStaticElectricityWarningPostfix(NetworkObject warningObject)
    {
        // A null warning object, or one without a GrabbableObject, clears the target.
        lightningTarget = warningObject == null
            ? null
            : warningObject.GetComponent<GrabbableObject>();
        RefreshTargetSlot();
    }

    [HarmonyPatch(typeof(StormyWeather), "LightningStrike")]
    [HarmonyPrefix]
    private static void LightningStrikePrefix(bool useTargetedObject)
    {
        // Only a strike aimed at the warned object ends the warning, and it is cleared before the
        // strike runs.
        if (useTargetedObject)
            ClearWarning();
    }

    [HarmonyPatch(typeof(StormyWeather), "Update")]
    [HarmonyPostfix]
    private static void StormyWeatherUpdatePostfix(StormyWeather __instance)
    {
        // The warning lasts while the static electricity particle plays; once it stops, any
        // leftover target or border is cleared.
        if ((lightningTarget != null || lightningFrame != null) && !__instance.staticElectricityParticle.isPlaying)
            ClearWarning();
    }

    [HarmonyPatch(typeof(StartOfRound), "OnDestroy")]
    [HarmonyPostfix]
    private static void OnDestroyPostfix()
    {
        // Clearing first re-enables the hidden frame. Resetting the count and the utility frame
        // makes the next HUD update see a changed mapping and rebuild.
        ClearWarning();
        foreach (var instance in instances)
            if (instance != null)
                Object.Destroy(instance);
        instances.Clear();
        frames.Clear();
        inventoryFrameCount = 0;
        utilitySlotFrame = null;
    }

    private static void RefreshBorders()
    {
        var hudManager = HUDManager.Instance;
        var prefab = ItemLightningBorderSetup.Prefab;
        if (hudManager == null || prefab == null || hudManager.itemSlotIconFrames == null)
            return;
        // The hidden frame is re-enabled before the rebuild; RefreshVisuals at the end disables it
        // again if it is still the target.
        if (lightningFrame != null)
            lightningFrame.enabled = true;
        frames.Clear();
        // For example, four item frames plus a separate utility frame give five entries and an
        // inventoryFrameCount of 4.
        frames.AddRange(hudManager.itemSlotIconFrames);
        inventoryFrameCount = frames.Count;
        utilitySlotFrame = hudManager.itemOnlySlotIconFrame;
        if (utilitySlotFrame != null && !frames.Contains(utilitySlotFrame))
            frames.Add(utilitySlotFrame);
        // Surplus clones come off the end. Deactivating first hides them at once, since
        // Object.Destroy only takes effect later in the frame.
        while (instances.Count > frames.Count)
        {
            var lastIndex = instances.Count - 1;
            var extraInstance = instances[lastIndex];
            instances.RemoveAt(lastIndex);
            if (extraInstance == null)
                continue;
            extraInstance.SetActive(false);
            Object.Destroy(extraInstance);
        }

        // New clones start inactive, so none shows until RefreshVisuals picks one.
        while (instances.Count < frames.Count)
        {
            var instance = Object.Instantiate(prefab);
            instance.SetActive(false);
            instances.Add(instance);
        }

        for (var i = 0; i < frames.Count; i++)
        {
            var frame = frames[i];
            // A missing frame keeps its index so the lists stay aligned, but its clone is hidden.
            if (frame == null)
            {
                if (instances[i] != null)
                    instances[i].SetActive(false);
                continue;
            }

            var instance = instances[i];
            if (instance == null)
            {
                instance = Object.Instantiate(prefab);
                instance.SetActive(false);
                instances[i] = instance;
            }

            if (instance.transform.parent != frame.transform)
                instance.transform.SetParent(frame.transform, false);
            // The clone is stretched to fill the frame exactly, keeping the enlarged prefab scale.
            if (instance.TryGetComponent(out RectTransform rect))
            {
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.anchoredPosition = Vector2.zero;
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                rect.localRotation = Quaternion.identity;
                rect.localScale = prefab.transform.localScale;
            }
        }

        // Any other child of a frame named like the prefab or its clone is treated as an untracked
        // copy and destroyed, so each frame keeps only its own clone; the loop walks the children
        // backwards.
        var prefabName = prefab.name;
        var cloneName = prefabName + "(Clone)";
        for (var i = 0; i < frames.Count; i++)
        {
            var parentFrame = frames[i];
            if (parentFrame == null)
                continue;
            var parent = parentFrame.transform;
            for (var j = parent.childCount - 1; j >= 0; j--)
            {
                var child = parent.GetChild(j).gameObject;
                if (child == instances[i] || (child.name != prefabName && child.name != cloneName))
                    continue;
                child.SetActive(false);
                Object.Destroy(child);
            }
        }

        RefreshVisuals();
    }

    [HarmonyPatch(typeof(PlayerControllerB), "SwitchToItemSlot")]
    [HarmonyPatch(typeof(PlayerControllerB), "DiscardHeldObject")]
    [HarmonyPostfix]
    private static void RefreshTargetSlot()
    {
        // The current frame is kept so its image can be restored if the target leaves it.
        var previousFrame = lightningFrame;
        lightningFrame = null;
        var networkManager = GameNetworkManager.Instance;
        PlayerControllerB player = null;
        if (networkManager != null)
            player = networkManager.localPlayerController;
        var hudManager = HUDManager.Instance;
        if (player != null && hudManager != null && hudManager.itemSlotIconFrames != null)
        {
            // Inside the facility the target is cleared, not just hidden; only a later warning
            // sets it again.
            if (player.isInsideFactory)
                lightningTarget = null;
            if (lightningTarget != null)
            {
                // Only slots with both an item entry and a HUD frame are searched. The first slot
                // holding the target wins, and the utility slot is checked only if none does.
                var maxSlots = Mathf.Min(player.ItemSlots.Length, hudManager.itemSlotIconFrames.Length);
                for (var i = 0; i < maxSlots; i++)
                {
                    if (player.ItemSlots[i] != lightningTarget)
                        continue;
                    lightningFrame = hudManager.itemSlotIconFrames[i];
                    break;
                }

                if (lightningFrame == null && player.ItemOnlySlot == lightningTarget)
                    lightningFrame = hudManager.itemOnlySlotIconFrame;
            }
        }

        if (previousFrame != null && previousFrame != lightningFrame)
            previousFrame.enabled = true;
        RefreshVisuals();
    }

    private static void ClearWarning()
    {
        if (lightningFrame != null)
            lightningFrame.enabled = true;
        lightningTarget = null;
        lightningFrame = null;
        RefreshVisuals();
    }

    /// <summary>
    /// Indexes are bounded by both lists, since this can run before RefreshBorders has built them.
    /// </summary>
    private static void RefreshVisuals()
    {
        var count = Mathf.Min(instances.Count, frames.Count);
        for (var i = 0; i < count; i++)
        {
            var frame = frames[i];
            var active = frame != null && frame == lightningFrame;
            var instance = instances[i];
            if (instance != null && instance.activeSelf != active)
                instance.SetActive(active);
            // Disabling the Image component hides the slot's frame graphic, while the border
            // clone, a child object, still renders.
            if (frame != null && active && frame.enabled)
                frame.enabled = false;
        }
    }
}
