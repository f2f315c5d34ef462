/*
 * Shuts off the ship's outside security camera. When the security screen's renderer starts, its
 * camera is disabled and flagged off, and the monitor wall's single screen object is hidden if
 * found. Unless the body-cam key is set, both meshes show the map screen's off material. An Update
 * postfix keeps the camera disabled while that flag stays set.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class OutdoorShipCameraDisableTweak
    {
        [HarmonyPatch(typeof(ManualCameraRenderer), nameof(ManualCameraRenderer.Start))]
        [HarmonyPostfix]
        static void StartPostfix(ManualCameraRenderer __instance)
        {
            StartOfRound startOfRound = StartOfRound.Instance;

            if (startOfRound == null || __instance != startOfRound.securityCameraScreen)
                return;

            __instance.currentCameraDisabled = true;
            __instance.cam.enabled = false;

            GameObject cameraReceiver = GameObject.Find("Environment/HangarShip/ShipModels2b/MonitorWall/SingleScreen");

            if (cameraReceiver != null)
                cameraReceiver.SetActive(false);

            // With the body-cam key set, the screen materials are left as they are.
            if (!Keys.HasOpenBodyCams)
            {
                Material[] primaryScreenMaterials = __instance.mesh.sharedMaterials;
                primaryScreenMaterials[^1] = startOfRound.mapScreen.offScreenMat;
                __instance.mesh.sharedMaterials = primaryScreenMaterials;

                Material[] secondaryScreenMaterials = __instance.mesh2.sharedMaterials;
                secondaryScreenMaterials[^1] = startOfRound.mapScreen.offScreenMat;
                __instance.mesh2.sharedMaterials = secondaryScreenMaterials;
            }
        }

        [HarmonyPatch(typeof(ManualCameraRenderer), nameof(ManualCameraRenderer.Update))]
        [HarmonyAfter("LethalSponge")]
        [HarmonyPostfix]
        static void UpdatePostfix(ManualCameraRenderer __instance)
        {
            // Disabling again every frame means a camera turned back on during the update still
            // ends up off.
            if (__instance != StartOfRound.Instance.securityCameraScreen || !__instance.currentCameraDisabled)
                return;

            __instance.cam.enabled = false;
        }
    }
}
