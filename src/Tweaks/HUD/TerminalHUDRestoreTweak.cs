/*
 * Reactivates each HUD object that TerminalHUDHideTweak hid when the terminal is quit, skipping
 * destroyed ones, then empties the set for the next use.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(Terminal))]
internal static class TerminalHUDRestoreTweak
{
    [HarmonyPatch("QuitTerminal")]
    [HarmonyPostfix]
    internal static void Postfix()
    {
        foreach (var currentObject in TerminalHUDHideTweak.HiddenObjects)
        {
            if (currentObject != null)
                currentObject.SetActive(true);
        }

        TerminalHUDHideTweak.HiddenObjects.Clear();
    }
}
