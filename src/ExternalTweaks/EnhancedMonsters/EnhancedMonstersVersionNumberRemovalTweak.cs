/*
 * After the main menu starts, removes the Enhanced Monsters version line from the menu's
 * version-number text and leaves the rest of the text as it was.
 */
using HarmonyLib;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EnhancedMonsters
{
    [HarmonyPatch(typeof(MenuManager))]
    internal static class EnhancedMonstersVersionNumberRemovalTweak
    {
        /// <summary>
        /// Matches an optional carriage return, a newline, then a 75%-size tag holding "Enhanced
        /// Monsters v" followed by anything up to the next '&lt;'. For example,
        /// "v50\n&lt;size=75%&gt;Enhanced Monsters v1.2&lt;/size&gt;" becomes "v50".
        /// </summary>
        private static readonly Regex EnhancedMonstersVersionLine = new(
            @"\r?\n<size=75%>Enhanced Monsters v[^<]+</size>",
            RegexOptions.CultureInvariant);

        [HarmonyPatch(nameof(MenuManager.Start))]
        [HarmonyPostfix]
        private static void OnStart(MenuManager __instance)
        {
            var versionNumberText = __instance.versionNumberText;

            if (versionNumberText == null || string.IsNullOrEmpty(versionNumberText.text))
                return;

            var originalText = versionNumberText.text;
            var updatedText = EnhancedMonstersVersionLine.Replace(originalText, string.Empty);

            // When nothing matched, the text is not reassigned.
            if (updatedText == originalText)
                return;

            versionNumberText.text = updatedText;
        }
    }
}
