/*
 * After every PlayerControllerB Update, disables that player's arms model renderer, so the arms
 * are never drawn.
 */
using GameNetcodeStuff;
using HarmonyLib;


namespace NicheTweaks.Tweaks.Visuals;


internal static class PlayerArmsHideTweak {
  [HarmonyPatch(typeof(PlayerControllerB), "Update")]
  [HarmonyPostfix]
  private static void Postfix(PlayerControllerB __instance) {
    __instance.thisPlayerModelArms.enabled = false;
  }
}
