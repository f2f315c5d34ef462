/*
 * When the sound manager starts, takes the first JesterAI that Resources.FindObjectsOfTypeAll
 * returns, which can include inactive objects. It passes that Jester's four sound clips to
 * AudioPrewarmUtils.Prewarm using the sound manager's tempAudio1 source. The count that Prewarm
 * returns is logged.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace NicheTweaks.Tweaks.QoL;

internal static class JesterWarmupTweak {
    /// <summary>
    /// Clip ids handed to the prewarm helper on every call; static, so the set lasts as long as the
    /// process.
    /// </summary>
    private static readonly HashSet<int> prewarmedClipIds = [];

    [HarmonyPatch(typeof(SoundManager), nameof(SoundManager.Start))]
    [HarmonyPostfix]
    private static void Postfix(SoundManager __instance) {
        JesterAI[] jesters = Resources.FindObjectsOfTypeAll<JesterAI>();
        if (jesters.Length == 0) return;

        // Only the first Jester found supplies the clips.
        JesterAI jester = jesters[0];
        AudioSource source = __instance.tempAudio1;
        if (source == null) return;

        AudioClip[] clips = [
            jester.popGoesTheWeaselTheme,
            jester.popUpSFX,
            jester.screamingSFX,
            jester.killPlayerSFX
        ];

        int prewarmedCount = AudioPrewarmUtils.Prewarm(source, clips, prewarmedClipIds);
        Log.Debug($"Prewarmed {prewarmedCount} Jester audio clips.");
    }
}
