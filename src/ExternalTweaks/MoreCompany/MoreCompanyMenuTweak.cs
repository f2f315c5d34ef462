/*
 * Adjusts MoreCompany's UI according to config. It can colour the cosmetics activate button orange
 * in the in-game quick menu and the main menu, hide the main-menu button, and hide the crew-count
 * object after hosting. The postfixes are ordered after MoreCompany's own patches, find their
 * objects by scene path, and do nothing when those objects are absent.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace NicheTweaks.ExternalTweaks.MoreCompany
{
    internal static class MoreCompanyMenuTweak
    {
        /// <summary>
        /// This is RGB 255, 144, 0 on a 0–255 scale.
        /// </summary>
        private static readonly Color MoreCompanyOrange = new(1f, 0.5647f, 0f);

        private const string QuickMenuCosmeticsButtonPath = "Systems/UI/Canvas/GlobalScale/ActivateButton";
        /// <summary>
        /// The main-menu button sits under a cloned overlay at the scene root, unlike the
        /// quick-menu path under Systems.
        /// </summary>
        private const string MainMenuCosmeticsButtonPath = "TestOverlay(Clone)/Canvas/GlobalScale/ActivateButton";
        private const string CrewCountPath = "MC_CrewCount";

        [HarmonyPatch(typeof(HUDManager), nameof(HUDManager.Start))]
        [HarmonyPostfix]
        [HarmonyAfter("me.swipez.melonloader.morecompany")]
        private static void OnHudManagerStart()
        {
            if (!ConfigManager.MoreCompanyOrangeCosmeticButton.Value) return;

            var quickMenuCosmeticsButton = GameObject.Find(QuickMenuCosmeticsButtonPath);

            if (quickMenuCosmeticsButton != null && quickMenuCosmeticsButton.TryGetComponent<Image>(out var image))
            {
                image.color = MoreCompanyOrange;
            }
        }

        [HarmonyPatch(typeof(MenuManager), nameof(MenuManager.Start))]
        [HarmonyPostfix]
        [HarmonyAfter("me.swipez.melonloader.morecompany")]
        private static void OnMenuManagerStart()
        {
            var mainMenuCosmeticsButton = GameObject.Find(MainMenuCosmeticsButtonPath);

            // A missing button skips both the colour and the hide options.
            if (mainMenuCosmeticsButton == null) return;

            if (ConfigManager.MoreCompanyOrangeCosmeticButton.Value && mainMenuCosmeticsButton.TryGetComponent<Image>(out var image))
            {
                image.color = MoreCompanyOrange;
            }

            // The colour is applied before hiding, so the button keeps it if it is shown again.
            if (ConfigManager.HideMoreCompanyMenuButton.Value)
            {
                mainMenuCosmeticsButton.SetActive(false);
            }
        }

        /// <summary>
        /// The type plus the two method names make this one postfix for both ClickHostButton and
        /// LAN_HostSetLocal.
        /// </summary>
        [HarmonyPatch(typeof(MenuManager))]
        [HarmonyPatch(nameof(MenuManager.ClickHostButton))]
        [HarmonyPatch("LAN_HostSetLocal")]
        [HarmonyPostfix]
        private static void OnClickHostButton()
        {
            if (!ConfigManager.HideMoreCompanyCrewCount.Value) return;

            // A bare name matches any active object with that name, not only root objects.
            var crewCount = GameObject.Find(CrewCountPath);

            if (crewCount != null)
            {
                crewCount.SetActive(false);
            }
        }
    }
}
