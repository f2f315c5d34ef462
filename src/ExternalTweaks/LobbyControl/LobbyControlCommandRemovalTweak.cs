/*
 * After the terminal starts, finds the node shown for the "other" keyword and strips
 * LobbyControl's lobby-command help block from its display text.
 */
using HarmonyLib;

namespace NicheTweaks.ExternalTweaks.LobbyControl
{
    [HarmonyPatch(typeof(Terminal))]
    internal static class LobbyControlCommandRemovalTweak
    {
        private const string LobbyControlTerminalText = "\n\n>LOBBY [command] (lobby name)\ntype lobby help for more info.\n\n";

        [HarmonyPatch(nameof(Terminal.Start))]
        [HarmonyPostfix]
        private static void RemoveLobbyControlTerminalText(Terminal __instance)
        {
            TerminalNode? otherKeywordNode = null;

            foreach (var keyword in __instance.terminalNodes.allKeywords)
            {
                // Only the first keyword named "other" is used.
                if (keyword.word == "other")
                {
                    otherKeywordNode = keyword.specialKeywordResult;
                    break;
                }
            }

            // If there is no such keyword or it has no result node, the terminal is left
            // untouched.
            if (otherKeywordNode == null) return;

            // Trimming and then appending two newlines normalises the ending whether or not the
            // block was present. For example, text ending "X\n\n\n" ends as "X\n\n".
            otherKeywordNode.displayText = otherKeywordNode.displayText.Replace(LobbyControlTerminalText, "").TrimEnd() + "\n\n";
        }
    }
}
