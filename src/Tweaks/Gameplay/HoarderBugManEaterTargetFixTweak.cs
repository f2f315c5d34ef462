/*
 * Before a hoarder bug sets a target object, any object whose GrabbableObject has
 * grabbableToEnemies turned off is refused: targetItem is cleared and the original method is
 * skipped. A null object, or one without a GrabbableObject, goes through unchanged.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class HoarderBugManEaterTargetFixTweak
{
    [HarmonyPatch(typeof(HoarderBugAI), "SetGoTowardsTargetObject")]
    [HarmonyPrefix]
    private static bool Prefix(HoarderBugAI __instance, GameObject foundObject)
    {
        if (foundObject == null)
            return true;

        GrabbableObject grabbableObject = foundObject.GetComponent<GrabbableObject>();
        if (grabbableObject == null || grabbableObject.grabbableToEnemies)
            return true;

        __instance.targetItem = null;
        return false;
    }
}
