/*
 * Hides the LAN and join buttons when the main menu starts and closes the gap they leave.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(MenuManager))]
internal static class JoinButtonHideTweak
{
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    private static void Postfix()
    {
        MainMenuButtonLayout.Hide("StartLAN", "JoinACrew");
    }
}
