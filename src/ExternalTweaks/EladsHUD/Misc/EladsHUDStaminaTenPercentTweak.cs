/*
 * Reworks the custom HUD's stamina readout after each UpdateFromPlayer call. The percentage is
 * rescaled so the bottom tenth of the sprint meter shows as 0. The number in the text is replaced
 * while its styled percent sign is kept, the notch image is shown or hidden from config, and the
 * bar fill is eased toward the rescaled value. Private fields of the HUD instance are found by
 * reflection on first use and cached in static fields, as is the last displayed fill.
 */
using System.Reflection;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace NicheTweaks.ExternalTweaks.EladsHUD.Misc
{
    [HarmonyLib.HarmonyPatch]
    internal static class EladsHUDStaminaTenPercentTweak
    {
        private static readonly MethodBase updateFromPlayerMethod = EladsHUDHelper.FindMethod(EladsHUDHelper.CustomHUDMono, "UpdateFromPlayer");
        private static float lastSprint = 1f;
        private static FieldInfo staminaTextField;
        private static FieldInfo staminaBarField;
        private static FieldInfo staminaBarChangeFGField;
        [HarmonyLib.HarmonyPrepare]
        private static bool Prepare() => updateFromPlayerMethod != null;

        [HarmonyLib.HarmonyTargetMethod]
        private static MethodBase TargetMethod() => updateFromPlayerMethod;
        
        [HarmonyLib.HarmonyPostfix]
        private static void Postfix(object __instance, PlayerControllerB player)
        {
            if (player == null) return;
            // InverseLerp maps 0.1..1 onto 0..1: a meter of 0.55 gives 0.5 and 50%, and anything
            // at or below 0.1 gives 0.
            float weightedSprint = Mathf.InverseLerp(0.1f, 1f, player.sprintMeter);
            weightedSprint = Mathf.Clamp01(weightedSprint);
            int percent = Mathf.RoundToInt(weightedSprint * 100f);

            if (staminaTextField == null) staminaTextField = AccessTools.Field(__instance.GetType(), "staminaText");
            if (staminaTextField?.GetValue(__instance) is TMPro.TextMeshProUGUI staminaText && staminaText != null)
            {
                string text = staminaText.text;
                // Everything from the styled sign onward is kept, so only the leading number
                // changes. If the sign is missing, a default one is appended.
                int suffixIndex = text.IndexOf("<size=75%><voffset=1>%</voffset></size>", System.StringComparison.Ordinal);
                string suffix = suffixIndex >= 0 ? text[suffixIndex..] : "<size=75%><voffset=1>%</voffset></size>";
                staminaText.text = percent + suffix;
            }

            if (staminaBarField == null) staminaBarField = AccessTools.Field(__instance.GetType(), "staminaBar");
            if (staminaBarChangeFGField == null) staminaBarChangeFGField = AccessTools.Field(__instance.GetType(), "staminaBarChangeFG");
            if (staminaBarField == null || staminaBarChangeFGField == null) return;
            Image staminaBarImage = staminaBarField.GetValue(__instance) as Image;
            Image staminaBarChangeFGImage = staminaBarChangeFGField.GetValue(__instance) as Image;
            // This is set on every call, so changing the option takes effect on the next update.
            if (staminaBarChangeFGImage != null) staminaBarChangeFGImage.gameObject.SetActive(!ConfigManager.DisableEladsHUDStaminaNotch.Value);
            if (staminaBarImage == null) return;
            // Each frame moves the fill a fraction of the remaining gap. At 60 fps, t is about
            // 0.17, so a fill of 1.0 aimed at 0.5 shows about 0.92 on the next frame.
            float displayFill = Mathf.Lerp(lastSprint, weightedSprint, Time.deltaTime * 10f);
            staminaBarImage.fillAmount = displayFill;
            // This is static, so it starts at 1 and carries over between HUD instances.
            lastSprint = displayFill;
        }
    }
}
