/*
 * Name billboards are suppressed except during the ship phase, or when no StartOfRound instance
 * exists yet.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class PlayerNameHideTweak
{
    [HarmonyPatch(typeof(PlayerControllerB), "ShowNameBillboard")]
    [HarmonyPrefix]
    private static bool Prefix()
    {
        return StartOfRound.Instance == null || StartOfRound.Instance.inShipPhase;
    }
}
