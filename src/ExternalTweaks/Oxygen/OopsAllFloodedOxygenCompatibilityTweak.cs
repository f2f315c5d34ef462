/*
 * When an item named OxyBoost is emitting gas and was last held by the local player who is
 * underwater, this postfix to its per-frame update refills that player's sprint meter. It also
 * clears exhaustion once the meter passes 0.2.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.Oxygen {

    internal static class OopsAllFloodedOxygenCompatibilityTweak {

        private static int oxyBoostLoggingId;

        [HarmonyPatch(typeof(TetraChemicalItem), nameof(TetraChemicalItem.Update))]
        [HarmonyPostfix]
        private static void TetraChemicalItemUpdatePostfix(TetraChemicalItem __instance) {
            if (__instance.itemProperties.itemName != "OxyBoost" || !__instance.emittingGas || __instance.previousPlayerHeldBy != GameNetworkManager.Instance.localPlayerController || !__instance.previousPlayerHeldBy.isUnderwater) return;
            // The stored instance id means the message is logged once per item, and again only
            // when a different item becomes active.
            if (oxyBoostLoggingId != __instance.GetInstanceID()) {
                oxyBoostLoggingId = __instance.GetInstanceID();
                Log.Info("OxyBoost underwater stamina recovery active.");
            }
            // The meter gains 0.1 per second of frame time, so an empty meter reaches 1 after ten
            // seconds held underwater, and it is capped at 1.25.
            __instance.previousPlayerHeldBy.sprintMeter = Mathf.Clamp(__instance.previousPlayerHeldBy.sprintMeter + Time.deltaTime * 0.1f, 0f, 1.25f);
            if (__instance.previousPlayerHeldBy.sprintMeter > 0.2f) __instance.previousPlayerHeldBy.isExhausted = false;
        }
    }
}
