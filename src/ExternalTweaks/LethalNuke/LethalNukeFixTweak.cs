/*
 * Before the nuclear bomb's boomasync runs, stops its particle system from looping, clears its
 * stop action and sets its emission rate over time to zero.
 */
using HarmonyLib;
using Lethal_Nuke;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.LethalNuke
{
    internal static class LethalNukeFixTweak
    {
        [HarmonyPatch(typeof(NuclearBomb), "boomasync")]
        [HarmonyPrefix]
        private static void Prefix(NuclearBomb __instance)
        {
            // Particle-system modules are handles onto the live system, so setting properties on
            // these local copies changes the system itself.
            var particleSystemMainModule = __instance.nuclearParticles.main;
            particleSystemMainModule.loop = false;
            particleSystemMainModule.stopAction = UnityEngine.ParticleSystemStopAction.None;

            var particleSystemEmissionModule = __instance.nuclearParticles.emission;
            particleSystemEmissionModule.rateOverTime = 0f;
        }
    }
}
