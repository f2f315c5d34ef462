/*
 * After the HUD starts, deactivates every child of the chat text's parent, including the chat text
 * itself, which hides the chat box.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class ChatHUDHideTweak
    {
        [HarmonyPatch(nameof(HUDManager.Start))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            Transform transform = __instance.chatText.transform.parent;
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(value: false);
        }
    }
}
