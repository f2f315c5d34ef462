/*
 * When a RadMech starts, adds an EnemyAICollisionDetect to its root object and links it to this AI
 * through mainScript.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class RadmechHitColliderTweak
{
    [HarmonyPatch(typeof(RadMechAI), "Start")]
    [HarmonyPostfix]
    private static void Postfix(RadMechAI __instance)
    {
        EnemyAICollisionDetect enemyAICollisionDetect = __instance.gameObject.AddComponent<EnemyAICollisionDetect>();
        enemyAICollisionDetect.mainScript = __instance;
    }
}
