/*
 * Applies the HUD tweaks chosen in the config once HUDManager.Start has run. It first deactivates
 * the oxygen dividers, the oxygen percentage and the carry weight objects when their options are
 * on. It then attaches the auto-hide components to the HUDManager's own object; those components
 * run their own Start later and look up their targets then. The oxygen and insanity steps also
 * require the matching Keys flags, and any object lookup that finds nothing is simply skipped.
 */
using System;
using HarmonyLib;
using NicheTweaks.ExternalTweaks.EladsHUD.AutoHide;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD
{
    [HarmonyLib.HarmonyPatch(typeof(HUDManager))]
    internal static class EladsHUDTweak
    {
        [HarmonyLib.HarmonyPatch("Start")]
        [HarmonyLib.HarmonyPostfix]
        private static void OnStart(HUDManager __instance)
        {
            if (Keys.HasOxygen && ConfigManager.EladsHUDHidePercentDividers.Value)
            {
                GameObject oxygenDivider = GameObject.Find(EladsHUDHelper.OxygenDivider);
                if (oxygenDivider != null) oxygenDivider.SetActive(false);
                GameObject copyDivider = GameObject.Find(EladsHUDHelper.OxygenDividerClone);
                if (copyDivider != null) copyDivider.SetActive(false);
            }

            if (Keys.HasOxygen && ConfigManager.EladsHUDHideOxygenPercentage.Value)
            {
                GameObject oxygenInfo = GameObject.Find(EladsHUDHelper.OxygenInfo);
                if (oxygenInfo != null) oxygenInfo.SetActive(false);
            }

            if (ConfigManager.HideEladsHUDWeight.Value)
            {
                GameObject carryInfo = GameObject.Find(EladsHUDHelper.CarryInfo);
                if (carryInfo != null) carryInfo.SetActive(false);
            }

            if (ConfigManager.EladsHUDAutoHideStamina.Value)
            {
                Type pluginType = AccessTools.TypeByName(EladsHUDHelper.CustomHUDPlugin);
                // The custom HUD plugin's static detailedStamina field and its Value are read by
                // reflection, and any missing step yields null.
                object detailedStaminaConfig = pluginType == null ? null : AccessTools.Field(pluginType, "detailedStamina")?.GetValue(null);
                object detailedStaminaValue = detailedStaminaConfig == null ? null : AccessTools.Property(detailedStaminaConfig.GetType(), "Value")?.GetValue(detailedStaminaConfig);
                // Any non-null Value leads to the stamina info object being deactivated.
                if (detailedStaminaValue != null)
                {
                    GameObject staminaInfo = GameObject.Find(EladsHUDHelper.StaminaInfo);
                    if (staminaInfo != null) staminaInfo.SetActive(false);
                }

                // This is added even when the info object was deactivated; StaminaAutoHide finds
                // its children with Transform.Find, which also returns inactive ones.
                __instance.gameObject.AddComponent<StaminaAutoHide>();
            }

            if (Keys.HasInsanityDisplay && ConfigManager.EladsHUDAutoHideInsanity.Value)
                __instance.gameObject.AddComponent<InsanityAutoHide>();

            if (Keys.HasOxygen && ConfigManager.EladsHUDAutoHideOxygen.Value)
                __instance.gameObject.AddComponent<OxygenAutoHide>();
        }
    }
}
