/*
 * When StartOfRound is destroyed, empties the held-item list kept by the self-shadow tweak, but
 * only when that option is enabled, so entries from the ended round are not kept.
 */
using HarmonyLib;
using UnityEngine;
using NicheTweaks.Tweaks.Visuals;
using NicheTweaks.Utils;

namespace NicheTweaks.Patches {

    [HarmonyPatch(typeof(StartOfRound))]
    internal static class StartOfRoundPatches {

        [HarmonyPatch(nameof(StartOfRound.OnDestroy))]
        [HarmonyPostfix]
        private static void CleanupOnDestroy() {
            if (ConfigManager.DisableLocalPlayerSelfShadow.Value) Tweaks.Visuals.PlayerSelfShadow.HeldItemShadowDisableTweak.Items.Clear();
        }
    }
}
