/*
 * After each player controller starts, switches its gameplay camera to custom frame settings and
 * replaces the quality-level LOD bias with the configured value.
 */
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine.Rendering.HighDefinition;


namespace NicheTweaks.Tweaks.Visuals;


[HarmonyPatch(typeof(PlayerControllerB))]
internal static class LODBiasOverrideSetupTweak {
  [HarmonyPatch("Start")]
  [HarmonyPostfix]
  private static void Postfix(PlayerControllerB __instance) {
    // A camera without HD camera data is left unchanged.
    if (!__instance.gameplayCamera.TryGetComponent(out HDAdditionalCameraData hdData)) return;
    hdData.customRenderingSettings = true;
    // The override mask bits have to be set along with the frame settings, or HDRP keeps its
    // defaults for these two fields.
    hdData.renderingPathCustomFrameSettingsOverrideMask.mask[(uint)FrameSettingsField.LODBiasMode] = true;
    hdData.renderingPathCustomFrameSettingsOverrideMask.mask[(uint)FrameSettingsField.LODBias] = true;
    hdData.renderingPathCustomFrameSettings.SetEnabled(FrameSettingsField.LODBiasMode, true);
    hdData.renderingPathCustomFrameSettings.SetEnabled(FrameSettingsField.LODBias, true);
    hdData.renderingPathCustomFrameSettings.lodBiasMode = LODBiasMode.OverrideQualitySettings;
    hdData.renderingPathCustomFrameSettings.lodBias = ConfigManager.LODBias.Value;
  }
}
