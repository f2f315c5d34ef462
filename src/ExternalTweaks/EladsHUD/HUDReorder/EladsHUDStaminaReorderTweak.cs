/*
 * Moves the stamina info object to a fixed local position after the custom HUD's Start method
 * runs. Prepare resolves that method through the helper and returns false when it is missing, so
 * Harmony skips the patch. The postfix does nothing if the object cannot be found by name.
 */
using System.Reflection;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.HUDReorder
{
    [HarmonyLib.HarmonyPatch]
    internal static class EladsHUDStaminaReorderTweak
    {
        private static MethodBase targetMethod;

        [HarmonyLib.HarmonyPrepare]
        private static bool Prepare()
        {
            targetMethod = EladsHUDHelper.FindMethod(EladsHUDHelper.CustomHUDMono, "Start");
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
            GameObject staminaInfo = GameObject.Find(EladsHUDHelper.StaminaInfo);
            if (staminaInfo != null)
                staminaInfo.transform.localPosition = new Vector3(44.7863f, -15.4f, 0f);
        }
    }
}
