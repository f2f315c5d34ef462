/*
 * Loads the lightning border prefab from its asset bundle once, when the HUD first starts, and
 * enlarges it by 1.2 times. ItemLightningBorderTweak reads Prefab and copies that scale onto every
 * clone.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(HUDManager))]
internal static class ItemLightningBorderSetup
{
    private static bool attemptedLoad;
    internal static GameObject Prefab;

    /// <summary>
    /// High priority makes this postfix run before default-priority HUDManager.Start postfixes, so
    /// Prefab is ready before the border tweak first refreshes.
    /// </summary>
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    [HarmonyPriority(Priority.High)]
    private static void StartPostfix()
    {
        if (attemptedLoad)
            return;
        // This is set before loading, so a failed load is never retried; Prefab then stays null
        // and the border tweak draws nothing.
        attemptedLoad = true;
        const string assetBundleName = "lightningborderassets";
        const string prefabPath =
            "Assets/LethalCompany/Mods/plugins/NicheTweaks/LightningBorder/LightningBorder.prefab";
        if (!AssetBundleUtils.TryLoadAsset(assetBundleName, prefabPath, out Prefab, out var failure))
            Log.Error("Lightning border prefab missing from asset bundle at " + failure + ".");
        else if (Prefab != null && Prefab.TryGetComponent(out RectTransform rect))
            rect.localScale *= 1.2f;
    }
}
