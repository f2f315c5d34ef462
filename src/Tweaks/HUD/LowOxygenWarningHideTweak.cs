/*
 * Removes the alert sound and the "Oxygen critically low!" status message from the player's
 * underwater filter update by cutting those calls out of its IL.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD;

internal static class LowOxygenWarningHideTweak
{
    [HarmonyPatch(typeof(PlayerControllerB), "SetFaceUnderwaterFilters")]
    [HarmonyTranspiler]
    private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
    {
        var matcher = new CodeMatcher(instructions);
        // This matches the eight instructions that play the alert clip and then show the message;
        // MatchForward leaves the position on the first of them.
        matcher.MatchForward(false,
            new CodeMatch(OpCodes.Call, AccessTools.PropertyGetter(typeof(HUDManager), nameof(HUDManager.Instance))),
            new CodeMatch(OpCodes.Ldfld, AccessTools.Field(typeof(HUDManager), nameof(HUDManager.UIAudio))),
            new CodeMatch(OpCodes.Call,
                AccessTools.PropertyGetter(typeof(StartOfRound), nameof(StartOfRound.Instance))),
            new CodeMatch(OpCodes.Ldfld, AccessTools.Field(typeof(StartOfRound), nameof(StartOfRound.HUDSystemAlertSFX))),
            new CodeMatch(OpCodes.Callvirt,
                AccessTools.Method(typeof(AudioSource), nameof(AudioSource.PlayOneShot), new[] { typeof(AudioClip) })),
            new CodeMatch(OpCodes.Call, AccessTools.PropertyGetter(typeof(HUDManager), nameof(HUDManager.Instance))),
            new CodeMatch(OpCodes.Ldstr, "Oxygen critically low!"),
            new CodeMatch(OpCodes.Callvirt,
                AccessTools.Method(typeof(HUDManager), nameof(HUDManager.DisplayStatusEffect),
                    new[] { typeof(string) })));
        // If the sequence is not found, an error is logged and the method is left unchanged.
        if (!matcher.IsValid)
        {
            Log.Error("Low oxygen warning patch failed.");
            return matcher.InstructionEnumeration();
        }

        // InstructionAt counts from the match start, so index 8 is the instruction right after the
        // match and index 5 loads HUDManager.Instance for the message. Its labels move forward so
        // any branch to the message lands past the removed code, and then all eight instructions
        // are deleted.
        var returnInstruction = matcher.InstructionAt(8);
        returnInstruction.labels.AddRange(matcher.InstructionAt(5).labels);
        matcher.InstructionAt(5).labels.Clear();
        matcher.RemoveInstructions(8);
        return matcher.InstructionEnumeration();
    }
}
