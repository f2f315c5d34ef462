/*
 * Fades the HUD's stamina group (background, info text, bar and carry weight) out when stamina has
 * been full for a while. It shows the group again while stamina drains and, optionally, when
 * carried weight changes. Start resolves all four children under the Stamina object and gives each
 * a CanvasGroup; if any child is missing, nothing is cached and LateUpdate returns early. Each
 * LateUpdate reads the local player's sprint meter and weight, picks a target alpha of 0 or 1, and
 * moves all four groups toward it together.
 */
using GameNetcodeStuff;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.AutoHide
{
    internal class StaminaAutoHide : MonoBehaviour
    {
        private float hideDelayTimer = 0f;
        private CanvasGroup staminaBG;
        private CanvasGroup staminaInfo;
        private CanvasGroup bar;
        private CanvasGroup carryInfo;
        /// <summary>
        /// -1 never matches a real weight, so with the weight option on, the first frame always
        /// counts as a change and shows the group.
        /// </summary>
        private float lastWeight = -1f;
        /// <summary>
        /// Holds the previous frame's sprint meter. Because it starts at 1, a meter already below
        /// full on the first frame reads as draining.
        /// </summary>
        private float lastStaminaFill = 1f;

        private void Start()
        {
            GameObject playerInfo = GameObject.Find(EladsHUDHelper.PlayerInfoName);
            if (playerInfo == null) return;

            Transform stamina = playerInfo.transform.Find("Stamina");
            if (stamina == null) return;

            Transform bgTransform = stamina.Find("Stamina BG");
            Transform infoTransform = stamina.Find("StaminaInfo");
            Transform barTransform = stamina.Find("Bar");
            Transform weightTransform = stamina.Find("CarryInfo");

            if (bgTransform == null || infoTransform == null || barTransform == null || weightTransform == null) return;

            staminaBG = bgTransform.GetComponent<CanvasGroup>();
            if (staminaBG == null) staminaBG = bgTransform.gameObject.AddComponent<CanvasGroup>();
            staminaInfo = infoTransform.GetComponent<CanvasGroup>();
            if (staminaInfo == null) staminaInfo = infoTransform.gameObject.AddComponent<CanvasGroup>();
            bar = barTransform.GetComponent<CanvasGroup>();
            if (bar == null) bar = barTransform.gameObject.AddComponent<CanvasGroup>();
            carryInfo = weightTransform.GetComponent<CanvasGroup>();
            if (carryInfo == null) carryInfo = weightTransform.gameObject.AddComponent<CanvasGroup>();

            hideDelayTimer = 0f;
            lastWeight = -1f;
            lastStaminaFill = 1f;
        }

        private void LateUpdate()
        {
            GameNetworkManager networkManager = GameNetworkManager.Instance;
            if (networkManager == null) return;
            PlayerControllerB player = networkManager.localPlayerController;

            if (player == null) return;
            if (staminaBG == null || staminaInfo == null || bar == null || carryInfo == null) return;

            float deltaTime = Time.deltaTime;
            float currentStamina = player.sprintMeter;
            float fullValue = ConfigManager.EladsHUDStaminaAutoHideStartPercent.Value;
            // The 0.001 margin ignores tiny float changes: a drop from 0.800 to 0.7995 is not
            // draining, but a drop from 0.800 to 0.798 is.
            bool isDraining = player.isSprinting || currentStamina < lastStaminaFill - 0.001f;
            // With the start percent set to 1.0, a meter of 0.9995 already counts as reaching it.
            bool staminaReachedTrigger = currentStamina >= fullValue - 0.001f;
            lastStaminaFill = currentStamina;

            bool weightChanged = false;
            if (ConfigManager.EladsHUDWeightTriggersStamina.Value)
            {
                float weight = player.carryWeight;
                if (!Mathf.Approximately(weight, lastWeight))
                {
                    lastWeight = weight;
                    weightChanged = true;
                }
            }

            float target;
            // Order matters here: draining or a weight change always wins, so the timer only runs
            // while stamina is at the trigger and not dropping.
            if (isDraining || weightChanged)
            {
                hideDelayTimer = 0f;
                target = 1f;
            }
            else if (staminaReachedTrigger)
            {
                hideDelayTimer += deltaTime;
                float hideDelay = ConfigManager.EladsHUDStaminaAutoHideDelay.Value;
                // For example, with a 2 s delay the group stays at alpha 1 for 2 s after stamina
                // refills, then fades at 3 per second, which takes about a third of a second.
                target = hideDelayTimer >= hideDelay ? 0f : 1f;
            }
            else
            {
                hideDelayTimer = 0f;
                target = 1f;
            }

            // Only the background's alpha is read as the current value, so all four groups always
            // share the same alpha.
            float alpha = Mathf.MoveTowards(staminaBG.alpha, target, deltaTime * 3f);
            staminaBG.alpha = alpha;
            staminaInfo.alpha = alpha;
            bar.alpha = alpha;
            carryInfo.alpha = alpha;
        }
    }
}
