/*
 * Sets the colour of the leave-game clarification text once the quick menu has started.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(QuickMenuManager))]
internal static class QuitGameTextColourTweak
{
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    private static void Postfix(QuickMenuManager __instance)
    {
        __instance.leaveGameClarificationText.color = new Color(1f, 0.5647f, 0f, 1f);
    }
}
