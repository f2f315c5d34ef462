/*
 * Names a brand-new save after the lobby's server name when hosting starts. The prefix decides,
 * before MenuManager.StartHosting runs, whether the current save file is the unused new slot, and
 * hands that answer to the postfix through Harmony's __state, so the check sees the file state
 * from before hosting. The postfix reads the server name from the host settings text field, stores
 * it under the save's alias key, and asks the save-list plugin to refresh its name fields.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.BetterSaves
{
    [HarmonyPatch(typeof(MenuManager))]
    internal static class BetterSavesAutoRename
    {
        [HarmonyPatch(nameof(MenuManager.StartHosting))]
        [HarmonyPrefix]
        private static void Prefix(out bool __state)
        {
            __state = IsNewSlot();
        }

        internal static bool IsNewSlot()
        {
            var saveFileName = GameNetworkManager.Instance.currentSaveFileName;
            // True only when the name equals the prefix plus the plugin's new-slot number (for
            // number 4, "LCSaveFile4") and no file of that name exists yet.
            return saveFileName == "LCSaveFile" + LCBetterSaves.Plugin.newSaveFileNum && !ES3.FileExists(saveFileName);
        }

        [HarmonyPatch(nameof(MenuManager.StartHosting))]
        [HarmonyPostfix]
        private static void Postfix(bool __state)
        {
            if (!__state) return;
            var serverNameInput = GameObject.Find("Canvas/MenuContainer/LobbyHostSettings/HostSettingsContainer/LobbyHostOptions/OptionsNormal/ServerNameField/Text Area/Text");
            if (serverNameInput == null) return;

            var serverNameText = serverNameInput.GetComponent<TMPro.TMP_Text>();
            if (serverNameText == null) return;

            // Trimmed first, with the zero-width space that the displayed text ends with. A blank
            // name leaves the save's existing name alone.
            var name = serverNameText.text.Replace("\u200B", string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(name)) return;

            // Written into the current save file itself, under the key Alias_BetterSaves.
            ES3.Save<string>("Alias_BetterSaves", name, GameNetworkManager.Instance.currentSaveFileName);

            LCBetterSaves.Plugin.RefreshNameFields();
        }
    }
}
