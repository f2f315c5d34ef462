/*
 * After any network object runs its post-spawn step, deactivates that object's GameObject if its
 * name is exactly "ATM(Clone)", logging each time it does so.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using Unity.Netcode;

namespace NicheTweaks.ExternalTweaks.LethalCasino
{
    internal static class LethalCasinoATMTweak
    {
        [HarmonyPatch(typeof(NetworkObject), nameof(NetworkObject.InvokeBehaviourNetworkPostSpawn))]
        [HarmonyPostfix]
        private static void Postfix(NetworkObject __instance)
        {
            if (__instance.gameObject.name != "ATM(Clone)") return;

            __instance.gameObject.SetActive(false);

            Log.Info("LethalCasino ATM disabled.");
        }
    }
}
