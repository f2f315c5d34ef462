/*
 * When a flashlight is pocketed while still on, copies the bulb's light settings onto the holder's
 * helmet light, including the HDRP additional light data. While the flashlight drives the helmet
 * light, its bulb intensity is also copied on every frame. The holder falls back to the previous
 * holder when no player currently holds the item.
 */
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace NicheTweaks.Tweaks.QoL;

[HarmonyPatch(typeof(FlashlightItem))]
internal static class HelmetLightBrightnessTweak {
    [HarmonyPatch(nameof(FlashlightItem.PocketFlashlightClientRpc))]
    [HarmonyPostfix]
    private static void PocketFlashlightClientRpcPostfix(FlashlightItem __instance, bool stillUsingFlashlight) {
        // Pocketing a flashlight that is turned off changes nothing.
        if (!stillUsingFlashlight) return;

        // Uses previousPlayerHeldBy when playerHeldBy is null.
        PlayerControllerB player = __instance.playerHeldBy != null ? __instance.playerHeldBy : __instance.previousPlayerHeldBy;
        if (player == null || player.helmetLight == null) return;

        Light sourceLight = __instance.flashlightBulb;
        Light helmetLight = player.helmetLight;
        helmetLight.color = sourceLight.color;
        helmetLight.useColorTemperature = sourceLight.useColorTemperature;
        helmetLight.colorTemperature = sourceLight.colorTemperature;
        helmetLight.range = sourceLight.range;
        helmetLight.spotAngle = sourceLight.spotAngle;
        helmetLight.innerSpotAngle = sourceLight.innerSpotAngle;
        helmetLight.cookie = sourceLight.cookie;

        // HDRP reads the unit and intensity from this component; lightUnit is set before
        // intensity, so the copied intensity is read in the source's unit.
        HDAdditionalLightData sourceLightData = sourceLight.GetComponent<HDAdditionalLightData>();
        HDAdditionalLightData helmetLightData = helmetLight.GetComponent<HDAdditionalLightData>();
        helmetLightData.lightUnit = sourceLightData.lightUnit;
        helmetLightData.enableSpotReflector = sourceLightData.enableSpotReflector;
        helmetLightData.luxAtDistance = sourceLightData.luxAtDistance;
        helmetLightData.innerSpotPercent = sourceLightData.innerSpotPercent;
        helmetLightData.lightDimmer = sourceLightData.lightDimmer;
        helmetLightData.volumetricDimmer = sourceLightData.volumetricDimmer;
        helmetLightData.intensity = sourceLightData.intensity;
    }
    [HarmonyPatch(nameof(FlashlightItem.Update))]
    [HarmonyPostfix]
    private static void UpdatePostfix(FlashlightItem __instance) {
        if (!__instance.usingPlayerHelmetLight) return;

        PlayerControllerB player = __instance.playerHeldBy != null ? __instance.playerHeldBy : __instance.previousPlayerHeldBy;
        if (player == null || player.helmetLight == null) return;

        // Runs on every frame, so the helmet light keeps the brightness of the flashlight bulb
        // while it stands in for it.
        player.helmetLight.intensity = __instance.flashlightBulb.intensity;
    }
}
