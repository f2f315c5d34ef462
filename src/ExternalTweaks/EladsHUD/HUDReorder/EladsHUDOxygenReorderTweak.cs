/*
 * After the oxygen integration's Init_EladsHUD runs, this copies the StaminaDivider found under
 * the player info OxygenMeter, places the copy beside the original, and moves the oxygen info
 * object to a fixed position. Prepare returns false when Init_EladsHUD cannot be found, which
 * makes Harmony skip the patch.
 */
using System.Reflection;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.HUDReorder
{
    [HarmonyLib.HarmonyPatch]
    internal static class EladsHUDOxygenReorderTweak
    {
        private static MethodBase targetMethod;

        [HarmonyLib.HarmonyPrepare]
        private static bool Prepare()
        {
            targetMethod = EladsHUDHelper.FindMethod(EladsHUDHelper.OxygenInit, "Init_EladsHUD");
            return targetMethod != null;
        }

        [HarmonyLib.HarmonyTargetMethod]
        private static MethodBase TargetMethod()
        {
            return targetMethod;
        }

        [HarmonyLib.HarmonyPostfix]
        private static void Postfix()
        {
            GameObject playerInfo = GameObject.Find(EladsHUDHelper.PlayerInfoName);
            if (playerInfo == null) return;

            Transform oxygenMeter = playerInfo.transform.Find("OxygenMeter");
            if (oxygenMeter == null) return;

            Transform existing = oxygenMeter.Find("StaminaDivider");
            if (existing == null) return;

            // The copy shares the original's parent, and each call of Init_EladsHUD adds one more
            // copy.
            GameObject copyDivider = Object.Instantiate(existing.gameObject, existing.parent);
            copyDivider.transform.localPosition = new Vector3(82.1844f, -6.4f, 2.8f);

            GameObject staminaInfo = GameObject.Find(EladsHUDHelper.OxygenInfo);
            if (staminaInfo != null)
                staminaInfo.transform.localPosition = new Vector3(86.4336f, -7.2726f, 2.7698f);
        }
    }
}
