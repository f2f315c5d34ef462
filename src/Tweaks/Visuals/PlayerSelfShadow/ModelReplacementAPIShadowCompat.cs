/*
 * Hides the shadow of a replacement body model for the local player while one of their lights is
 * on. After each body LateUpdate, the shadow object turns off when the local flashlight, a held
 * flashlight in use or an enabled helmet light is on. It stays on while the player is emoting and
 * whenever no light is on.
 */
using HarmonyLib;
using ModelReplacement;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Visuals.PlayerSelfShadow
{
    internal static class ModelReplacementAPIShadowCompat
    {
        [HarmonyPatch(typeof(BodyReplacementBase), nameof(BodyReplacementBase.LateUpdate))]
        [HarmonyPostfix]
        static void LateUpdatePostfix(BodyReplacementBase __instance)
        {
            GameNetcodeStuff.PlayerControllerB player = __instance.controller;

            if (!player.IsOwner)
                return;

            if (__instance.replacementModelShadow == null)
                return;

            bool isLightActive = !TooManyEmotesShadowCompat.LocalPlayerIsEmoting
                && (Keys.HasLocalFlashlight && LocalFlashlightShadowCompat.IsLocalFlashlightOn()
                    || player.currentlyHeldObjectServer is FlashlightItem flashlight && flashlight.isBeingUsed
                    || player.helmetLight != null && player.helmetLight.enabled);

            __instance.replacementModelShadow.SetActive(!isLightActive);
        }
    }
}
