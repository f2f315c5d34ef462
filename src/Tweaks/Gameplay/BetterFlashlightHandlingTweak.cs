/*
 * Harmony patches that change how carried flashlights behave together: turning one non-laser light
 * on switches the others through UseItemOnClient, dropping a lit light lights another charged one,
 * and switching slots can carry the lit state over to the newly selected flashlight. Every patch
 * scans ItemSlots and then ItemOnlySlot, which a slot value of 50 stands for. RefreshHelmetLight
 * is the shared last step after each change: it picks which lit light drives the helmet light.
 * SwitchFlashlight is replaced outright, and the SwitchToItemSlot prefix hands a flag to its
 * postfix through Harmony's __state.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using Unity.Netcode;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class BetterFlashlightHandlingTweak
{
    /// <summary>
    /// Flashlight type ID handled as the laser pointer: it is left out of the one-light-on rule and
    /// ranks below every other lit light when the helmet light is chosen.
    /// </summary>
    private const int LaserPointerType = 2;
    /// <summary>
    /// currentItemSlot value that selects ItemOnlySlot rather than an ItemSlots entry.
    /// </summary>
    private const int UtilitySlotIndex = 50;

    [HarmonyPatch(typeof(FlashlightItem), "Start")]
    [HarmonyPostfix]
    private static void StartPostfix(FlashlightItem __instance)
    {
        // Brings the bulb material into line with isBeingUsed as soon as the item starts.
        SetBulbMaterial(__instance);
    }

    [HarmonyPatch(typeof(FlashlightItem), "EquipItem")]
    [HarmonyPostfix]
    private static void EquipItemPostfix(FlashlightItem __instance)
    {
        // A light that is already on goes back through the replaced SwitchFlashlight, so bulb and
        // helmet light follow the new holder. A light that is off only needs the holder's helmet
        // light re-evaluated.
        if (__instance.isBeingUsed)
            __instance.SwitchFlashlight(true);
        else if (__instance.playerHeldBy != null)
            RefreshHelmetLight(__instance.playerHeldBy);
    }

    [HarmonyPatch(typeof(FlashlightItem), "PocketItem")]
    [HarmonyPrefix]
    private static void PocketItemPrefix(FlashlightItem __instance, PlayerControllerB ___previousPlayerHeldBy)
    {
        // Harmony injects the private previousPlayerHeldBy field. Only the owning client acts, and
        // only while this light is on.
        if (!__instance.IsOwner || ___previousPlayerHeldBy == null || !__instance.isBeingUsed)
            return;

        // Reads the item in the holder's current slot, using ItemOnlySlot when that slot is 50.
        GrabbableObject grabbableObject = ___previousPlayerHeldBy.currentItemSlot == UtilitySlotIndex
            ? ___previousPlayerHeldBy.ItemOnlySlot
            : ___previousPlayerHeldBy.ItemSlots[___previousPlayerHeldBy.currentItemSlot];

        // The condition matches another charged, non-laser flashlight that is already on, or has
        // no use cooldown, or whose cooldown has run out.
        if (grabbableObject is FlashlightItem flashlight &&
            flashlight != __instance &&
            flashlight.flashlightTypeID != LaserPointerType &&
            !flashlight.insertedBattery.empty &&
            (flashlight.isBeingUsed || !(flashlight.useCooldown > 0f) || flashlight.currentUseCooldown <= 0f))
        {
            // Only the flag is cleared; the original PocketItem then runs with this light already
            // marked off.
            __instance.isBeingUsed = false;
        }
    }

    [HarmonyPatch(typeof(FlashlightItem), "DiscardItem")]
    [HarmonyPostfix]
    private static void DiscardItemPostfix(FlashlightItem __instance, PlayerControllerB ___previousPlayerHeldBy)
    {
        if (___previousPlayerHeldBy == null)
            return;

        // A non-null result means another lit light is still carried and now drives the helmet
        // light, so nothing else needs turning on.
        FlashlightItem refreshedLight = RefreshHelmetLight(___previousPlayerHeldBy, __instance);
        if (refreshedLight != null)
            return;

        // Otherwise the owner hands the lit state to the first charged non-laser flashlight found,
        // scanning ItemSlots in order and then ItemOnlySlot (i equal to Length).
        if (!__instance.isBeingUsed || !___previousPlayerHeldBy.IsOwner)
            return;

        for (int i = 0; i <= ___previousPlayerHeldBy.ItemSlots.Length; i++)
        {
            GrabbableObject grabbableObject = i == ___previousPlayerHeldBy.ItemSlots.Length
                ? ___previousPlayerHeldBy.ItemOnlySlot
                : ___previousPlayerHeldBy.ItemSlots[i];

            if (grabbableObject is not FlashlightItem flashlight ||
                flashlight == __instance ||
                flashlight.flashlightTypeID == LaserPointerType ||
                flashlight.insertedBattery.empty)
            {
                continue;
            }

            flashlight.UseItemOnClient(true);
            break;
        }
    }

    /// <summary>
    /// Returning false skips the original method, so this body is the whole switch.
    /// </summary>
    [HarmonyPatch(typeof(FlashlightItem), "SwitchFlashlight")]
    [HarmonyPrefix]
    private static bool SwitchFlashlightPrefix(FlashlightItem __instance, bool on)
    {
        __instance.isBeingUsed = on;
        // Bulb and glow show only while the light is on and in hand; a pocketed light is
        // represented by the helmet light instead.
        __instance.flashlightBulb.enabled = on && !__instance.isPocketed;
        __instance.flashlightBulbGlow.enabled = on && !__instance.isPocketed;
        SetBulbMaterial(__instance);

        PlayerControllerB playerHeldBy = __instance.playerHeldBy;
        if (playerHeldBy == null)
            return false;

        // When the owner turns on a non-laser light, every other lit non-laser flashlight carried
        // is sent through UseItemOnClient(true). Lasers on either side are left alone.
        if (on && __instance.IsOwner && __instance.flashlightTypeID != LaserPointerType)
        {
            for (int i = 0; i <= playerHeldBy.ItemSlots.Length; i++)
            {
                GrabbableObject grabbableObject = i == playerHeldBy.ItemSlots.Length
                    ? playerHeldBy.ItemOnlySlot
                    : playerHeldBy.ItemSlots[i];

                if (grabbableObject is not FlashlightItem flashlight ||
                    flashlight == __instance ||
                    !flashlight.isBeingUsed ||
                    flashlight.flashlightTypeID == LaserPointerType)
                {
                    continue;
                }

                flashlight.UseItemOnClient(true);
            }
        }

        // Runs for both on and off, so the helmet light always reflects the new state.
        RefreshHelmetLight(playerHeldBy);
        return false;
    }

    [HarmonyPatch(typeof(PlayerControllerB), "ItemTertiaryUse_performed")]
    [HarmonyPrefix]
    private static bool ItemTertiaryUse_performedPrefix(PlayerControllerB __instance)
    {
        // Returning false for a held flashlight skips the original tertiary-use handler entirely.
        return __instance.currentlyHeldObjectServer is not FlashlightItem;
    }

    [HarmonyPatch(typeof(PlayerControllerB), "SwitchToItemSlot")]
    [HarmonyPrefix]
    private static void SwitchToItemSlotPrefix(PlayerControllerB __instance, int slot, out bool __state)
    {
        // __state records whether the flashlight being selected should be lit after the switch.
        __state = false;
        GrabbableObject grabbableObject = slot == UtilitySlotIndex
            ? __instance.ItemOnlySlot
            : __instance.ItemSlots[slot];

        // Only a non-laser flashlight target can take over the lit state.
        if (grabbableObject is not FlashlightItem targetFlash || targetFlash.flashlightTypeID == LaserPointerType)
            return;

        // First case: the flashlight now in hand is lit, is not a laser, and differs from the
        // target.
        if (__instance.currentlyHeldObjectServer is FlashlightItem currentFlash &&
            currentFlash != targetFlash &&
            currentFlash.isBeingUsed &&
            currentFlash.flashlightTypeID != LaserPointerType)
        {
            __state = true;
            return;
        }

        // Second case: some other carried lit non-laser flashlight is driving the helmet light
        // through usingPlayerHelmetLight.
        for (int i = 0; i <= __instance.ItemSlots.Length; i++)
        {
            GrabbableObject slotItem = i == __instance.ItemSlots.Length
                ? __instance.ItemOnlySlot
                : __instance.ItemSlots[i];

            if (slotItem is FlashlightItem flashlight &&
                flashlight != targetFlash &&
                flashlight.isBeingUsed &&
                flashlight.usingPlayerHelmetLight &&
                flashlight.flashlightTypeID != LaserPointerType)
            {
                __state = true;
                break;
            }
        }
    }

    [HarmonyPatch(typeof(PlayerControllerB), "SwitchToItemSlot")]
    [HarmonyPostfix]
    private static void SwitchToItemSlotPostfix(PlayerControllerB __instance, int slot, bool __state)
    {
        GrabbableObject grabbableObject = slot == UtilitySlotIndex
            ? __instance.ItemOnlySlot
            : __instance.ItemSlots[slot];
        if (grabbableObject is not FlashlightItem flashlightItem)
            return;

        // The owner lights the target only when the prefix flagged it, it is still off, it is not
        // a laser and its battery holds charge. Example: with a lit flashlight in hand and a
        // charged unlit one selected, the prefix sets __state and the new one is turned on here.
        if (__instance.IsOwner && __state && !flashlightItem.isBeingUsed &&
            flashlightItem.flashlightTypeID != LaserPointerType && !flashlightItem.insertedBattery.empty)
            flashlightItem.UseItemOnClient(true);
    }

    /// <summary>
    /// Chooses among lit carried lights, skipping `ignored`. A non-laser beats a laser. Between
    /// lights of the same kind, a pocketed one beats one in hand. Otherwise the first one found in
    /// slot order is kept. Returns the choice, or null when nothing carried is lit.
    /// </summary>
    private static FlashlightItem RefreshHelmetLight(PlayerControllerB player, FlashlightItem ignored = null)
    {
        FlashlightItem chosenLight = null;
        for (int i = 0; i <= player.ItemSlots.Length; i++)
        {
            GrabbableObject grabbableObject = i == player.ItemSlots.Length
                ? player.ItemOnlySlot
                : player.ItemSlots[i];
            if (grabbableObject is not FlashlightItem flashlight || flashlight == ignored || !flashlight.isBeingUsed)
                continue;

            bool chosenIsLaser = chosenLight != null && chosenLight.flashlightTypeID == LaserPointerType;
            bool candidateIsLaser = flashlight.flashlightTypeID == LaserPointerType;
            if (chosenLight == null || chosenIsLaser && !candidateIsLaser ||
                chosenIsLaser == candidateIsLaser && !chosenLight.isPocketed && flashlight.isPocketed)
            {
                chosenLight = flashlight;
            }
        }

        // Swaps the helmet light only when the current one differs from the entry at the chosen
        // type ID.
        if (chosenLight != null && player.helmetLight != player.allHelmetLights[chosenLight.flashlightTypeID])
            player.ChangeHelmetLight(chosenLight.flashlightTypeID, chosenLight.isPocketed);

        // The helmet light is on only for a pocketed choice. When no light is chosen, it goes off
        // and pocketedFlashlight is cleared.
        bool enableHelmetLight = chosenLight != null && chosenLight.isPocketed;
        if (player.helmetLight != null)
            player.helmetLight.enabled = enableHelmetLight;

        player.pocketedFlashlight = enableHelmetLight ? chosenLight : null;
        return chosenLight;
    }

    private static void SetBulbMaterial(FlashlightItem flashlight)
    {
        if (!flashlight.changeMaterial)
            return;

        // Unity's sharedMaterials getter returns a copy of the array, so the edited array has to
        // be assigned back. Material index 1 switches between bulbLight and bulbDark.
        Material[] sharedMaterials = flashlight.flashlightMesh.sharedMaterials;
        sharedMaterials[1] = flashlight.isBeingUsed ? flashlight.bulbLight : flashlight.bulbDark;
        flashlight.flashlightMesh.sharedMaterials = sharedMaterials;
    }
}
