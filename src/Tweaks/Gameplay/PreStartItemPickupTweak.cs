/*
 * When the network manager starts, marks the item on every registered network prefab as grabbable
 * before the game starts. Prefabs without a GrabbableObject or itemProperties are skipped. A
 * prefab whose item is already allowed is skipped too, so an Item shared by two prefabs is counted
 * once.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using Unity.Netcode;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class PreStartItemPickupTweak
{
    [HarmonyPatch(typeof(GameNetworkManager), "Start")]
    [HarmonyPostfix]
    private static void Postfix()
    {
        var networkPrefabs = NetworkManager.Singleton.NetworkConfig.Prefabs.Prefabs;
        int changedItems = 0;

        for (int i = 0; i < networkPrefabs.Count; i++)
        {
            if (!networkPrefabs[i].Prefab.TryGetComponent(out GrabbableObject grabbableObject) ||
                grabbableObject.itemProperties == null || grabbableObject.itemProperties.canBeGrabbedBeforeGameStart)
            {
                continue;
            }

            grabbableObject.itemProperties.canBeGrabbedBeforeGameStart = true;
            changedItems++;
        }

        Log.Debug($"Enabled pre-game pickup for {changedItems} items.");
    }
}
