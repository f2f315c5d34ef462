/*
 * Tracks local emoting and adjusts the LOD1 renderer during emotes. Starting and stopping a local
 * custom emote sets the shared emoting flag read by the shadow tweaks, then refreshes held items.
 * A last-priority Update postfix then acts on the shadow mode the other tweak set.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine.Rendering;
using TooManyEmotes.Patches;

namespace NicheTweaks.Tweaks.Visuals.PlayerSelfShadow
{
    [HarmonyPatch(typeof(ThirdPersonEmoteController))]
    internal static class TooManyEmotesShadowCompat
    {
        /// <summary>
        /// Read by both shadow tweaks; while true, their light check is false and the shadow stays
        /// on.
        /// </summary>
        internal static bool LocalPlayerIsEmoting;

        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.Update))]
        [HarmonyPriority(Priority.Last)]
        [HarmonyPostfix]
        static void UpdatePostfix(PlayerControllerB __instance)
        {
            if (!__instance.IsOwner || Keys.HasFirstPersonView)
                return;

            // Only a LOD1 model on layer 5 is treated as the emote model; on any other layer the
            // postfix stops.
            bool isEmoteModel = __instance.thisPlayerModelLOD1.gameObject.layer == 5;

            if (!isEmoteModel)
                return;

            // A mode of Off, which the earlier postfix sets while a light is on, hides the
            // renderer. Otherwise the renderer stays enabled and the mode becomes ShadowsOnly, so
            // the model casts only a shadow.
            __instance.thisPlayerModelLOD1.enabled = __instance.thisPlayerModelLOD1.shadowCastingMode
                != ShadowCastingMode.Off;

            __instance.thisPlayerModelLOD1.shadowCastingMode = ShadowCastingMode.ShadowsOnly;
        }

        [HarmonyPatch(nameof(ThirdPersonEmoteController.OnStartCustomEmoteLocal))]
        [HarmonyPostfix]
        static void OnStartCustomEmoteLocalPostfix()
        {
            GameNetworkManager gameNetworkManager = GameNetworkManager.Instance;

            if (gameNetworkManager == null)
                return;

            PlayerControllerB localPlayer = gameNetworkManager.localPlayerController;

            if (localPlayer == null)
                return;

            // Set before the refresh so the held items see the new emote state.
            LocalPlayerIsEmoting = true;
            HeldItemShadowDisableTweak.RefreshHeldItems(localPlayer);
        }

        [HarmonyPatch(nameof(ThirdPersonEmoteController.OnStopCustomEmoteLocal))]
        [HarmonyPostfix]
        static void OnStopCustomEmoteLocalPostfix()
        {
            GameNetworkManager gameNetworkManager = GameNetworkManager.Instance;

            if (gameNetworkManager == null)
                return;

            PlayerControllerB localPlayer = gameNetworkManager.localPlayerController;

            if (localPlayer == null)
                return;

            // Cleared before the refresh so held items return to their light-based shadow state.
            LocalPlayerIsEmoting = false;
            HeldItemShadowDisableTweak.RefreshHeldItems(localPlayer);
        }
    }
}
