/*
 * Raises the dropship's twelve-item order cap to a configured limit. A Terminal.Start postfix
 * rewrites the shop text. Three transpilers swap the cap in quantity parsing, in the purchase
 * check and in the two server order paths. Each transpiler finds its target by an instruction
 * pattern and changes only the first match, or logs an error and returns the code unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using HarmonyLib;
using UnityEngine;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Ship
{
    [HarmonyPatch(typeof(Terminal))]
    internal static class DropshipItemLimitTweak
    {
        [HarmonyPatch(nameof(Terminal.Start))]
        [HarmonyPostfix]
        static void StartPostfix(Terminal __instance)
        {
            // The count check keeps the index of the fifth special node in range.
            if (__instance.terminalNodes != null && __instance.terminalNodes.specialNodes.Count > 4)
            {
                TerminalNode terminalNode = __instance.terminalNodes.specialNodes[4];
                int itemLimit = ConfigManager.DropshipItemLimit.Value;

                // Also covers a configured limit of 12, which matches here before the 12-item
                // replace is tried.
                if (terminalNode.displayText.Contains($"{itemLimit} items"))
                    return;

                if (terminalNode.displayText.Contains("12 items"))
                {
                    terminalNode.displayText = terminalNode.displayText.Replace("12 items", $"{itemLimit} items");
                    return;
                }
            }

            // Reached when the node is missing or its text holds neither count.
            Log.Error("Dropship item limit text could not be updated.");
        }

        [HarmonyPatch(nameof(Terminal.ParsePlayerSentence))]
        [HarmonyTranspiler]
        static IEnumerable<CodeInstruction> ParsePlayerSentenceTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> code = [.. instructions];

            for (int i = 3; i < code.Count; i++)
            {
                // Matches Mathf.Clamp(int.Parse(text), 0, 10): the parse call, then constants 0
                // and 10, right before the clamp.
                if (!code[i].Calls(AccessTools.Method(typeof(Mathf), nameof(Mathf.Clamp), [typeof(int), typeof(int), typeof(int)]))
                    || !code[i - 3].Calls(AccessTools.Method(typeof(int), nameof(int.Parse), [typeof(string)]))
                    || !code[i - 2].LoadsConstant(0)
                    || !code[i - 1].LoadsConstant(10))
                {
                    continue;
                }

                // The maximum may have been loaded with a short constant opcode, so both opcode
                // and operand are set. With a limit of 30, a typed quantity of 25 is then clamped
                // to 25 instead of 10.
                code[i - 1].opcode = OpCodes.Ldc_I4;
                code[i - 1].operand = ConfigManager.DropshipItemLimit.Value;

                return code;
            }

            Log.Error("Dropship terminal quantity limit could not be changed.");
            return code;
        }

        [HarmonyPatch(nameof(Terminal.LoadNewNodeIfAffordable))]
        [HarmonyTranspiler]
        static IEnumerable<CodeInstruction> LoadNewNodeIfAffordableTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> code = [.. instructions];
            int intBranchIndex = -1;
            int floatBranchIndex = -1;

            // Only the first int 12 and the first float 12 are kept, and both must be found before
            // anything changes.
            for (int i = 0; i < code.Count; i++)
            {
                if (intBranchIndex < 0 && code[i].LoadsConstant(12))
                    intBranchIndex = i;
                else if (floatBranchIndex < 0 && code[i].LoadsConstant(12f))
                    floatBranchIndex = i;
            }

            if (intBranchIndex < 0 || floatBranchIndex < 0)
            {
                Log.Error("Dropship order limit could not be changed.");
                return code;
            }

            code[intBranchIndex].opcode = OpCodes.Ldc_I4;
            code[intBranchIndex].operand = ConfigManager.DropshipItemLimit.Value;
            // The float constant needs Ldc_R4 with a float operand so the loaded value keeps the
            // float type.
            code[floatBranchIndex].opcode = OpCodes.Ldc_R4;
            code[floatBranchIndex].operand = (float)ConfigManager.DropshipItemLimit.Value;

            return code;
        }

        [HarmonyPatch(nameof(Terminal.SyncBoughtItemsWithServer))]
        [HarmonyPatch(nameof(Terminal.BuyItemsServerRpc))]
        [HarmonyTranspiler]
        static IEnumerable<CodeInstruction> NetworkOrderTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> code = [.. instructions];

            for (int i = 1; i < code.Count; i++)
            {
                // Matches 12 right after an array length, either Ldlen alone or Ldlen followed by
                // Conv_I4, as when an array's length is compared with the cap.
                if ((code[i - 1].opcode != OpCodes.Ldlen && !(i > 1 && code[i - 1].opcode == OpCodes.Conv_I4 && code[i - 2].opcode == OpCodes.Ldlen))
                    || !code[i].LoadsConstant(12))
                {
                    continue;
                }

                code[i].opcode = OpCodes.Ldc_I4;
                code[i].operand = ConfigManager.DropshipItemLimit.Value;

                return code;
            }

            Log.Error("Dropship multiplayer order limit could not be changed.");
            return code;
        }
    }
}
