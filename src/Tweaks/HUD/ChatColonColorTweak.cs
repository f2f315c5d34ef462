/*
 * Replaces the game's chat message handler: it drops repeats and the local player's own messages,
 * fills name placeholders, balances color tags, wraps the message in fixed colors and rebuilds the
 * chat box from a history of at most four entries. The prefix always returns false, so the game's
 * AddChatMessage never runs.
 */
using System.Text;
using HarmonyLib;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class ChatColonColorTweak
    {
        [HarmonyPatch(nameof(HUDManager.AddChatMessage), new[] { typeof(string), typeof(string), typeof(int), typeof(bool) })]
        [HarmonyPrefix]
        private static bool Prefix(HUDManager __instance, string chatMessage, string? nameOfUserWhoTyped, int playerWhoSent, bool dontRepeat)
        {
            // && binds tighter than ||, so a message is dropped when it repeats the last one with
            // dontRepeat set, or when its sender id equals the local player's client id; dropped
            // messages do not update lastChatMessage.
            if (dontRepeat && __instance.lastChatMessage == chatMessage ||
                (int)GameNetworkManager.Instance.localPlayerController.playerClientId == playerWhoSent)
            {
                return false;
            }

            __instance.lastChatMessage = chatMessage;
            __instance.PingHUDElement(__instance.Chat, 4f, 1f, 0.2f);
            // Removing the oldest entry before adding keeps the history at four or fewer.
            if (__instance.ChatMessageHistory.Count >= 4)
                __instance.ChatMessageHistory.RemoveAt(0);

            StringBuilder stringBuilder = new StringBuilder(chatMessage);
            stringBuilder.Replace("[playerNum0]", StartOfRound.Instance.allPlayerScripts[0].playerUsername);
            stringBuilder.Replace("[playerNum1]", StartOfRound.Instance.allPlayerScripts[1].playerUsername);
            stringBuilder.Replace("[playerNum2]", StartOfRound.Instance.allPlayerScripts[2].playerUsername);
            stringBuilder.Replace("[playerNum3]", StartOfRound.Instance.allPlayerScripts[3].playerUsername);

            string text = stringBuilder.ToString();
            text = NormaliseColorTags(text);

            string formattedMessage = !string.IsNullOrEmpty(nameOfUserWhoTyped) ? "<color=#FF0000>" + nameOfUserWhoTyped + "</color><color=#7069ff>: </color><color=#FFFF00>" + text + "</color>" : "<color=#7069ff>" + text + "</color>";
            __instance.ChatMessageHistory.Add(formattedMessage);
            // The text is rebuilt from empty with each entry preceded by a newline, so it starts
            // with one.
            __instance.chatText.text = "";
            for (int i = 0; i < __instance.ChatMessageHistory.Count; i++)
            {
                __instance.chatText.text = __instance.chatText.text + "\n" + __instance.ChatMessageHistory[i];
            }

            return false;
        }

        private static string NormaliseColorTags(string text)
        {
            // Counts opening color tags that have been copied but not yet closed.
            int unbalancedOpenTags = 0;
            StringBuilder normalised = new StringBuilder(text.Length);

            for (int index = 0; index < text.Length;)
            {
                if (text[index] == '<')
                {
                    // The length check keeps IndexOf's count in range, and a closing tag with no
                    // pending opener is dropped. For example, "a</color><color=red>b" becomes
                    // "a<color=red>b</color>".
                    if (index + 8 <= text.Length &&
                        text.IndexOf("</color>", index, 8, System.StringComparison.OrdinalIgnoreCase) == index)
                    {
                        if (unbalancedOpenTags > 0)
                        {
                            unbalancedOpenTags--;
                            normalised.Append("</color>");
                        }

                        index += 8;
                        continue;
                    }

                    if (index + 7 <= text.Length &&
                        text.IndexOf("<color=", index, 7, System.StringComparison.OrdinalIgnoreCase) == index)
                    {
                        // An opening tag with no later '>' falls through, and its '<' is copied as
                        // plain text.
                        int end = text.IndexOf('>', index);
                        if (end != -1)
                        {
                            unbalancedOpenTags++;
                            normalised.Append(text, index, end - index + 1);
                            index = end + 1;
                            continue;
                        }
                    }
                }

                normalised.Append(text[index]);
                index++;
            }

            for (int i = 0; i < unbalancedOpenTags; i++)
                normalised.Append("</color>");

            return normalised.ToString();
        }
    }
}
