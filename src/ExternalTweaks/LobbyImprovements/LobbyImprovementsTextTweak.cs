/*
 * Each time a save-file slot is enabled, looks up LobbyImprovements' host-panel name label by
 * scene path and sets its text to "Lobby".
 */
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.LobbyImprovements
{
    internal static class LobbyImprovementsTextTweak
    {
        [HarmonyPatch(typeof(SaveFileUISlot), nameof(SaveFileUISlot.OnEnable))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            var enterAName = GameObject.Find("Canvas/MenuContainer/LobbyHostSettings/LIPanel_Host/EnterAName");

            // If the object is missing or inactive, or it has no TextMeshPro component, nothing
            // changes.
            if (enterAName != null && enterAName.TryGetComponent<TextMeshProUGUI>(out var text))
            {
                text.text = "Lobby";
            }
        }
    }
}
