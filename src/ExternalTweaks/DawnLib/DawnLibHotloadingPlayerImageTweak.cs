/*
 * Swaps the player image in the player nameplate UI for a texture from this mod's asset bundle.
 * Load must run before Setup is called for the texture to be used; it tries the bundle a single
 * time and leaves the texture null on failure. The prefix fully replaces PlayerNameplateUI.Setup:
 * it always returns false, so the original never runs. It copies the username, and it assigns the
 * texture only when both the texture and the image exist.
 */
using Dawn.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NicheTweaks.Utils;

namespace NicheTweaks.ExternalTweaks.DawnLib
{
    internal static class DawnLibHotloadingPlayerImageTweak
    {
        private const string AssetBundleFileName = "dawnlibuiassets";
        private const string PlayerImageAssetPath = "Assets/LethalCompany/Mods/plugins/NicheTweaks/DawnLibAssetReplacement/PlayerStaringAtScreen.png";

        private static Texture2D replacementTexture;
        private static bool loadAttempted;
        private static bool loggedMissingImage;

        internal static void Load()
        {
            // Only one attempt is made, even on failure, so a missing bundle is logged once rather
            // than on every call.
            if (loadAttempted) return;
            loadAttempted = true;
            if (!AssetBundleUtils.TryLoadAsset(
                AssetBundleFileName,
                PlayerImageAssetPath,
                out replacementTexture,
                out string logicalPath))
            {
                Log.Error($"DawnLib hotload UI image asset missing at {logicalPath}.");
                return;
            }

            Log.Info("DawnLib hotload UI image loaded.");
        }

        [HarmonyLib.HarmonyPatch(typeof(PlayerNameplateUI), "Setup")]
        [HarmonyLib.HarmonyPrefix]
        private static bool Prefix(
            GameNetcodeStuff.PlayerControllerB player,
            TMP_Text ____usernameText,
            RawImage ____image)
        {
            if (____usernameText != null)
                ____usernameText.text = player.playerUsername;

            // With no texture the original Setup is still skipped, and only the name has been set.
            if (replacementTexture == null)
                return false;

            if (____image == null)
            {
                // The static flag makes this error log once per session.
                if (!loggedMissingImage)
                {
                    Log.Error("DawnLib hotload UI image target was not found.");
                    loggedMissingImage = true;
                }
                return false;
            }

            ____image.texture = replacementTexture;
            return false;
        }
    }
}
