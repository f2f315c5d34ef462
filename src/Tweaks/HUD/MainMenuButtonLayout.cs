/*
 * Hides named main menu buttons and moves the remaining visible ones into fixed vertical positions
 * taken from the standard buttons, so no gap is left.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD;

internal static class MainMenuButtonLayout
{
    private const string MainButtonsPath = "Canvas/MenuContainer/MainButtons";
    /// <summary>
    /// Visible buttons are given slots in this order.
    /// </summary>
    private static readonly string[] ButtonOrder =
    {
        "HostButton",
        "JoinACrew",
        "StartLAN",
        "SettingsButton",
        "Credits",
        "QuitButton"
    };
    /// <summary>
    /// The current y positions of these buttons define the slots. StartLAN is not among them, so at
    /// most five slots exist.
    /// </summary>
    private static readonly string[] SlotSources =
    {
        "HostButton",
        "JoinACrew",
        "SettingsButton",
        "Credits",
        "QuitButton"
    };

    internal static void Hide(params string[] childNames)
    {
        var buttonParent = GameObject.Find(MainButtonsPath);
        if (buttonParent == null)
            return;
        var parent = buttonParent.transform;
        for (var i = 0; i < childNames.Length; i++)
        {
            var child = parent.Find(childNames[i]);
            if (child != null)
                child.gameObject.SetActive(false);
        }

        var slots = new List<float>();
        for (var i = 0; i < SlotSources.Length; i++)
        {
            var child = parent.Find(SlotSources[i]) as RectTransform;
            if (child != null)
                slots.Add(child.anchoredPosition.y);
        }

        // If no slot source is found, nothing is moved.
        if (slots.Count == 0)
            return;
        var activeCount = 0;
        for (var i = 0; i < ButtonOrder.Length; i++)
        {
            var child = parent.Find(ButtonOrder[i]);
            if (child != null && child.gameObject.activeSelf)
                activeCount++;
        }

        // Visible buttons take the last activeCount slots in order. For example, with five slots
        // and four visible buttons, nextSlot starts at 1, so HostButton gets JoinACrew's y. With
        // more visible buttons than slots, it starts at 0 and the overflow shares the last slot.
        var nextSlot = Mathf.Max(0, slots.Count - activeCount);
        for (var i = 0; i < ButtonOrder.Length; i++)
        {
            var child = parent.Find(ButtonOrder[i]);
            if (child == null || !child.gameObject.activeSelf || !(child is RectTransform rect))
                continue;
            var position = rect.anchoredPosition;
            position.y = slots[Mathf.Min(nextSlot, slots.Count - 1)];
            rect.anchoredPosition = position;
            nextSlot++;
        }
    }
}
