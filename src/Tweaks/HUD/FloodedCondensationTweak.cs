/*
 * Adds helmet condensation when looking up outdoors on a flooded moon. The prefix always returns
 * true, so the game's HelmetCondensationDrops still runs afterwards, and any missing instance
 * leaves everything unchanged.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class FloodedCondensationTweak
    {
        [HarmonyPatch(nameof(HUDManager.HelmetCondensationDrops))]
        [HarmonyPrefix]
        internal static bool Prefix(HUDManager __instance)
        {
            StartOfRound startOfRound = StartOfRound.Instance;
            if (startOfRound == null) return true;

            SelectableLevel level = startOfRound.currentLevel;
            if (level == null || level.currentWeather != LevelWeatherType.Flooded) return true;

            TimeOfDay timeOfDay = TimeOfDay.Instance;
            if (timeOfDay == null || timeOfDay.insideLighting) return true;

            GameNetcodeStuff.PlayerControllerB localPlayer = GameNetworkManager.Instance.localPlayerController;
            if (localPlayer == null) return true;

            Camera playerCamera = localPlayer.gameplayCamera;
            if (playerCamera == null) return true;

            // This is the angle from straight up: looking straight up gives 0 and sets the flag,
            // while looking level gives 90 and does not. The flag is only ever set here, never
            // cleared.
            if (Vector3.Angle(playerCamera.transform.forward, Vector3.up) < 45f)
            {
                __instance.increaseHelmetCondensation = true;
            }

            return true;
        }
    }
}
