/*
 * When TimeOfDay starts, a coroutine on it waits three seconds, then searches all loaded
 * GameObjects for a root object named "Mirror" that has a MirrorFrame/MirrorMesh/Camera child. It
 * adds the framerate controller to that camera.
 */
using HarmonyLib;
using System.Collections;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.MirrorDecor
{
    internal static class MirrorDecorFpsCapTweak
    {
        /// <summary>
        /// A single WaitForSeconds instance is shared across every run.
        /// </summary>
        private static readonly WaitForSeconds cameraSetupDelay = new(3f);

        private static IEnumerator SetMirrorCameraFramerate()
        {
            yield return cameraSetupDelay;
            var mirrors = Resources.FindObjectsOfTypeAll<GameObject>();
            foreach (var mirror in mirrors)
            {
                // Only root objects named "Mirror" qualify; same-named objects nested elsewhere
                // are skipped.
                if (mirror.name != "Mirror" || mirror.transform.parent != null)
                {
                    continue;
                }

                var camera = mirror.transform.Find("MirrorFrame/MirrorMesh/Camera");
                if (camera == null)
                {
                    continue;
                }

                camera.gameObject.AddComponent<MirrorCameraFramerateController>();
                // The search stops at the first match, so each run controls at most one mirror.
                break;
            }
        }

        [HarmonyPatch(typeof(TimeOfDay), nameof(TimeOfDay.Start))]
        [HarmonyPostfix]
        private static void Postfix(TimeOfDay __instance)
        {
            __instance.StartCoroutine(SetMirrorCameraFramerate());
        }
    }
}
