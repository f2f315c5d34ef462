/*
 * After a level is generated, turns off local volumetric fog, plus the Fog and ColorAdjustments
 * overrides in local volumes, in the loaded moon scene. A configured filter can limit this to some
 * moons. It walks every root object of the scene, skips anything under a weather effect object so
 * weather visuals stay intact, and logs the counts. A second postfix runs once the NetworkManager
 * singleton is set and registers a hidden network prefab with a fixed hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


namespace NicheTweaks.Tweaks.Visuals;


internal static class MoonVFXBlock {
  [HarmonyLib.HarmonyPatch(typeof(RoundManager), "GenerateNewLevelClientRpc")]
  [HarmonyLib.HarmonyPostfix]
  private static void Postfix(RoundManager __instance) {
    SelectableLevel level = __instance.currentLevel;
    string sceneName = level.sceneName;
    // Filter entries and the level name both lose a trailing "Level" and are compared
    // case-insensitively, so "MarchLevel" in the config and "march" both match a level named
    // "MarchLevel".
    HashSet<string> moonFilter = new(StringComparer.OrdinalIgnoreCase);
    foreach (string raw in NicheTweaks.Utils.ConfigStringUtils.SplitCommaSeparated(ConfigManager.BlockCustomMoonVFXMoonFilter.Value)) {
      string normalized = raw.Trim();
      moonFilter.Add(normalized.EndsWith("Level", StringComparison.OrdinalIgnoreCase) ? normalized[..^5] : normalized);
    }
    string levelName = level.name.Trim();
    if (levelName.EndsWith("Level", StringComparison.OrdinalIgnoreCase)) levelName = levelName[..^5];
    // An empty filter applies the block to every moon.
    if (moonFilter.Count > 0 && !moonFilter.Contains(levelName)) return;
    Scene moonScene = SceneManager.GetSceneByName(sceneName);
    // If the scene is missing or still loading, nothing in this level is changed.
    if (!moonScene.IsValid() || !moonScene.isLoaded) {
      NicheTweaks.Utils.Log.Debug($"Moon level scene {sceneName} was not ready for volume changes.");
      return;
    }
    int disabledTotal = 0;
    int adjustTotal = 0;
    WeatherEffect[] weather = TimeOfDay.Instance.effects;
    GameObject[] rootObjects = moonScene.GetRootGameObjects();
    foreach (GameObject root in rootObjects) {
      LocalVolumetricFog[] localVolumetricFogs = root.GetComponentsInChildren<LocalVolumetricFog>(true);
      for (int j = 0; j < localVolumetricFogs.Length; j++) {
        bool skip = false;
        // IsChildOf is also true for the effect object itself, so a fog that is a weather effect
        // or sits under one is skipped.
        for (int k = 0; k < weather.Length; k++) {
          WeatherEffect effect = weather[k];
          if ((effect.effectObject != null && localVolumetricFogs[j].transform.IsChildOf(effect.effectObject.transform)) || (effect.effectPermanentObject != null && localVolumetricFogs[j].transform.IsChildOf(effect.effectPermanentObject.transform))) {
            skip = true;
            break;
          }
        }
        if (skip) continue;
        if (localVolumetricFogs[j].enabled) {
          localVolumetricFogs[j].enabled = false;
          disabledTotal++;
        }
      }
      Volume[] locals = root.GetComponentsInChildren<Volume>(true);
      for (int j = 0; j < locals.Length; j++) {
        Volume local = locals[j];
        // Global volumes and volumes without a shared profile are skipped.
        if (local.isGlobal || local.sharedProfile == null) continue;
        bool skip = false;
        for (int k = 0; k < weather.Length; k++) {
          WeatherEffect effect = weather[k];
          if ((effect.effectObject != null && local.transform.IsChildOf(effect.effectObject.transform)) || (effect.effectPermanentObject != null && local.transform.IsChildOf(effect.effectPermanentObject.transform))) {
            skip = true;
            break;
          }
        }
        if (skip) continue;
        // Reading profile gives this volume its own copy of the shared profile, so the shared
        // asset is not edited. Disabled Fog overrides add to the same count as volumetric fogs.
        if (local.profile.TryGet(out Fog fog) && fog.active) {
          fog.active = false;
          disabledTotal++;
        }
        if (local.profile.TryGet(out ColorAdjustments colorAdjustments) && colorAdjustments.active) {
          colorAdjustments.active = false;
          adjustTotal++;
        }
      }
    }
    NicheTweaks.Utils.Log.Info($"Disabled {disabledTotal} fog effects and {adjustTotal} colour adjustments on {sceneName}.");
  }


  [HarmonyLib.HarmonyPatch(typeof(NetworkManager), nameof(NetworkManager.SetSingleton))]
  [HarmonyLib.HarmonyPostfix]
  private static void RegisterPrefab() {
    var prefab = new GameObject("LordaVex.NicheTweaks.MoonVFXBlock");
    prefab.hideFlags |= HideFlags.HideAndDontSave;
    Object.DontDestroyOnLoad(prefab);
    NetworkObject networkObject = prefab.AddComponent<NetworkObject>();
    System.Reflection.FieldInfo? globalObjectIdHashField = typeof(NetworkObject).GetField("GlobalObjectIdHash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
    // The hash starts at 17. For each character it multiplies by 31 and then XORs the character
    // code, because * binds tighter than ^. The value wraps on uint overflow, so every run
    // produces the same number.
    globalObjectIdHashField.SetValue(networkObject, "LordaVex.NicheTweaks".Aggregate(17u, (current, c) => current * 31 ^ c));
    NetworkManager.Singleton.PrefabHandler.AddNetworkPrefab(prefab);
  }
}
