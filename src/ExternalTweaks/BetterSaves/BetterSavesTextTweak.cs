using HarmonyLib;
using TMPro;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.BetterSaves
{
    /// <summary>
    /// Renames BetterSaves' label on the create a lobby screen from "BetterSaves" to "Save Files".
    /// </summary>
    internal static class BetterSavesTextTweak
    {
        [HarmonyPatch(typeof(SaveFileUISlot), nameof(SaveFileUISlot.OnEnable))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            // Only the host settings panel is searched. If it is missing or inactive, nothing changes.
            var hostSettings = GameObject.Find("Canvas/MenuContainer/LobbyHostSettings");
            if (hostSettings == null) return;

            foreach (var text in hostSettings.GetComponentsInChildren<TMP_Text>())
            {
                if (text.text == "BetterSaves") text.text = "Save Files";
            }
        }
    }
}
