/*
 * Despawns the Magic Shipping Crate on the server. At round start, the server removes any active
 * "MithzanCrate(Clone)" object. When the crate's animation event is called with enable set to 0,
 * the server despawns the crate's network object.
 */
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.MagicShippingCrate
{
    internal static class MagicShippingCrateRespawnTweak
    {
        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
        [HarmonyPostfix]
        private static void StartPostfix()
        {
            if (!NetworkManager.Singleton.IsServer) return;

            // Only the first active object with this name is handled.
            var cloned = GameObject.Find("MithzanCrate(Clone)");

            if (cloned != null)
            {
                var networkObject = cloned.GetComponent<NetworkObject>();

                // Despawn applies to spawned network objects; one that isn't spawned is destroyed
                // locally instead.
                if (networkObject.IsSpawned)
                    networkObject.Despawn();
                else
                    Object.Destroy(cloned);
            }
        }

        [HarmonyPatch(typeof(MZCoMagicShipping.Content.MagicShippingCrate), nameof(MZCoMagicShipping.Content.MagicShippingCrate.DisableOrEnableEverythingAnimEvent))]
        [HarmonyPostfix]
        private static void Postfix(MZCoMagicShipping.Content.MagicShippingCrate __instance, int enable)
        {
            // Clients skip this call, since only the server despawns.
            if (enable == 0 && __instance.IsServer)
                __instance.NetworkObject.Despawn();
        }
    }
}
