/*
 * Links the local flashlight to the held-item shadow logic. Toggling that light refreshes the
 * local player's held items, and the light's public flash state is exposed for the shadow checks.
 */
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.Visuals.PlayerSelfShadow
{
    [HarmonyPatch(typeof(LocalFlashlight.LightScript))]
    internal static class LocalFlashlightShadowCompat
    {
        [HarmonyPatch(nameof(LocalFlashlight.LightScript.Toggle))]
        [HarmonyPostfix]
        static void TogglePostfix()
        {
            GameNetworkManager gameNetworkManager = GameNetworkManager.Instance;

            if (gameNetworkManager == null)
                return;

            PlayerControllerB localPlayer = gameNetworkManager.localPlayerController;

            if (localPlayer != null)
                HeldItemShadowDisableTweak.RefreshHeldItems(localPlayer);
        }

        /// <summary>
        /// NoInlining keeps the reference to the light type inside this method. The callers shown
        /// only reach it after checking the flashlight key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsLocalFlashlightOn()
        {
            return LocalFlashlight.LightScript.publicFlashState;
        }
    }
}
