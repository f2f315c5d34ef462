/*
 * After GeneralImprovements and any other postfixes have assigned a scan node to a UI element,
 * sets nodeType to 1 on scan nodes whose parent carries a player controller. The local player's
 * own node is excluded.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.GeneralImprovements
{
    internal static class GeneralImprovementsPlayerScanNodeTweak
    {
        [HarmonyPatch(typeof(HUDManager), nameof(HUDManager.AssignNodeToUIElement))]
        [HarmonyPostfix]
        [HarmonyAfter("ShaosilGaming.GeneralImprovements")]
        [HarmonyPriority(Priority.Last)]
        private static void Postfix(ScanNodeProperties node)
        {
            var parent = node.transform.parent;
            // A node at the scene root has no parent, so it can't belong to a player.
            if (parent == null) return;

            if (!parent.TryGetComponent<GameNetcodeStuff.PlayerControllerB>(out var playerController))
                return;

            // Keep the local player's own scan node unchanged.
            if (playerController == StartOfRound.Instance.localPlayerController)
                return;

            node.nodeType = 1;
        }
    }
}
