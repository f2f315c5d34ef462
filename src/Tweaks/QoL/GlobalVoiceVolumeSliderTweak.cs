/*
 * Adds one extra volume slider to the quick menu's player list that sets every player's voice
 * slider at once. On QuickMenuManager.Start it copies the first slot's volume slider into a new
 * holder at the top-right of the panel. The copy is made fully opaque and interactable, and its
 * changes go to ApplyGlobalVolumeToAllSlots. When a user is added to the list, a coroutine waits
 * one frame and then pushes the global value onto all slots. GlobalSlider is shared state that is
 * also read elsewhere.
 */
using System.Collections;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace NicheTweaks.Tweaks.QoL;

[HarmonyPatch(typeof(QuickMenuManager))]
internal static class GlobalVoiceVolumeSliderTweak {
    [HarmonyPatch(nameof(QuickMenuManager.Start))]
    [HarmonyPostfix]
    [HarmonyAfter("me.swipez.melonloader.morecompany")]
    public static void StartPostfix(QuickMenuManager __instance) {
        // Only one global slider is built; a destroyed one compares equal to null, so a later
        // Start builds a new one.
        if (GlobalVoiceVolumeOverlay.GlobalSlider != null) return;

        // The first slot's slider is the template that gets copied.
        Slider sourceSlider = __instance.playerListSlots[0].volumeSlider;
        if (sourceSlider == null) return;

        Transform playerListRoot = __instance.playerListPanel.transform.Find("Image");
        if (playerListRoot == null) return;

        GameObject sliderHolder = new("LordaVex.NicheTweaks.GlobalVoiceHolder", typeof(RectTransform));
        sliderHolder.transform.SetParent(playerListRoot, false);
        RectTransform sliderHolderRectTransform = sliderHolder.GetComponent<RectTransform>();
        sliderHolderRectTransform.anchorMin = new Vector2(1f, 1f);
        sliderHolderRectTransform.anchorMax = new Vector2(1f, 1f);
        sliderHolderRectTransform.pivot = new Vector2(1f, 1f);
        // The pivot and anchors are at the top-right corner, so the holder sits 2 units past the
        // right edge and 13 units down from the top.
        sliderHolderRectTransform.anchoredPosition = new Vector2(2f, -13f);
        sliderHolderRectTransform.sizeDelta = new Vector2(125f, 20f);

        GlobalVoiceVolumeOverlay.GlobalSlider = Object.Instantiate(sourceSlider, sliderHolder.transform);
        GlobalVoiceVolumeOverlay.GlobalSlider.name = "LordaVex.NicheTweaks.GlobalVoiceVolume";
        RectTransform sliderRectTransform = GlobalVoiceVolumeOverlay.GlobalSlider.GetComponent<RectTransform>();
        sliderRectTransform.anchorMin = sliderRectTransform.anchorMax = sliderRectTransform.pivot = new Vector2(0.5f, 0.5f);
        sliderRectTransform.anchoredPosition = Vector2.zero;
        sliderRectTransform.sizeDelta = sourceSlider.GetComponent<RectTransform>().sizeDelta;

        // Every image's alpha is forced to 1, so the copy is opaque whatever the template's images
        // had.
        foreach (Image image in GlobalVoiceVolumeOverlay.GlobalSlider.GetComponentsInChildren<Image>()) image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
        GlobalVoiceVolumeOverlay.GlobalSlider.interactable = true;

        // Starts from the template slot's value, so creating the slider does not change any
        // volume.
        GlobalVoiceVolumeOverlay.GlobalSlider.value = sourceSlider.value;
        // The listener holds this menu instance, so every later change writes to this menu's
        // slots.
        GlobalVoiceVolumeOverlay.GlobalSlider.onValueChanged.AddListener(value => GlobalVoiceVolumeOverlay.ApplyGlobalVolumeToAllSlots(__instance, value));
    }
    [HarmonyPatch(nameof(QuickMenuManager.AddUserToPlayerList))]
    [HarmonyPostfix]
    private static void AddUserToPlayerListPostfix(QuickMenuManager __instance) {
        if (GlobalVoiceVolumeOverlay.GlobalSlider == null) return;

        // The refresh waits one frame instead of running inside AddUserToPlayerList.
        __instance.StartCoroutine(GlobalVoiceVolumeOverlay.RefreshNextFrame(__instance));
    }
}

internal static class GlobalVoiceVolumeOverlay {
    internal static Slider GlobalSlider;

    internal static IEnumerator RefreshNextFrame(QuickMenuManager quickMenuManager) {
        yield return null;

        // The slider is checked again because it may have been destroyed during the wait.
        if (GlobalSlider != null) ApplyGlobalVolumeToAllSlots(quickMenuManager, GlobalSlider.value);
    }
    internal static void ApplyGlobalVolumeToAllSlots(QuickMenuManager quickMenuManager, float value) {
        foreach (PlayerListSlot playerListSlot in quickMenuManager.playerListSlots) {
            // Empty or destroyed slots and slots without a slider are skipped instead of stopping
            // the loop.
            if (playerListSlot is null || playerListSlot.volumeSlider == null) continue;

            playerListSlot.volumeSlider.value = value;
        }
    }
}
