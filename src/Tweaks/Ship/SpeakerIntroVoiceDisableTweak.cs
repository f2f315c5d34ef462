/*
 * Silences the ship's intro speaker voice by clearing its clip when the round manager starts.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class SpeakerIntroVoiceDisableTweak
    {
        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
        [HarmonyPostfix]
        static void Postfix(StartOfRound __instance)
        {
            __instance.shipIntroSpeechSFX = null;
        }
    }
}
