/*
 * Keeps the stamina info object hidden by deactivating it every quarter second for as long as this
 * component lives. The reference is kept once found, because GameObject.Find does not return
 * inactive objects. If the object is destroyed, Unity's null check makes the reference null and
 * the loop searches again.
 */
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.Misc
{
    internal class HideStaminaPercentageRunner : MonoBehaviour
    {
        private GameObject staminaInfo;

        private System.Collections.IEnumerator Start()
        {
            WaitForSeconds wait = new(0.25f);
            while (true)
            {
                if (staminaInfo == null) staminaInfo = GameObject.Find(EladsHUDHelper.StaminaInfo);
                if (staminaInfo != null) staminaInfo.SetActive(false);
                yield return wait;
            }
        }
    }
}
