/*
 * When the network manager starts, sets the nav-mesh agent radius to 1.4 on the first butler enemy
 * object found among all loaded objects, which can include prefab assets.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class ButlerCollisionAdjustmentTweak
{
    [HarmonyPatch(typeof(GameNetworkManager), "Start")]
    [HarmonyPostfix]
    private static void OnGameNetworkManagerStart()
    {
        ButlerEnemyAI butler = UnityEngine.Resources.FindObjectsOfTypeAll<ButlerEnemyAI>()[0];
        butler.GetComponent<UnityEngine.AI.NavMeshAgent>().radius = 1.4f;
    }
}
