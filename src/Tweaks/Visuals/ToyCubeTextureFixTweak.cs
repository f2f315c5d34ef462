/*
 * When GameNetworkManager starts, loads a replacement material from an asset bundle and assigns it
 * to the first mesh renderer found on the toy cube item's object.
 */
using System;
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;


namespace NicheTweaks.Tweaks.Visuals;


internal static class ToyCubeTextureFixTweak {
  private const string BundleFileName = "toycubefixassets";
  private const string MaterialAssetPath = "Assets/LethalCompany/Mods/plugins/NicheTweaks/ToyCubeMaterialFix/ToyCubeFixed.mat";

  private static Material? fixedToyCubeMaterial;


  [HarmonyPatch(typeof(GameNetworkManager), "Start")]
  [HarmonyPostfix]
  private static void OnGameNetworkManagerStart() {
    // The material is cached after the first successful load; a failed load leaves it null, so the
    // next start tries again.
    if (fixedToyCubeMaterial == null) {
      if (!AssetBundleUtils.TryLoadAsset(BundleFileName, MaterialAssetPath, out fixedToyCubeMaterial, out string bundlePath)) {
        Log.Error($"Toy cube material missing from asset bundle at {bundlePath}.");
        return;
      }
    }
    var grabbables = Resources.FindObjectsOfTypeAll<GameObject>();
    foreach (var grabbableObject in grabbables) {
      if (!grabbableObject.TryGetComponent(out GrabbableObject grabbable)) continue;
      Item item = grabbable.itemProperties;
      // Item names match with spaces removed and case ignored, so "Toy cube" counts.
      if (item == null || string.IsNullOrWhiteSpace(item.itemName) || !item.itemName.Replace(" ", "").Equals("ToyCube", StringComparison.OrdinalIgnoreCase)) continue;
      MeshRenderer? renderer = grabbableObject.GetComponentInChildren<MeshRenderer>(true);
      if (renderer == null) continue;
      renderer.sharedMaterial = fixedToyCubeMaterial;
      // The loop stops after the first match, so only one object is changed.
      return;
    }
  }
}
