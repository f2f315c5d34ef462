/*
 * Refreshes voice chat once per landing. SetShipReadyToLand clears refreshedThisLanding, and the
 * postfix wraps the openingDoorsSequence coroutine so that a check follows each of its steps. The
 * first step reached outside the ship phase, while no new level is loading, refreshes player voice
 * playback and effects. On the host, it also restarts Dissonance over one frame and reapplies the
 * microphone settings.
 */
using System.Collections;
using Dissonance;
using HarmonyLib;
using NicheTweaks.Utils;
using Unity.Netcode;
using UnityEngine;

namespace NicheTweaks.Tweaks.QoL
{
    [HarmonyPatch(typeof(StartOfRound))]
    internal static class VoiceChatLandingRestartTweak
    {
        /// <summary>
        /// Set to true by the first refresh attempt, whether it succeeds or not, and cleared only
        /// when the ship is readied to land.
        /// </summary>
        private static bool refreshedThisLanding;

        [HarmonyPatch(nameof(StartOfRound.SetShipReadyToLand))]
        [HarmonyPostfix]
        private static void SetShipReadyToLandPostfix()
        {
            refreshedThisLanding = false;
        }

        [HarmonyPatch(nameof(StartOfRound.openingDoorsSequence))]
        [HarmonyPostfix]
        private static void OpeningDoorsSequencePostfix(StartOfRound __instance, ref IEnumerator __result)
        {
            __result = RefreshVoiceDuringLanding(__result, __instance);
        }

        private static IEnumerator RefreshVoiceDuringLanding(IEnumerator original, StartOfRound startOfRound)
        {
            while (original.MoveNext())
            {
                // The check runs after the original has advanced a step, before its yielded value
                // is passed on.
                if (!refreshedThisLanding && !startOfRound.inShipPhase && !startOfRound.beganLoadingNewLevel)
                {
                    try
                    {
                        RefreshLandingVoice(startOfRound);
                    }
                    catch (System.Exception exception)
                    {
                        // A failure also counts as done, so the refresh is not retried on each
                        // step of the same landing.
                        refreshedThisLanding = true;
                        Log.Warn($"Voice chat landing refresh failed. {exception}");
                    }
                }

                yield return original.Current;
            }
        }

        private static void RefreshLandingVoice(StartOfRound startOfRound)
        {
            refreshedThisLanding = true;
            startOfRound.RefreshPlayerVoicePlaybackObjects();
            startOfRound.UpdatePlayerVoiceEffects();
            Log.Debug("Player voice playback refreshed during landing.");

            if (!NetworkManager.Singleton.IsHost)
                return;

            DissonanceComms dissonanceComms = startOfRound.voiceChatModule;
            if (dissonanceComms == null)
                return;

            startOfRound.StartCoroutine(RestartVoiceChat(dissonanceComms));
        }

        private static IEnumerator RestartVoiceChat(DissonanceComms dissonanceComms)
        {
            // Turns the comms component off for one frame and then on again.
            dissonanceComms.enabled = false;
            yield return null;
            dissonanceComms.enabled = true;

            string micDevice = IngamePlayerSettings.Instance.settings.micDevice;
            // A blank device name or "LCNoMic" leaves the current microphone name unchanged.
            if (!string.IsNullOrWhiteSpace(micDevice) && micDevice != "LCNoMic")
                dissonanceComms.MicrophoneName = micDevice;

            dissonanceComms.IsMuted = !IngamePlayerSettings.Instance.settings.micEnabled;
            dissonanceComms.ResetMicrophoneCapture();
            Log.Debug("Voice chat restarted after landing.");
        }
    }
}
