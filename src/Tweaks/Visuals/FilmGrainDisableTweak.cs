/*
 * Forces HDRP's FilmGrain override to report itself inactive by setting IsActive's result to false
 * and skipping the original getter.
 */
using HarmonyLib;
using UnityEngine.Rendering.HighDefinition;


namespace NicheTweaks.Tweaks.Visuals;


[HarmonyPatch(typeof(FilmGrain))]
internal static class FilmGrainDisableTweak {
  [HarmonyPatch("IsActive")]
  [HarmonyPrefix]
  private static bool Prefix(ref bool __result) {
    __result = false;
    return false;
  }
}
