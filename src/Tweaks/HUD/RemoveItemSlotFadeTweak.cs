/*
 * Deactivates every object named fadeIcon under the inventory canvas group when the HUD starts,
 * inactive ones included, so the slot fade images never show.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD;

internal static class RemoveItemSlotFadeTweak
{
    [HarmonyPatch(typeof(HUDManager), "Start")]
    [HarmonyPostfix]
    private static void Postfix(HUDManager __instance)
    {
        var transforms = __instance.Inventory.canvasGroup.GetComponentsInChildren<Transform>(true);
        for (var i = 0; i < transforms.Length; i++)
            if (transforms[i].name == "fadeIcon")
                transforms[i].gameObject.SetActive(false);
    }
}
