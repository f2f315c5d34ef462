/*
 * When each butler starts, its hit-detection child is stretched to a Y scale of 3.3, keeping X and
 * Z, so the damage collider reaches higher.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class ButlerTallerDamageCollider
{
    [HarmonyPatch(typeof(ButlerEnemyAI), "Start")]
    [HarmonyPostfix]
    private static void Postfix(ButlerEnemyAI __instance)
    {
        // inactive: true lets the lookup find the child even if it is disabled.
        Transform collision = __instance.GetComponentInChildren<EnemyAICollisionDetect>(inactive: true).transform;
        collision.localScale = new Vector3(collision.localScale.x, 3.3f, collision.localScale.z);
    }
}
