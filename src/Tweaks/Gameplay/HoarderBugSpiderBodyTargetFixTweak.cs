/*
 * Before a hoarder bug sets a target object, a ragdoll body attached to something that has a
 * SetLineRendererPoints in its parents is refused: targetItem is cleared and the original method
 * is skipped.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class HoarderBugSpiderBodyTargetFixTweak
{
    [HarmonyPatch(typeof(HoarderBugAI), "SetGoTowardsTargetObject")]
    [HarmonyPrefix]
    private static bool Prefix(HoarderBugAI __instance, GameObject foundObject)
    {
        if (foundObject == null)
            return true;

        RagdollGrabbableObject ragdollGrabbableObject = foundObject.GetComponent<RagdollGrabbableObject>();
        // Each link is null-checked in order, so non-ragdolls and unattached bodies reach the
        // original method.
        if (ragdollGrabbableObject == null || ragdollGrabbableObject.ragdoll == null ||
            ragdollGrabbableObject.ragdoll.attachedTo == null ||
            ragdollGrabbableObject.ragdoll.attachedTo.GetComponentInParent<SetLineRendererPoints>() == null)
            return true;

        __instance.targetItem = null;
        return false;
    }
}
