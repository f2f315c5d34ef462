using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Rendering;
using FirstPersonView;
using NicheTweaks.Utils;
using LocalFlashlightShadow = NicheTweaks.Tweaks.Visuals.PlayerSelfShadow.LocalFlashlightShadowCompat;
using TooManyEmotesShadow = NicheTweaks.Tweaks.Visuals.PlayerSelfShadow.TooManyEmotesShadowCompat;


namespace NicheTweaks.Tweaks.Visuals.PlayerSelfShadow;


[HarmonyPatch(typeof(PlayerControllerB))]
internal static class FirstPersonViewShadowCompat {
  [HarmonyPatch("LateUpdate")]
  [HarmonyAfter("com.seeya.firstpersonview")]
  [HarmonyPriority(Priority.Last)] ///         We want FPV's enabling/disabling to run first, then we can decide shadows fresh afterward.
  [HarmonyPostfix]
  private static void LateUpdatePostfix(PlayerControllerB __instance) {
    if (!__instance.IsOwner) return;
    bool emoteActive = TooManyEmotesShadow.LocalPlayerIsEmoting;
    bool shadowOnly = !emoteActive
      && ((Keys.HasLocalFlashlight && LocalFlashlightShadow.IsLocalFlashlightOn())
      || ((__instance.currentlyHeldObjectServer as FlashlightItem)?.isBeingUsed ?? false)
      || (__instance.helmetLight != null && __instance.helmetLight.enabled));
    // While the local body is shown, the model stays enabled and only its shadow mode and shadow
    // proxy are switched.
    if (LocalBodyViewController.LocalBodyShown) {
      __instance.thisPlayerModel.enabled = true;
      __instance.thisPlayerModel.shadowCastingMode = shadowOnly ? ShadowCastingMode.Off : ShadowCastingMode.On;
      if (LocalBodyViewController.States.TryGetValue(__instance.GetInstanceID(), out LocalBodyState? bodyState) && bodyState.ShadowProxy != null) {
        bodyState.ShadowProxy.enabled = !shadowOnly;
      }
      return;
    }
    ///       FPV hides the model renderer whenever the player isn't in first-person, but we still want a shadow-only model.
    __instance.thisPlayerModel.enabled = !shadowOnly;
    // With that flag set and LOD1 on layer 5, LOD1 is hidden but always casts shadows, whatever
    // shadowOnly is.
    if (Keys.HasTooManyEmotes && __instance.thisPlayerModelLOD1.gameObject.layer == 5) {
      ///     TooManyEmotes reflects a player's model onto their LOD1 as a distracting hologram, so disable this.
      __instance.thisPlayerModelLOD1.enabled = false;
      __instance.thisPlayerModelLOD1.shadowCastingMode = ShadowCastingMode.ShadowsOnly;
    } else __instance.thisPlayerModelLOD1.shadowCastingMode = shadowOnly ? ShadowCastingMode.Off : ShadowCastingMode.On;
  }
}
