/*
 * Suppresses the achievement popup after the achievement canvas queues one. The postfix walks
 * every child transform, inactive ones included, and deactivates each one whose name contains
 * "Achievement" or "Popup"; the component's own object is part of that search. It then mutes every
 * AudioSource under the same object, so a queued popup is also silent.
 */
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.DawnLib
{
    [HarmonyLib.HarmonyPatch]
    internal static class DawnLibAchievementPopupTweak
    {
        [HarmonyLib.HarmonyPatch(typeof(Dusk.AchievementUIGetCanvas), "QueuePopup")]
        [HarmonyLib.HarmonyPostfix]
        private static void Postfix(object __instance)
        {
            // The method is patched by name, so the instance arrives as object, and anything that
            // is not a Component is ignored.
            if (__instance is not Component component) return;
            Transform[] transforms = component.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < transforms.Length; i++)
            {
                Transform candidate = transforms[i];
                if (candidate.name.Contains("Achievement") || candidate.name.Contains("Popup"))
                    candidate.gameObject.SetActive(false);
            }

            AudioSource[] audioSources = component.GetComponentsInChildren<AudioSource>(true);
            for (int i = 0; i < audioSources.Length; i++)
                audioSources[i].mute = true;
        }
    }
}
