/*
 * Moves the insanity info object to a fixed local position after the insanity compatibility
 * class's Start has run. Prepare finds that Start method through the helper and returns false when
 * it is missing, so Harmony never applies the patch. The postfix does nothing if the object cannot
 * be found by name.
 */
using System.Reflection;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.EladsHUD.HUDReorder
{
    [HarmonyLib.HarmonyPatch]
    internal static class EladsHUDInsanityReorderTweak
    {
        private static MethodBase targetMethod;

        [HarmonyLib.HarmonyPrepare]
        private static bool Prepare()
        {
            targetMethod = EladsHUDHelper.FindMethod(EladsHUDHelper.InsanityEladsCompatibility, "Start");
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
            GameObject insanityInfo = GameObject.Find(EladsHUDHelper.InsanityInfo);
            if (insanityInfo != null)
                insanityInfo.transform.localPosition = new Vector3(-234.9753f, -23.3653f, 0f);
        }
    }
}
