/*
 * Hides parts of the player HUD while the terminal is in use. It records exactly what it hid in
 * HiddenObjects so TerminalHUDRestoreTweak can show those objects again on quitting.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(Terminal))]
internal static class TerminalHUDHideTweak
{
    /// <summary>
    /// Holds only objects this class deactivated; because it is a set, repeats are ignored.
    /// </summary>
    internal static readonly HashSet<GameObject> HiddenObjects = new HashSet<GameObject>();

    [HarmonyPatch("BeginUsingTerminal")]
    [HarmonyPostfix]
    private static void Postfix()
    {
        var hudManager = HUDManager.Instance;
        var objects = new[]
        {
            GameObject.Find("Systems/UI/Canvas/IngamePlayerHUD/PlayerInfo(Clone)"),
            GameObject.Find("Systems/UI/Canvas/IngamePlayerHUD/CompassImage (1)"),
            GameObject.Find("Systems/UI/Canvas/IngamePlayerHUD/BottomLeftCorner/Image"),
            hudManager.chatText.gameObject,
            hudManager.chatTextField.gameObject,
            hudManager.Inventory.canvasGroup.gameObject
        };
        foreach (var currentObject in objects)
        {
            // Missing or already inactive objects are skipped, so the restore never shows
            // something that was hidden before.
            if (currentObject == null || !currentObject.activeSelf)
                continue;
            HiddenObjects.Add(currentObject);
            currentObject.SetActive(false);
        }
    }
}
