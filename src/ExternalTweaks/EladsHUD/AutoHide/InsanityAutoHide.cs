/*
 * Fades the insanity meter out once its text stops changing and brings it back the moment the text
 * changes. Start finds the meter under the player info object, adds a CanvasGroup if it has none,
 * and caches its InsanityInfo text. If any lookup fails, LateUpdate does nothing for the life of
 * the component. Each LateUpdate compares the text with the previous frame's text, so any change
 * resets the delay timer and snaps alpha to 1.
 */
using TMPro;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.AutoHide
{
    internal class InsanityAutoHide : MonoBehaviour
    {
        private float hideDelayTimer = 0f;
        private CanvasGroup cachedGroup;
        private TMP_Text cachedText;
        private string lastText;

        private void Start()
        {
            GameObject playerInfo = GameObject.Find(EladsHUDHelper.PlayerInfoName);
            if (playerInfo == null) return;

            Transform insanityMeter = playerInfo.transform.Find("InsanityMeter");
            if (insanityMeter == null) return;

            cachedGroup = insanityMeter.GetComponent<CanvasGroup>();
            if (cachedGroup == null) cachedGroup = insanityMeter.gameObject.AddComponent<CanvasGroup>();

            Transform infoTransform = insanityMeter.Find("InsanityInfo");
            if (infoTransform != null) cachedText = infoTransform.GetComponent<TMP_Text>();
        }

        private void LateUpdate()
        {
            if (cachedGroup == null || cachedText == null) return;

            // lastText starts null, so the first frame always counts as a change and shows the
            // meter.
            string currentText = cachedText.text;
            bool changed = currentText != lastText;
            lastText = currentText;

            float deltaTime = Time.deltaTime;
            float hideDelay = ConfigManager.EladsHUDAutoHideInsanityDelay.Value;

            if (changed)
            {
                hideDelayTimer = 0f;
                cachedGroup.alpha = 1f;
                return;
            }

            hideDelayTimer += deltaTime;
            if (hideDelayTimer < hideDelay)
            {
                cachedGroup.alpha = 1f;
                return;
            }
            // At 3 alpha per second, a fully visible meter disappears in about a third of a second
            // once the delay has passed (for example, 5 s of unchanged text, then a 0.33 s fade).
            cachedGroup.alpha = Mathf.MoveTowards(cachedGroup.alpha, 0f, deltaTime * 3f);
        }
    }
}
