/*
 * Each frame for the local player, disables the body model and turns off LOD1 shadows while a
 * light is on, and restores both otherwise. A light counts as on for the local flashlight, a held
 * flashlight in use or a lit helmet light, but never while emoting. Nothing happens when the
 * first-person view key is set.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine.Rendering;

namespace NicheTweaks.Tweaks.Visuals.PlayerSelfShadow
{
    [HarmonyPatch(typeof(PlayerControllerB))]
    internal static class PlayerShadowDisableTweak
    {
        [HarmonyPatch(nameof(PlayerControllerB.Update))]
        [HarmonyPostfix]
        static void UpdatePostfix(PlayerControllerB __instance)
        {
            if (!__instance.IsOwner || Keys.HasFirstPersonView)
                return;

            bool isLightActive = !TooManyEmotesShadowCompat.LocalPlayerIsEmoting
                && (Keys.HasLocalFlashlight && LocalFlashlightShadowCompat.IsLocalFlashlightOn()
                    || __instance.currentlyHeldObjectServer is FlashlightItem flashlight && flashlight.isBeingUsed
                    || __instance.helmetLight != null && __instance.helmetLight.enabled);

            __instance.thisPlayerModel.enabled = !isLightActive;
            __instance.thisPlayerModelLOD1.shadowCastingMode = isLightActive
                ? ShadowCastingMode.Off
                : ShadowCastingMode.On;
        }
    }
}
