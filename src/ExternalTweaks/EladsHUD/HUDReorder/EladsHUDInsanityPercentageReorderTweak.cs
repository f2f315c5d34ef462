/*
 * Rewrites the insanity compatibility class's percentage text after each update, reducing it to
 * its digits followed by a smaller, raised percent sign. Prepare looks up the update method and
 * the static text property by reflection. When the method is absent, Prepare returns false and
 * Harmony skips the patch entirely; otherwise TargetMethod hands Harmony the method it found.
 */
using System;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using TMPro;

namespace NicheTweaks.ExternalTweaks.EladsHUD.HUDReorder
{
    [HarmonyLib.HarmonyPatch]
    internal static class EladsHUDInsanityPercentageReorderTweak
    {
        private static MethodBase targetMethod;
        private static PropertyInfo percentageTextProperty;

        [HarmonyLib.HarmonyPrepare]
        private static bool Prepare()
        {
            Type compatType = AccessTools.TypeByName(EladsHUDHelper.InsanityEladsCompatibility);
            targetMethod = compatType == null ? null : AccessTools.Method(compatType, "UpdatePercentageText");
            percentageTextProperty = compatType == null ? null : AccessTools.Property(compatType, "InsanityPercentageText");
            return targetMethod != null;
        }

        [HarmonyLib.HarmonyTargetMethod]
        private static MethodBase TargetMethod()
        {
            return targetMethod;
        }

        [HarmonyLib.HarmonyPostfix]
        private static void Postfix()
        {
            // GetValue(null, null) reads a static property. A missing property or a destroyed text
            // object ends the postfix.
            if (percentageTextProperty?.GetValue(null, null) is not TextMeshProUGUI percentageText || percentageText == null) return;
            string text = percentageText.text;
            if (string.IsNullOrWhiteSpace(text)) return;
            // All digits are kept in order: "42 %" gives "42", which is then followed by the
            // styled sign. With no digits, or more than an int can hold, TryParse fails and the
            // text is left unchanged.
            string digits = new(text.Where(char.IsDigit).ToArray());
            if (!int.TryParse(digits, out int value)) return;
            percentageText.text = $"{value}<size=75%><voffset=1>%</voffset></size>";
        }
    }
}
