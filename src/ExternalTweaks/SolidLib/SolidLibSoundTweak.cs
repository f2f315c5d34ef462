/*
 * After the sound manager starts, removes only the prefix owned by solidlib from
 * PlayRandomOutsideMusic, leaving other patches on that method in place.
 */
using HarmonyLib;
using NicheTweaks.Utils;

namespace NicheTweaks.ExternalTweaks.SolidLib {

    internal static class SolidLibSoundTweak {

        [HarmonyPatch(typeof(SoundManager), "Start")]
        [HarmonyPostfix]
        private static void Postfix(SoundManager __instance) {
            Plugin._harmony.Unpatch(new System.Action<bool>(__instance.PlayRandomOutsideMusic).Method, HarmonyPatchType.Prefix, "solidlib");
            Log.Info("SolidLib outside music error prevented.");
        }
    }
}
