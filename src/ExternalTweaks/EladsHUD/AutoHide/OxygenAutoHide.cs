/*
 * Hides the oxygen meter while oxygen stays above a configured level. Start caches the meter's
 * CanvasGroup, adding one if it is missing, along with the text of the meter's StaminaInfo child.
 * Each LateUpdate parses the percentage from that text, counts how long it has been above the
 * threshold, and fades the meter out after the delay or back in otherwise. The enable option is
 * read again every frame, so turning it off leaves the alpha where it is.
 */
using TMPro;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.AutoHide
{
    internal class OxygenAutoHide : MonoBehaviour
    {
        private float hideDelayTimer = 0f;
        private CanvasGroup cachedGroup;
        private TMP_Text cachedText;

        private void Start()
        {
            GameObject playerInfo = GameObject.Find(EladsHUDHelper.PlayerInfoName);
            if (playerInfo == null) return;

            Transform meter = playerInfo.transform.Find("OxygenMeter");
            if (meter == null) return;

            cachedGroup = meter.GetComponent<CanvasGroup>();
            if (cachedGroup == null) cachedGroup = meter.gameObject.AddComponent<CanvasGroup>();

            Transform infoTransform = meter.Find("StaminaInfo");
            if (infoTransform != null) cachedText = infoTransform.GetComponent<TMP_Text>();
        }

        private void LateUpdate()
        {
            if (!ConfigManager.EladsHUDAutoHideOxygen.Value) return;
            if (cachedGroup == null || cachedText == null) return;

            float deltaTime = Time.deltaTime;
            float hideDelay = ConfigManager.EladsHUDAutoHideOxygenDelay.Value;
            string text = cachedText.text;
            // Only the part before the first rich-text tag is a number: "85<size=75%>…" gives
            // "85". A '<' at index 0 keeps the whole text, which then fails to parse.
            int sizeTagIndex = text.IndexOf('<');
            string numberPart = sizeTagIndex > 0 ? text.Substring(0, sizeTagIndex) : text;
            numberPart = numberPart.Trim();

            // A failed parse leaves currentPercent at 0, which is not above any non-negative
            // threshold, so unparseable text keeps the meter shown.
            float.TryParse(numberPart, out float currentPercent);
            // The setting is a fraction: 0.9 becomes 90, so 85% is not above it and the meter
            // stays visible.
            float thresholdPercent = ConfigManager.EladsHUDAutoHideOxygenValue.Value * 100f;
            bool isAboveThreshold = currentPercent > thresholdPercent;

            if (isAboveThreshold)
            {
                hideDelayTimer += deltaTime;
                // While oxygen is above the threshold, the meter keeps fading back in during the
                // delay and only starts fading out once the timer reaches the delay.
                if (hideDelayTimer >= hideDelay)
                {
                    cachedGroup.alpha = Mathf.MoveTowards(cachedGroup.alpha, 0f, deltaTime * 3f);
                    return;
                }
                cachedGroup.alpha = Mathf.MoveTowards(cachedGroup.alpha, 1f, deltaTime * 3f);
                return;
            }

            hideDelayTimer = 0f;
            cachedGroup.alpha = Mathf.MoveTowards(cachedGroup.alpha, 1f, deltaTime * 3f);
        }
    }
}
