/*
 * After LethalConfig injects its menu, renames its button label from "> LethalConfig" to "> Lethal
 * Config". The target is resolved once by reflection, whether public or non-public static, and the
 * patch is skipped when it is absent.
 */
using HarmonyLib;
using System;
using System.Reflection;
using TMPro;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.LethalConfig
{
    [HarmonyPatch]
    internal static class LethalConfigSpacingTweak
    {
        private static readonly MethodBase? menuMethod =
            Type.GetType("LethalConfig.Utils.MenusUtils, LethalConfig")
                ?.GetMethod("InjectMenu", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);

        [HarmonyPrepare]
        private static bool Prepare() => menuMethod != null;

        [HarmonyTargetMethod]
        private static MethodBase? TargetMethod() => menuMethod;

        [HarmonyPostfix]
        private static void Postfix(Transform mainButtonsTransform)
        {
            // Passing true includes inactive children, so labels on hidden buttons are renamed
            // too; only exact text matches change.
            var labels = mainButtonsTransform.GetComponentsInChildren<TextMeshProUGUI>(true);
            for (var i = 0; i < labels.Length; i++)
            {
                var label = labels[i];
                if (label.text == "> LethalConfig")
                    label.text = "> Lethal Config";
            }
        }
    }
}
