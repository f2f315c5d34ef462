/*
 * Keeps each player's voice volume across sessions in a text file under
 * Application.persistentDataPath. Players are keyed by Steam id or, when there is none, by trimmed
 * display name, and the global slider's value is stored too. When the quick menu starts, the file
 * is loaded into memory. A hidden persistent object, active only during the ship phase, polls
 * every 0.1 seconds and fills connected slots still at zero from memory, then restores the global
 * slider once. Closing the quick menu merges nonzero slider values into memory and rewrites the
 * file.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace NicheTweaks.Tweaks.QoL;

/// <summary>
/// The restore poller runs only while this component's GameObject is active; the saved data lives
/// in static fields shared with the save path.
/// </summary>
internal class SavePlayerVolume : MonoBehaviour {
    internal static SavePlayerVolume Instance;
    internal static QuickMenuManager QuickMenu;
    /// <summary>
    /// Turning the object on or off fires OnEnable or OnDisable, which start or stop polling; with
    /// no StartOfRound it is always turned off.
    /// </summary>
    internal static void RefreshFromShipPhase() {
        if (Instance == null) return;

        StartOfRound startOfRound = StartOfRound.Instance;
        bool shouldBeActive = startOfRound != null && startOfRound.inShipPhase;
        if (Instance.gameObject.activeSelf != shouldBeActive) Instance.gameObject.SetActive(shouldBeActive);
    }
    internal static void SaveFileSetup() {
        // savePath is set only here, so this must have run before LoadFromFile or
        // SaveCurrentVolumes.
        savePath = Path.Combine(Application.persistentDataPath, savedDataFileName);

        try {
            // Creates an empty file when it is missing and leaves an existing one as it is.
            if (!File.Exists(savePath)) File.WriteAllText(savePath, string.Empty);
            Log.Info("Player volume save file ready.");
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException) {
            Log.Error($"Player volume save file setup failed because {error.Message}.");
        }
    }
    internal static void LoadFromFile() {
        // All in-memory state is reset before reading, so a missing or unreadable file leaves
        // nothing from an earlier load.
        savedVolumes.Clear();
        savedGlobalVolume = null;
        pendingGlobalRestore = false;
        if (!File.Exists(savePath)) return;

        string[] lines;
        try { lines = File.ReadAllLines(savePath); }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException) {
            Log.Error($"Player volume save file could not be read because {error.Message}.");
            return;
        }

        for (int index = 0; index < lines.Length; index++) {
            string line = lines[index];
            if (string.IsNullOrWhiteSpace(line)) continue;

            // A line with exactly two fields is either the global entry or a Steam id and volume
            // pair; any other line goes to the three-field parse below.
            string[] parts = line.Split(splitSymbol);

            if (parts.Length == 2) {
                if (parts[0].Equals(GlobalVolumeKey, StringComparison.OrdinalIgnoreCase)) {
                    if (float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float globalVolume)) savedGlobalVolume = globalVolume;
                    continue;
                }

                if (!ulong.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong oldSteamId)) continue;
                if (!float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float oldVolume)) continue;

                savedVolumes[SteamVolumeKey + oldSteamId.ToString(CultureInfo.InvariantCulture)] = oldVolume;
                continue;
            }

            // The line is cut at its first two separators; for example "steam;123;0.75" gives type
            // "steam", value "123" and volume "0.75", stored under key "steam:123".
            int firstSeparatorIndex = line.IndexOf(splitSymbol);
            if (firstSeparatorIndex < 0) continue;

            int secondSeparatorIndex = line.IndexOf(splitSymbol, firstSeparatorIndex + 1);
            if (secondSeparatorIndex < 0) continue;

            string entryType = line.Substring(0, firstSeparatorIndex);
            string entryValue = line.Substring(firstSeparatorIndex + 1, secondSeparatorIndex - firstSeparatorIndex - 1);
            // Everything after the second separator is the volume, so a line with a fourth field
            // fails the float parse and is skipped.
            string volumeText = line[(secondSeparatorIndex + 1)..];
            if (!float.TryParse(volumeText, NumberStyles.Float, CultureInfo.InvariantCulture, out float volume)) continue;

            if (entryType.Equals(SteamEntryType, StringComparison.OrdinalIgnoreCase)) {
                if (!ulong.TryParse(entryValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong steamId)) continue;
                savedVolumes[SteamVolumeKey + steamId.ToString(CultureInfo.InvariantCulture)] = volume;
            }
            else if (entryType.Equals(NameEntryType, StringComparison.OrdinalIgnoreCase)) {
                string playerName;

                // Names are stored as Base64 of their UTF-8 bytes, so a name can never contain the
                // separator; text that is not valid Base64 drops the line.
                try { playerName = Encoding.UTF8.GetString(Convert.FromBase64String(entryValue)); }
                catch (FormatException) {
                    Log.Warn("Skipped a saved player volume with an invalid name.");
                    continue;
                }

                if (string.IsNullOrWhiteSpace(playerName)) continue;
                // Trimmed to match the key that FindPlayerKey builds from the slot's name header.
                savedVolumes[NameVolumeKey + playerName.Trim()] = volume;
            }
        }

        // The global value is restored only if one was read and the global volume option is
        // enabled.
        pendingGlobalRestore = savedGlobalVolume.HasValue && ConfigManager.EnableGlobalVolumeMeter.Value;
    }

    private void Awake() {
        // Starts inactive, so polling begins only when RefreshFromShipPhase turns the object on.
        gameObject.SetActive(false);
    }
    private void OnEnable() {
        // The first restore runs at once and then repeats every 0.1 seconds while the object is
        // active.
        InvokeRepeating(nameof(RestoreSavedVolumes), 0f, 0.1f);
    }
    private void OnDisable() {
        CancelInvoke(nameof(RestoreSavedVolumes));
    }
    private void RestoreSavedVolumes() {
        if (QuickMenu == null || QuickMenu.playerListSlots is null) return;

        foreach (PlayerListSlot playerListSlot in QuickMenu.playerListSlots) {
            // A slider at exactly 0 counts as not yet set; any other value is left alone, so
            // polling never overrides a value already in place.
            if (!playerListSlot.isConnected || playerListSlot.volumeSlider == null || playerListSlot.volumeSlider.value != 0f) continue;

            string playerKey = FindPlayerKey(playerListSlot);
            if (playerKey is null || !savedVolumes.TryGetValue(playerKey, out float savedVolume)) continue;

            playerListSlot.volumeSlider.value = savedVolume;
        }

        if (!pendingGlobalRestore || !savedGlobalVolume.HasValue) return;

        Slider globalSlider = GlobalVoiceVolumeOverlay.GlobalSlider;
        if (globalSlider == null) return;
        // SetValueWithoutNotify skips the onValueChanged listener, which would otherwise copy the
        // global value over the per-player volumes just restored.
        globalSlider.SetValueWithoutNotify(savedGlobalVolume.Value);
        // Cleared so the global value is restored once per load, not on every poll.
        pendingGlobalRestore = false;
    }
    internal static void SaveCurrentVolumes() {
        if (QuickMenu == null || QuickMenu.playerListSlots is null) return;

        foreach (PlayerListSlot playerListSlot in QuickMenu.playerListSlots) {
            if (!playerListSlot.isConnected || playerListSlot.volumeSlider == null) continue;

            float volume = playerListSlot.volumeSlider.value;
            // Zero volumes are never saved, matching the restore rule that 0 means not set; the
            // player's older saved value stays.
            if (volume == 0f) continue;

            string playerKey = FindPlayerKey(playerListSlot);
            if (playerKey is null) continue;
            // Merges into the loaded entries, so players absent from this session keep their saved
            // volumes.
            savedVolumes[playerKey] = volume;
        }

        // Null when the option is off or no global slider exists, which leaves the global line out
        // of the file.
        savedGlobalVolume = ConfigManager.EnableGlobalVolumeMeter.Value && GlobalVoiceVolumeOverlay.GlobalSlider != null
            ? GlobalVoiceVolumeOverlay.GlobalSlider.value : null;

        List<string> lines = new(savedVolumes.Count + (savedGlobalVolume.HasValue ? 1 : 0));
        if (savedGlobalVolume.HasValue) lines.Add($"{GlobalVolumeKey}{splitSymbol}{savedGlobalVolume.Value.ToString(CultureInfo.InvariantCulture)}");

        foreach (KeyValuePair<string, float> savedVolume in savedVolumes) {
            string volumeText = savedVolume.Value.ToString(CultureInfo.InvariantCulture);

            // Every entry is written in three-field form, for example key "steam:123" with 0.75
            // becomes "steam;123;0.75"; the two-field Steam form is only ever read.
            if (savedVolume.Key.StartsWith(SteamVolumeKey, StringComparison.Ordinal)) lines.Add($"{SteamEntryType}{splitSymbol}{savedVolume.Key[SteamVolumeKey.Length..]}{splitSymbol}{volumeText}");
            else if (savedVolume.Key.StartsWith(NameVolumeKey, StringComparison.Ordinal)) lines.Add($"{NameEntryType}{splitSymbol}{Convert.ToBase64String(Encoding.UTF8.GetBytes(savedVolume.Key[NameVolumeKey.Length..]))}{splitSymbol}{volumeText}");
        }

        // The whole file is replaced; a failed write is logged and leaves memory as it is.
        try { File.WriteAllLines(savePath, lines); }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException) {
            Log.Error($"Player volumes could not be saved: {error.Message}.");
            return;
        }

        Log.Debug($"Player volume settings saved with {savedVolumes.Count} entries.");
    }
    private static string FindPlayerKey(PlayerListSlot playerListSlot) {
        // A Steam id of 0 is treated as none, and the slot falls back to its displayed name.
        if (playerListSlot.playerSteamId != 0ul) return SteamVolumeKey + playerListSlot.playerSteamId.ToString(CultureInfo.InvariantCulture);

        string playerName = playerListSlot.usernameHeader.text.Trim();
        // A blank name gives null, and both callers then skip the slot.
        return playerName.Length == 0 ? null : NameVolumeKey + playerName;
    }

    private const string savedDataFileName = "NicheTweaksPlayerVolumes.txt";
    private const char splitSymbol = ';';
    private const string GlobalVolumeKey = "global";
    private const string SteamVolumeKey = "steam:";
    private const string NameVolumeKey = "name:";
    private const string SteamEntryType = "steam";
    private const string NameEntryType = "name";
    /// <summary>
    /// Keys compare without case, so names that differ only in case share one entry.
    /// </summary>
    private static readonly Dictionary<string, float> savedVolumes = new(StringComparer.OrdinalIgnoreCase);
    private static string savePath;
    private static float? savedGlobalVolume;
    private static bool pendingGlobalRestore;
}

/// <summary>
/// Hooks game lifecycle points to create the poller, load and save volumes, and keep the poller's
/// active state in step with the ship phase.
/// </summary>
internal static class PlayerVolumeSavingTweak {
    [HarmonyPatch(typeof(RoundManager), nameof(RoundManager.Start))]
    [HarmonyPostfix]
    private static void RoundManagerStartPostfix() {
        // Created once and kept across scene loads; if it is destroyed, the Unity null check makes
        // a new one here.
        if (SavePlayerVolume.Instance == null) {
            GameObject volumeSaverHolder = new("LordaVex.NicheTweaks.SavePlayerVolume");
            UnityEngine.Object.DontDestroyOnLoad(volumeSaverHolder);
            SavePlayerVolume.Instance = volumeSaverHolder.AddComponent<SavePlayerVolume>();
        }

        SavePlayerVolume.RefreshFromShipPhase();
    }
    [HarmonyPatch(typeof(QuickMenuManager), nameof(QuickMenuManager.Start))]
    [HarmonyPostfix]
    private static void QuickMenuStartPostfix(QuickMenuManager __instance) {
        // The menu is stored so the poller and the save can reach its slots, and each new menu
        // reloads the file.
        SavePlayerVolume.QuickMenu = __instance;
        SavePlayerVolume.LoadFromFile();
        SavePlayerVolume.RefreshFromShipPhase();
    }
    [HarmonyPatch(typeof(QuickMenuManager), nameof(QuickMenuManager.CloseQuickMenu))]
    [HarmonyPostfix]
    private static void CloseQuickMenuPostfix() {
        // Saves first, then updates the poller's active state.
        SavePlayerVolume.SaveCurrentVolumes();
        SavePlayerVolume.RefreshFromShipPhase();
    }
    [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.OnDestroy))]
    [HarmonyPostfix]
    private static void StartOfRoundDestroyPostfix() {
        // Cleared so the poller and the save skip the destroyed menu's slots.
        SavePlayerVolume.QuickMenu = null;
        SavePlayerVolume.RefreshFromShipPhase();
    }
    [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.ResetPlayersLoadedValueClientRpc))]
    [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.SetShipReadyToLand))]
    [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.SyncShipUnlockablesClientRpc))]
    [HarmonyPostfix]
    private static void Postfix() {
        // Each of these three round methods is followed by a check of the ship phase.
        SavePlayerVolume.RefreshFromShipPhase();
    }
}
