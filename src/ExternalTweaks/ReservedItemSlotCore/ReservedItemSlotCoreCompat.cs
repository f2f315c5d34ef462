/*
 * Reports whether a slot index is reserved for a player, returning false when that player has no
 * reserved-slot data.
 */
using GameNetcodeStuff;
using ReservedItemSlotCore.Data;

namespace NicheTweaks.ExternalTweaks.ReservedItemSlotCore {

    internal static class ReservedItemSlotCoreCompat {

        internal static bool IsReservedSlot(PlayerControllerB player, int slot) {
            return ReservedPlayerData.allPlayerData.TryGetValue(player, out ReservedPlayerData data) && data.IsReservedItemSlot(slot);
        }
    }
}
