/*
 * Returning false from this prefix skips the sound manager's ears-ringing method entirely.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.Audio {

    internal static class RingingEarsAudioSilencerTweak {

        [HarmonyPatch(typeof(SoundManager), nameof(SoundManager.SetEarsRinging))]
        [HarmonyPrefix]
        private static bool Prefix() {
            return false;
        }
    }
}
