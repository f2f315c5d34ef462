/*
 * When the quick menu starts, hides the invite friends text and deactivates every Transform named
 * "InvitePlayers" in loaded scenes, inactive objects included, so the invite option is gone.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD
{
    internal static class InviteFriendsButtonHideTweak
    {
        [HarmonyPatch(typeof(QuickMenuManager), nameof(QuickMenuManager.Start))]
        [HarmonyPostfix]
        private static void Postfix(QuickMenuManager __instance)
        {
            if (__instance.inviteFriendsTextAlpha != null)
                __instance.inviteFriendsTextAlpha.gameObject.SetActive(value: false);

            // FindObjectsInactive.Include also returns objects that are currently disabled.
            foreach (Transform transform in Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            {
                if (transform.name == "InvitePlayers")
                    transform.gameObject.SetActive(value: false);
            }
        }
    }
}
