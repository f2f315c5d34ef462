/*
 * After any entrance teleport, stops the static electricity sound of the first StormyWeather found
 * in the scene if it is playing. If there is no storm or no particle object, nothing happens.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.Audio {

    internal static class LightningStaticAudioTweak {

        [HarmonyPatch(typeof(EntranceTeleport), nameof(EntranceTeleport.TeleportPlayer))]
        [HarmonyPostfix]
        private static void Postfix() {
            StormyWeather stormyWeather = Object.FindFirstObjectByType<StormyWeather>();
            if (stormyWeather == null || stormyWeather.staticElectricityParticle == null) return;
            AudioSource audioSource = stormyWeather.staticElectricityParticle.GetComponent<AudioSource>();
            if (audioSource != null && audioSource.isPlaying) audioSource.Stop();
        }
    }
}
