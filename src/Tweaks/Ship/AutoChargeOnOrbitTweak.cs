/*
 * Recharges the local player's battery items when the ship leaves for orbit. Each owned item whose
 * properties require a battery and whose charge is below full gets a new full battery, synced to
 * the server as 100. If any item was charged, the count is logged and the charger's zap clip plays
 * once on the local player.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class AutoChargeOnOrbitTweak
    {
        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.ShipHasLeft))]
        [HarmonyPostfix]
        static void Postfix(StartOfRound __instance)
        {
            GrabbableObject[] grabbableObjects = UnityEngine.Object.FindObjectsByType<GrabbableObject>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
            int itemsCharged = 0;

            foreach (GrabbableObject grabbableObject in grabbableObjects)
            {
                if (!grabbableObject.IsOwner)
                    continue;

                if (grabbableObject.itemProperties == null || !grabbableObject.itemProperties.requiresBattery)
                    continue;

                // A charge of 1 counts as full, so such items are neither replaced nor counted.
                if (grabbableObject.insertedBattery.charge >= 1f)
                    continue;

                grabbableObject.insertedBattery = new Battery(false, 1f);
                grabbableObject.SyncBatteryServerRpc(100);
                itemsCharged++;
            }

            if (itemsCharged == 0)
                return;

            Log.Debug($"Charged {itemsCharged} battery powered item{(itemsCharged == 1 ? string.Empty : "s")} in orbit.");

            // The charger is only looked up for its sound clip, and each link in the chain is
            // checked so a missing one just skips the sound.
            ItemCharger itemCharger = UnityEngine.Object.FindFirstObjectByType<ItemCharger>(FindObjectsInactive.Exclude);

            if (__instance.localPlayerController != null
                && itemCharger != null
                && itemCharger.zapAudio != null
                && itemCharger.zapAudio.clip != null)
            {
                __instance.localPlayerController.itemAudio.PlayOneShot(itemCharger.zapAudio.clip);
            }
        }
    }
}
