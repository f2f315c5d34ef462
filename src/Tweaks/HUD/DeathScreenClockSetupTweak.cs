/*
 * Shows the in-game clock on the spectate screen after death. At HUD start, the setup patch clones
 * the HUD clock under SpectateUI and stores the clone's text in DeathScreenClockRuntime.Clock, and
 * every later SetClock call copies the HUD clock text into it. If SpectateUI is not found, Clock
 * stays null and the update patch does nothing.
 */
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD
{
    /// <summary>
    /// The clock cloned onto the death screen, shared by the setup and update patches.
    /// </summary>
    internal static class DeathScreenClockRuntime
    {
        internal static TextMeshProUGUI? Clock;
    }

    [HarmonyPatch(typeof(HUDManager))]
    internal static class DeathScreenClockSetupTweak
    {
        [HarmonyPatch(nameof(HUDManager.Start))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            GameObject original = __instance.clockNumber.gameObject;
            GameObject parent = GameObject.Find("Systems/UI/Canvas/DeathScreen/SpectateUI");
            if (parent == null)
                return;

            GameObject clockClone = Object.Instantiate(original, parent.transform);
            clockClone.name = "LordaVex.NicheTweaks.DeathScreenClock";
            // The clone is activated whatever the original's active state was.
            clockClone.SetActive(value: true);

            RectTransform clockRect = clockClone.GetComponent<RectTransform>();
            clockRect.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            clockRect.localPosition = new Vector3(-369.5971f, 217.0461f, 0f);

            DeathScreenClockRuntime.Clock = clockClone.GetComponentInChildren<TextMeshProUGUI>();
        }
    }

    [HarmonyPatch(typeof(HUDManager))]
    internal static class DeathScreenClockTweak
    {
        [HarmonyPatch(nameof(HUDManager.SetClock))]
        [HarmonyPostfix]
        private static void Postfix(HUDManager __instance)
        {
            TextMeshProUGUI? cloneClock = DeathScreenClockRuntime.Clock;
            if (cloneClock == null)
                return;

            // Newlines become spaces so a two-line clock fits on one line: "a\nb" becomes "a b".
            cloneClock.text = __instance.clockNumber.text.Replace("\n", " ");
        }
    }
}
