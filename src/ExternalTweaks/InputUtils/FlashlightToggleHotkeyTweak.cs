/*
 * Adds an InputUtils "Toggle Flashlight" binding, F by default, and uses it to toggle one
 * flashlight from the owning player's inventory when pressed. The input class is a lazily created
 * singleton, and Initialise must run before UpdatePostfix dereferences Instance. The postfix scans
 * the item slots plus the item-only slot and ignores non-flashlights and flashlights with empty
 * batteries. It ranks the remaining flashlights and calls UseItemOnClient on the single best one.
 */
using GameNetcodeStuff;
using HarmonyLib;
using LethalCompanyInputUtils.Api;
using LethalCompanyInputUtils.BindingPathEnums;
using Unity.Netcode;
using UnityEngine.InputSystem;

namespace NicheTweaks.ExternalTweaks.InputUtils
{
    internal class FlashlightToggleHotkeyInputActions : LcInputActions
    {
        internal static FlashlightToggleHotkeyInputActions? Instance { get; private set; }

        /// <summary>
        /// This id must match the one registered in CreateInputActions.
        /// </summary>
        internal InputAction ToggleFlashlight => Asset["toggleFlashlight"];

        internal static void Initialise()
        {
            // Repeated calls keep the first instance.
            Instance ??= new();
        }

        public override void CreateInputActions(in InputActionMapBuilder builder)
        {
            builder.NewActionBinding()
                .WithActionId("toggleFlashlight")
                .WithActionType(InputActionType.Button)
                .WithKeyboardControl(KeyboardControl.F)
                .WithBindingName("Toggle Flashlight")
                .Finish();
        }
    }

    internal static class FlashlightToggleHotkeyTweak
    {
        private const int LaserPointerType = 2;

        [HarmonyPatch(typeof(PlayerControllerB), "Update")]
        [HarmonyPostfix]
        private static void UpdatePostfix(PlayerControllerB __instance)
        {
            // The early return excludes non-owned or uncontrolled players and players in the
            // terminal or chat, so typing F there does nothing.
            if (!__instance.IsOwner
                || !__instance.isPlayerControlled
                || __instance.inTerminalMenu
                || __instance.isTypingChat
                || !FlashlightToggleHotkeyInputActions.Instance!.ToggleFlashlight.WasPressedThisFrame())
            {
                return;
            }

            FlashlightItem? selectedFlashlight = null;
            var selectedIsLaserPointer = false;
            var selectedHeldByPlayer = false;
            var selectedBeingUsed = false;
            // Starts at MaxValue, the loosest bound for the type-id tiebreak.
            var selectedFlashlightTypeId = int.MaxValue;

            // The loop runs one past the last slot index; that extra iteration reads ItemOnlySlot.
            for (var i = 0; i <= __instance.ItemSlots.Length; i++)
            {
                var grabbableObject = i == __instance.ItemSlots.Length ? __instance.ItemOnlySlot : __instance.ItemSlots[i];
                // Empty slots fail the type pattern and are skipped as well.
                if (grabbableObject is not FlashlightItem flashlight
                    || flashlight.insertedBattery.empty)
                {
                    continue;
                }

                var isLaserPointer = flashlight.flashlightTypeID == LaserPointerType;
                var isHeldByPlayer = __instance.currentlyHeldObjectServer == flashlight;
                var isBeingUsed = flashlight.isBeingUsed;

                // Each same* flag requires every earlier criterion to tie as well, so a later
                // criterion decides only when all earlier ones are equal.
                var sameLaser = isLaserPointer == selectedIsLaserPointer;
                var sameHeld = sameLaser && isHeldByPlayer == selectedHeldByPlayer;
                var sameUsed = sameHeld && isBeingUsed == selectedBeingUsed;

                // The ranking is: non-laser over laser, then held over pocketed, then in use over
                // idle, then lowest type id. For example, a pocketed flashlight beats a held laser
                // pointer because the laser test comes first. Because the id comparison is strict,
                // a full tie keeps the earlier slot.
                if (selectedFlashlight == null
                    || !isLaserPointer && selectedIsLaserPointer
                    || sameLaser && isHeldByPlayer && !selectedHeldByPlayer
                    || sameHeld && isBeingUsed && !selectedBeingUsed
                    || sameUsed && flashlight.flashlightTypeID < selectedFlashlightTypeId)
                {
                    selectedFlashlight = flashlight;
                    selectedIsLaserPointer = isLaserPointer;
                    selectedHeldByPlayer = isHeldByPlayer;
                    selectedBeingUsed = isBeingUsed;
                    selectedFlashlightTypeId = flashlight.flashlightTypeID;
                }
            }

            // With no eligible flashlight, nothing happens.
            selectedFlashlight?.UseItemOnClient();
        }
    }
}
