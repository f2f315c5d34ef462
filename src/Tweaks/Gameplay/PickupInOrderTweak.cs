/*
 * After the game picks the first empty slot, the result is replaced with the lowest-index empty
 * ItemSlots entry. Slots the reserved-item-slot compat marks as reserved are skipped when that mod
 * is present. A result of 50, the utility slot, is kept, and the game's result also stands when no
 * ItemSlots entry qualifies.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.ExternalTweaks.ReservedItemSlotCore;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class PickupInOrderTweak
{
    private const int UtilitySlotIndex = 50;

    [HarmonyPatch(typeof(PlayerControllerB), "FirstEmptyItemSlot")]
    [HarmonyPostfix]
    private static void Postfix(PlayerControllerB __instance, ref int __result)
    {
        if (__result == UtilitySlotIndex)
            return;

        for (int itemSlot = 0; itemSlot < __instance.ItemSlots.Length; itemSlot++)
        {
            if (__instance.ItemSlots[itemSlot] == null &&
                (!Keys.HasReservedItemSlotCore || !ReservedItemSlotCoreCompat.IsReservedSlot(__instance, itemSlot)))
            {
                __result = itemSlot;
                break;
            }
        }
    }
}
