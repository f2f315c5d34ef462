/*
 * Recolours the leave-game confirmation panel's own image and its two Quit selection highlights
 * with one shared semi-transparent colour when the quick menu starts.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(QuickMenuManager))]
internal static class QuitGameHighlightColourTweak
{
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    private static void Postfix(QuickMenuManager __instance)
    {
        var highlightColour = new Color(1f, 0.431f, 0f, 0.49f);
        var quitPanel = __instance.leaveGameConfirmPanel.transform;
        var highlightPaths = new[]
        {
            string.Empty,
            "Quit (1)/SelectionHighlight",
            "Quit (2)/SelectionHighlight"
        };
        foreach (var path in highlightPaths)
        {
            // The empty path stands for the panel itself; paths that are not found or have no
            // Image are skipped.
            var target = path.Length == 0 ? quitPanel : quitPanel.Find(path);
            if (target != null && target.TryGetComponent(out Image image))
                image.color = highlightColour;
        }
    }
}
