/*
 * Keeps modded ship window shutters in step with the ship on each client. Shutters close locally
 * once the ship has left, and open unlocked at end of game. A newly spawned window copies the
 * shutter switch's current closed and locked state. SetShuttersLocal applies one state to every
 * spawned window without any network call.
 */
using HarmonyLib;
using ShipWindows;
using ShipWindows.ShutterSwitch;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.ShipWindows {

    internal static class ShipWindowsOpenCloseTweak {

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.ShipHasLeft))]
        [HarmonyPostfix]
        private static void ShipHasLeftPostfix() {
            SetShuttersLocal(true, false);
        }

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.EndOfGameClientRpc))]
        [HarmonyPostfix]
        private static void EndOfGameClientRpcPostfix() {
            SetShuttersLocal(false, false);
        }

        [HarmonyPatch(typeof(global::ShipWindows.Api.events.EventAPI), nameof(global::ShipWindows.Api.events.EventAPI.AfterWindowSpawn))]
        [HarmonyPostfix]
        private static void AfterWindowSpawnPostfix(GameObject windowObject) {
            global::ShipWindows.WindowDefinition.AbstractWindow window = windowObject.GetComponentInChildren<global::ShipWindows.WindowDefinition.AbstractWindow>(true);
            // Objects without a window component, and scenes without the shutter switch, leave the
            // new window as spawned.
            if (!window) return;
            ShutterSwitchBehavior shutterSwitch = ShutterSwitchBehavior.Instance;
            if (!shutterSwitch) return;
            // The switch animator's enabled flag is read as closed, and a non-interactable trigger
            // is read as locked.
            bool closed = shutterSwitch.animator.GetBool(ShutterSwitchBehavior.EnabledAnimatorHash);
            bool locked = !shutterSwitch.interactTrigger.interactable;
            window.ToggleWindowShutter(closed, locked);
        }

        private static void SetShuttersLocal(bool closed, bool locked) {
            foreach (global::ShipWindows.WindowDefinition.AbstractWindow window in global::ShipWindows.ShipWindows.windowManager.spawnedWindows) window.ToggleWindowShutter(closed, locked);
        }
    }
}
