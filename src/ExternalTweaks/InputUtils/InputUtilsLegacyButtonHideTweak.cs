/*
 * Whenever the remap panel is enabled, finds the cloned Back button under KeybindsPanel by scene
 * path and deactivates it if present.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.InputUtils
{
    [HarmonyPatch(typeof(KepRemapPanel))]
    internal static class InputUtilsLegacyButtonHideTweak
    {
        [HarmonyPatch("OnEnable")]
        [HarmonyPostfix]
        private static void Postfix()
        {
            // GameObject.Find only sees active objects, so a Back button that is already hidden is
            // simply not found.
            var back = GameObject.Find("KeybindsPanel/Back(Clone)");

            if (back != null)
            {
                back.SetActive(false);
            }
        }
    }
}
