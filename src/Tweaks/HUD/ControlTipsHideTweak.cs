/*
 * After the HUD starts, makes every control tip line invisible and non-interactive through a
 * CanvasGroup, adding one where it is missing; the objects stay active and their text is left as
 * it is.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class ControlTipsHideTweak
    {
        [HarmonyPatch(nameof(HUDManager.Start))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            foreach (var controlTip in __instance.controlTipLines)
            {
                if (!controlTip.TryGetComponent(out CanvasGroup cg))
                    cg = controlTip.gameObject.AddComponent<CanvasGroup>();

                cg.alpha = 0f;
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
        }
    }
}
