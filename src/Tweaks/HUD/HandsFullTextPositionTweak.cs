/*
 * After the HUD starts, moves the "hands full" text that shows when holding a two-handed item. The
 * configured HandsFullTextPreset picks one set of local position, rotation angles, scale and
 * alpha, and the transform and text color are then updated from that set.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class HandsFullTextPositionTweak
    {
        [HarmonyPatch(nameof(HUDManager.Start))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            // Preset values are local to the text's parent transform.
            Transform handsFullTransform = __instance.holdingTwoHandedItem.transform;
            Vector3 position;
            Vector3 eulerAngles;
            Vector3 scale;
            float alpha;

            // Only BelowChat and AboveTooltips rotate the text, and only BelowChat lowers its
            // alpha, to 0.366.
            switch (ConfigManager.HandsFullTextPresetSelection.Value)
            {
                case HandsFullTextPreset.BelowInventory:
                    position = new Vector3(0f, -262.6901f, 24.8253f);
                    eulerAngles = Vector3.zero;
                    scale = new Vector3(1.7248f, 1.7248f, 1.7248f);
                    alpha = 1f;
                    break;
                case HandsFullTextPreset.AboveInventory:
                    position = new Vector3(0f, -153.6261f, 24.8253f);
                    eulerAngles = Vector3.zero;
                    scale = new Vector3(1.7248f, 1.7248f, 1.7248f);
                    alpha = 1f;
                    break;
                case HandsFullTextPreset.TopOfScreen:
                    position = new Vector3(0f, 230.464f, 24.8253f);
                    eulerAngles = Vector3.zero;
                    scale = new Vector3(1.7248f, 1.7248f, 1.7248f);
                    alpha = 1f;
                    break;
                case HandsFullTextPreset.AboveVanillaStaminaHealthUI:
                    position = new Vector3(-327.2649f, 216.0129f, 24.8253f);
                    eulerAngles = Vector3.zero;
                    // Only this preset and AboveTooltips scale X and Y differently from Z.
                    scale = new Vector3(1.4248f, 1.4248f, 1.7248f);
                    alpha = 1f;
                    break;
                case HandsFullTextPreset.BelowChat:
                    position = new Vector3(-343.9384f, -248.2916f, 24.8253f);
                    eulerAngles = new Vector3(0f, 0f, 4.3f);
                    scale = new Vector3(1.7248f, 1.7248f, 1.7248f);
                    alpha = 0.366f;
                    break;
                case HandsFullTextPreset.AboveTooltips:
                    position = new Vector3(377.8974f, 205.0974f, 24.8253f);
                    eulerAngles = new Vector3(0f, 16.8352f, 0f);
                    scale = new Vector3(1.2f, 1.2f, 1.7248f);
                    alpha = 1f;
                    break;
                // Any other preset value returns before anything is touched, keeping the game's
                // layout.
                default:
                    return;
            }

            // Euler angles are in degrees, so BelowChat tilts the text 4.3 degrees about Z.
            handsFullTransform.SetLocalPositionAndRotation(position, Quaternion.Euler(eulerAngles));
            handsFullTransform.localScale = scale;

            // Color is a struct, so the alpha must be set on the copy and the copy assigned back
            // to take effect; Clamp01 keeps the alpha between 0 and 1.
            Color color = __instance.holdingTwoHandedItem.color;
            color.a = Mathf.Clamp01(alpha);
            __instance.holdingTwoHandedItem.color = color;
        }
    }
}
