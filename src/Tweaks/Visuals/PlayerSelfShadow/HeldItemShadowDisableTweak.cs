/*
 * Turns off shadow casting on the local player's items while a light they carry is on, and puts
 * the original modes back when the light goes off or an item lands. Patches on grab, equip,
 * flashlight switch and discard all lead into EquipItemPostfix. That method stores each changed
 * renderer's earlier mode in Items, and Restore uses that record. An item has an entry only while
 * its shadows are switched off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using HarmonyLib;
using GameNetcodeStuff;
using NicheTweaks.Utils;
using Object = UnityEngine.Object;
using LocalFlashlightShadow = NicheTweaks.Tweaks.Visuals.PlayerSelfShadow.LocalFlashlightShadowCompat;
using TooManyEmotesShadow = NicheTweaks.Tweaks.Visuals.PlayerSelfShadow.TooManyEmotesShadowCompat;


namespace NicheTweaks.Tweaks.Visuals.PlayerSelfShadow;


internal static class HeldItemShadowDisableTweak {
  /// <summary>
  /// For each item, the renderers this code set to Off and the mode each had before, which Restore
  /// writes back.
  /// </summary>
  internal static readonly Dictionary<GrabbableObject, List<(Renderer Renderer, ShadowCastingMode Mode)>> Items = new();


  [HarmonyPatch(typeof(GrabbableObject), nameof(GrabbableObject.DiscardItem))]
  [HarmonyPatch(typeof(GrabbableObject), nameof(GrabbableObject.OnHitGround))]
  [HarmonyPostfix]
  private static void OnHitGroundPostfix(GrabbableObject __instance) {
    // DiscardItem also calls this, but modes are restored only once the item has hit the ground.
    if (__instance.hasHitGround) Restore(__instance);
  }


  [HarmonyPatch(typeof(FlashlightItem), nameof(FlashlightItem.SwitchFlashlight))]
  [HarmonyPatch(typeof(FlashlightItem), nameof(FlashlightItem.EquipItem))]
  [HarmonyPostfix]
  private static void SwitchFlashlightPostfix(FlashlightItem __instance) {
    PlayerControllerB? player = __instance.playerHeldBy;
    // Only the owner re-evaluates, because the light state being checked belongs to the local
    // player.
    if (player != null && player.IsOwner) RefreshHeldItems(player);
  }


  /// <summary>
  /// Dropping a flashlight can change the light state, so every item in the local player's slots is
  /// checked again.
  /// </summary>
  [HarmonyPatch(typeof(FlashlightItem), nameof(GrabbableObject.DiscardItem))]
  [HarmonyPostfix]
  private static void DiscardItemPostfix() {
    GameNetworkManager? gameNetworkManager = GameNetworkManager.Instance;
    if (gameNetworkManager != null) RefreshHeldItems(gameNetworkManager.localPlayerController);
  }


  internal static void RefreshHeldItems(PlayerControllerB player) {
    if (player == null || player.ItemSlots == null) return;
    for (int slotIndex = 0; slotIndex < player.ItemSlots.Length; slotIndex++) {
      GrabbableObject item = player.ItemSlots[slotIndex];
      if (item == null) continue;
      EquipItemPostfix(item);
    }
  }


  [HarmonyPatch(typeof(GrabbableObject), nameof(GrabbableObject.GrabItem))]
  [HarmonyPatch(typeof(GrabbableObject), nameof(GrabbableObject.EquipItem))]
  [HarmonyPostfix]
  private static void EquipItemPostfix(GrabbableObject __instance) {
    // An item that is no longer held keeps its record until it has hit the ground.
    if (!__instance.isHeld) {
      if (__instance.hasHitGround) Restore(__instance);
      return;
    }
    PlayerControllerB? player = __instance.playerHeldBy;
    if (player == null || !player.IsOwner) return;
    // Shadows go off only while the player is not emoting and one of three lights is on: the
    // local-flashlight light, a held flashlight in use, or the helmet light.
    bool shouldDisable = !TooManyEmotesShadow.LocalPlayerIsEmoting
      && ((Keys.HasLocalFlashlight && LocalFlashlightShadow.IsLocalFlashlightOn())
      || (player.currentlyHeldObjectServer is FlashlightItem heldFlashlight && heldFlashlight != null && heldFlashlight.isBeingUsed)
      || (player.helmetLight != null && player.helmetLight.enabled));
    if (shouldDisable) {
      // For an item that is already recorded, returning early keeps the saved modes from being
      // overwritten with Off.
      if (Items.ContainsKey(__instance)) return;
      Renderer[] renderers = __instance.GetComponentsInChildren<Renderer>(true);
      var heldRenderers = new List<(Renderer Renderer, ShadowCastingMode Mode)>(renderers.Length);
      for (int rendererIndex = 0; rendererIndex < renderers.Length; rendererIndex++) {
        Renderer renderer = renderers[rendererIndex];
        if (renderer is not MeshRenderer && renderer is not SkinnedMeshRenderer) continue;
        ShadowCastingMode mode = renderer.shadowCastingMode;
        // Renderers that are already Off are not recorded, so Restore never touches them.
        if (mode == ShadowCastingMode.Off) continue;
        heldRenderers.Add((renderer, mode));
        renderer.shadowCastingMode = ShadowCastingMode.Off;
      }
      if (heldRenderers.Count > 0) Items[__instance] = heldRenderers;
      return;
    }
    Restore(__instance);
  }


  internal static void Restore(GrabbableObject item) {
    // Remove both looks up and clears the record; renderers destroyed since then compare equal to
    // null and are skipped.
    if (!Items.Remove(item, out var renderers)) return;
    foreach ((Renderer renderer, ShadowCastingMode prevShadowCastingMode) in renderers) {
      if (renderer == null) continue;
      renderer.shadowCastingMode = prevShadowCastingMode;
    }
  }
}
