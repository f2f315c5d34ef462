// Stand-in for the InsanityDisplay mod (assembly InsanityDisplay): its EladsHUD compatibility,
// which adds the insanity meter and writes the insanity percentage.
using TMPro;
using UnityEngine;

namespace LC_InsanityDisplay.Plugin.ModCompatibility
{
    public static class EladsHUDCompatibility
    {
        public static TextMeshProUGUI InsanityPercentageText { get; set; }
        /// <summary>The insanity level shown, 0 to 1.</summary>
        public static float Insanity { get; set; }

        public static void Start()
        {
            GameObject info = GameObject.Find("Systems/UI/Canvas/IngamePlayerHUD/PlayerInfo(Clone)/InsanityMeter/InsanityInfo");
            if (info != null) InsanityPercentageText = info.GetComponent<TextMeshProUGUI>();
        }

        public static void UpdatePercentageText()
        {
            if (InsanityPercentageText != null) InsanityPercentageText.text = Mathf.RoundToInt(Insanity * 100f) + "%";
        }
    }
}
