/*
 * After the local player submits a chat message, replays the "could receive text chat" animation
 * when that player is alive, the living-player count is exactly 1, connectedPlayersAmount is above
 * 0 and the terminal is not open.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class DeadPlayerCheckCheesePreventionTweak
{
    /// <summary>
    /// The hash is computed once, so SetTrigger does not hash the string on every call.
    /// </summary>
    private static readonly int PingHash = Animator.StringToHash("ping");

    [HarmonyPatch(typeof(HUDManager), "SubmitChat_performed")]
    [HarmonyPostfix]
    private static void SubmitChat_performedPostfix(HUDManager __instance)
    {
        PlayerControllerB localPlayerController = GameNetworkManager.Instance.localPlayerController;
        if (!localPlayerController.isPlayerDead &&
            StartOfRound.Instance.livingPlayers == 1 &&
            StartOfRound.Instance.connectedPlayersAmount > 0 &&
            !localPlayerController.inTerminalMenu)
        {
            __instance.playerCouldRecieveTextChatAnimator.SetTrigger(PingHash);
        }
    }
}
