/*
 * After each scan node update, blanks the second text and hides the SubTextBox of scan elements
 * whose node subtext is empty, whitespace or exactly "Value: $0". Nodes under a KeyItem, inactive
 * elements and elements with fewer than two texts are skipped.
 */
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD
{
    internal static class EmptyScanNodeSubtextTweak
    {
        [HarmonyPatch(typeof(HUDManager), nameof(HUDManager.UpdateScanNodes))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            foreach (var kvp in __instance.scanNodes)
            {
                if (kvp.Key == null || kvp.Value == null || !kvp.Key.gameObject.activeSelf || kvp.Value.GetComponentInParent<KeyItem>() != null)
                    continue;

                TextMeshProUGUI[] texts = kvp.Key.GetComponentsInChildren<TextMeshProUGUI>();
                if (texts.Length < 2)
                    continue;

                bool hideSubtext = kvp.Value.subText == "Value: $0" || string.IsNullOrWhiteSpace(kvp.Value.subText);
                if (hideSubtext)
                    texts[1].text = string.Empty;

                // The box is re-enabled whenever the subtext is kept.
                Transform? subTextBox = texts[1].transform.parent.Find("SubTextBox");
                if (subTextBox != null)
                    subTextBox.gameObject.SetActive(!hideSubtext);
            }
        }
    }
}
