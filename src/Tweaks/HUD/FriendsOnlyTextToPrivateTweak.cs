/*
 * After the host button is clicked, finds the Private option's label by its scene path and sets
 * its text to "Private"; nothing changes if the object or its TextMeshProUGUI is missing.
 */
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(MenuManager))]
    internal static class FriendsOnlyTextToPrivateTweak
    {
        [HarmonyPatch(nameof(MenuManager.ClickHostButton))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            GameObject? textObj = GameObject.Find("Canvas/MenuContainer/LobbyHostSettings/HostSettingsContainer/LobbyHostOptions/OptionsNormal/Private/Text (TMP)");
            if (textObj != null && textObj.TryGetComponent(out TextMeshProUGUI text))
                text.text = "Private";
        }
    }
}
