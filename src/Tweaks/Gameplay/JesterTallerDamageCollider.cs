/*
 * Makes the Jester's hit collider taller while its main collider is a trigger, and restores the
 * original height otherwise. Start records the collider's center and size Y. Every Update then
 * sets the taller values or restores the recorded ones.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class JesterTallerDamageCollider
{
    private static BoxCollider Collider;
    /// <summary>
    /// These originals are static, so every Jester restores to the values read from whichever
    /// Jester started most recently.
    /// </summary>
    private static float OriginalCenterY;
    private static float OriginalSizeY;

    [HarmonyPatch(typeof(JesterAI), "Start")]
    [HarmonyPostfix]
    private static void StartPostfix(JesterAI __instance)
    {
        Collider = __instance.GetComponentInChildren<EnemyAICollisionDetect>(inactive: true).GetComponent<BoxCollider>();
        OriginalCenterY = Collider.center.y;
        OriginalSizeY = Collider.size.y;
    }

    [HarmonyPatch(typeof(JesterAI), "Update")]
    [HarmonyPostfix]
    private static void UpdatePostfix(JesterAI __instance)
    {
        // Each Jester resizes its own collider; the static one is only the latest Jester's.
        BoxCollider collider = __instance.GetComponentInChildren<EnemyAICollisionDetect>(inactive: true).GetComponent<BoxCollider>();
        Vector3 center = collider.center;
        Vector3 size = collider.size;
        // Example: while mainCollider.isTrigger is true, center Y becomes 3.052277 and size Y
        // becomes 5.95. Once it turns false, both return to the recorded originals. X and Z are
        // never changed.
        center.y = __instance.mainCollider.isTrigger ? 3.052277f : OriginalCenterY;
        size.y = __instance.mainCollider.isTrigger ? 5.95f : OriginalSizeY;
        collider.center = center;
        collider.size = size;
    }
}
