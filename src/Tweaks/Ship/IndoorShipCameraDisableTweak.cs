/*
 * Turns off the ship's inside camera screen when its renderer starts. The renderer is identified
 * by comparing it with StartOfRound's inside screen; its camera is disabled and marked off, and
 * the screen's last material is swapped for the map screen's off material.
 */
using HarmonyLib;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class IndoorShipCameraDisableTweak
    {
        [HarmonyPatch(typeof(ManualCameraRenderer), nameof(ManualCameraRenderer.Start))]
        [HarmonyPostfix]
        static void StartPostfix(ManualCameraRenderer __instance)
        {
            StartOfRound startOfRound = StartOfRound.Instance;

            if (startOfRound == null || __instance != startOfRound.insideCameraScreen)
                return;

            __instance.currentCameraDisabled = true;
            __instance.cam.enabled = false;

            UnityEngine.Material[] screenMaterials = __instance.mesh.sharedMaterials;
            screenMaterials[^1] = startOfRound.mapScreen.offScreenMat;
            __instance.mesh.sharedMaterials = screenMaterials;
        }
    }
}
