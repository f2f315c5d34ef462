/*
 * Replaces the game's footprint pool setup. On the first call for each StartOfRound instance, it
 * destroys existing FootprintDecal children of the blood container, clears the pool list and fills
 * it with the configured number of decal instances. Later calls for the same instance do nothing,
 * and returning false always skips the original method.
 */
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace NicheTweaks.Tweaks.Decals {

    internal static class FootprintPoolOverrideTweak {

        private static readonly HashSet<StartOfRound> InitialisedRounds = new HashSet<StartOfRound>();

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.InstantiateFootprintsPooledObjects))]
        [HarmonyPrefix]
        private static bool Prefix(StartOfRound __instance) {
            if (!InitialisedRounds.Add(__instance)) return false;
            // A negative config value is raised to zero, giving an empty pool.
            int poolSize = Mathf.Max(0, ConfigManager.FootprintPoolSize.Value);
            Transform parent = __instance.bloodObjectsContainer;
            if (parent != null) {
                // The loop walks children from last to first, so immediate destruction does not
                // shift the indexes still to be visited.
                for (int i = parent.childCount - 1; i >= 0; i--) {
                    Transform child = parent.GetChild(i);
                    if (child.name.Contains("FootprintDecal")) Object.DestroyImmediate(child.gameObject);
                }
            }
            __instance.snowFootprintsPooledObjects.Clear();
            for (int i = 0; i < poolSize; i++) {
                GameObject instance = Object.Instantiate(__instance.footprintDecal, parent);
                __instance.snowFootprintsPooledObjects.Add(instance.GetComponent<DecalProjector>());
            }
            return false;
        }
    }
}
