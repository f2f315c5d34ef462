/*
 * Makes a heal count as a fresh health change for the custom HUD's UpdateFromPlayer. The patch is
 * applied only when the option is on at patch time and the method exists. Before the method runs,
 * the prefix compares the player's health with the instance's private lastHealth; when health has
 * gone up, it writes 0 to lastHealthChange.
 */
using System.Reflection;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.Misc
{
    [HarmonyLib.HarmonyPatch]
    internal static class EladsHUDHealthPopupTweak
    {
        private static FieldInfo lastHealthField;
        private static FieldInfo lastHealthChangeField;
        private static readonly MethodBase updateFromPlayerMethod = EladsHUDHelper.FindMethod(EladsHUDHelper.CustomHUDMono, "UpdateFromPlayer");

        [HarmonyLib.HarmonyPrepare]
        private static bool Prepare() => ConfigManager.EladsHUDTriggerHealthShowOnHeal.Value && updateFromPlayerMethod != null;

        [HarmonyLib.HarmonyTargetMethod]
        private static MethodBase TargetMethod() => updateFromPlayerMethod;

        [HarmonyLib.HarmonyPrefix]
        private static void Prefix(MonoBehaviour __instance, PlayerControllerB player)
        {
            // Field lookups are cached in static fields using the first instance's type, and are
            // retried on each call until they are found.
            if (lastHealthField == null) lastHealthField = AccessTools.Field(__instance.GetType(), "lastHealth");
            if (lastHealthChangeField == null) lastHealthChangeField = AccessTools.Field(__instance.GetType(), "lastHealthChange");
            if (lastHealthField == null || lastHealthChangeField == null) return;
            // A missing value, or one that is not an int, stops here and leaves the instance
            // untouched.
            if (lastHealthField.GetValue(__instance) is not int lastHealth) return;
            if (player.health > lastHealth) lastHealthChangeField.SetValue(__instance, 0f);
        }
    }
}
