/*
 * Prewarms the ambient music once the sound manager starts. The postfix copies the daytime clips
 * and then the evening clips into one array, and passes that array to the prewarm helper along
 * with the music source and a set of clip ids kept across starts. It then logs the count the
 * helper returns.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.QoL
{
    internal static class AmbientMusicPrewarmTweak
    {
        /// <summary>
        /// Static, so the same set of ids reaches every prewarm call for the life of the process.
        /// </summary>
        private static readonly HashSet<int> prewarmedClipIds = [];

        [HarmonyPatch(typeof(SoundManager), nameof(SoundManager.Start))]
        [HarmonyPostfix]
        static void Postfix(SoundManager __instance)
        {
            AudioSource musicSource = __instance.musicSource;

            if (musicSource == null)
            {
                Log.Error("Ambient music warmup skipped because music source was not ready.");
                return;
            }

            AudioClip[] daytimeMusic = __instance.DaytimeMusic;
            AudioClip[] eveningMusic = __instance.EveningMusic;
            int totalLength = 0;
            AudioClip[] clips = new AudioClip[daytimeMusic.Length + eveningMusic.Length];

            daytimeMusic.AsSpan().CopyTo(clips.AsSpan(totalLength, daytimeMusic.Length));
            totalLength += daytimeMusic.Length;

            eveningMusic.AsSpan().CopyTo(clips.AsSpan(totalLength, eveningMusic.Length));
            totalLength += eveningMusic.Length;

            int prewarmed = AudioPrewarmUtils.Prewarm(musicSource, clips, prewarmedClipIds);

            Log.Debug($"Prewarmed {prewarmed} ambient music clips.");
        }
    }
}
