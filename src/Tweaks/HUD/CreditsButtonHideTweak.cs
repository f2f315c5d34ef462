/*
 * When the main menu starts, passes "Credits" to MainMenuButtonLayout.Hide to hide that menu
 * button.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(MenuManager))]
    internal static class CreditsButtonHideTweak
    {
        [HarmonyPatch(nameof(MenuManager.Start))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            MainMenuButtonLayout.Hide("Credits");
        }
    }
}
