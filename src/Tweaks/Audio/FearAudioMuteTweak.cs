/*
 * Replaces the sound manager's fear audio update. All four fear sources are muted and stopped, and
 * returning false means the game's own method body never runs.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.Audio {

    internal static class FearAudioMuteTweak {

        [HarmonyPatch(typeof(SoundManager), nameof(SoundManager.SetFearAudio))]
        [HarmonyPrefix]
        private static bool Prefix(SoundManager __instance) {
            Stop(__instance.highAction1);
            Stop(__instance.highAction2);
            Stop(__instance.heartbeatSFX);
            Stop(__instance.lowAction);
            return false;
        }

        private static void Stop(AudioSource audioSource) {
            if (audioSource == null) return;
            audioSource.volume = 0f;
            audioSource.Stop();
        }
    }
}
