/*
 * Sets Application.targetFrameRate to -1 after the game applies its settings or sets its frame
 * cap, so the game's own frame cap value is overwritten.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.QoL;

internal static class FpsUncapTweak {
    [HarmonyPatch(typeof(IngamePlayerSettings))]
    [HarmonyPatch(nameof(IngamePlayerSettings.UpdateGameToMatchSettings))]
    [HarmonyPatch(nameof(IngamePlayerSettings.SetFramerateCap))]
    [HarmonyPostfix]
    private static void Postfix() {
        Application.targetFrameRate = -1;
    }
}
