/*
 * Moves the utility slot into the custom HUD's visible hierarchy and places it at a fixed
 * position. The Awake postfix caches the slot's RectTransform and the parent of the custom HUD's
 * static instance, then reparents the slot there. The Start postfix runs after Awake, sets the
 * slot's local position, and optionally deactivates it. Both references are static and persist
 * until StartOfRound is destroyed; they are then cleared so the next HUD's objects are looked up
 * again.
 */
using System;
using System.Reflection;
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD
{
    internal static class EladsHUDV80Compat
    {
        private static readonly Type CustomHUDMonoType = AccessTools.TypeByName(EladsHUDHelper.CustomHUDMonoUnqualified);
        /// <summary>
        /// This is resolved once, when the class is first used. It is null if the custom HUD type
        /// is absent, in which case the slot is never reparented.
        /// </summary>
        private static readonly FieldInfo CustomHUDMonoInstanceField = CustomHUDMonoType == null ? null : AccessTools.Field(CustomHUDMonoType, "instance");
        private static RectTransform UtilitySlot;
        private static Transform VisibleParent;

        [HarmonyLib.HarmonyPatch(typeof(HUDManager), "Awake")]
        [HarmonyLib.HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            if (UtilitySlot == null) UtilitySlot = __instance.utilitySlotKeyText.transform.parent.GetComponent<RectTransform>();
            RectTransform utilitySlot = UtilitySlot;
            if (utilitySlot == null) return;
            // The extra instance != null test uses Unity's null check, so a destroyed instance
            // still held by the static field is skipped.
            if (VisibleParent == null && CustomHUDMonoInstanceField?.GetValue(null) is Component instance && instance != null) VisibleParent = instance.transform.parent;
            Transform visibleParent = VisibleParent;
            if (visibleParent == null) return;
            // Passing false keeps the slot's local position, rotation and scale instead of its
            // world placement.
            if (utilitySlot.parent != visibleParent) utilitySlot.SetParent(visibleParent, false);
        }

        [HarmonyLib.HarmonyPatch(typeof(HUDManager), "Start")]
        [HarmonyLib.HarmonyPostfix]
        private static void PostfixStart()
        {
            if (UtilitySlot == null) return;
            // This runs even when reparenting did not happen, as long as the slot was found in
            // Awake.
            UtilitySlot.localPosition = new Vector3(270.5923f, -150.4603f, 0);
            if (ConfigManager.DisableUtilitySlot.Value) UtilitySlot.gameObject.SetActive(false);
        }

        [HarmonyLib.HarmonyPatch(typeof(StartOfRound), "OnDestroy")]
        [HarmonyLib.HarmonyPostfix]
        private static void PostfixCacheClear()
        {
            UtilitySlot = null;
            VisibleParent = null;
        }
    }
}
