/*
 * Sets the private draw distance of every decal projector to 1001 through reflection as the
 * projector awakes. If the field cannot be found, one error is logged and projectors keep their
 * own distance.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using System.Reflection;
using UnityEngine.Rendering.HighDefinition;

namespace NicheTweaks.Tweaks.Decals {

    internal static class DecalDrawDistanceTweak {

        private const float DecalDistance = 1001f;
        private static readonly FieldInfo drawDistanceField = typeof(DecalProjector).GetField("m_DrawDistance", BindingFlags.Instance | BindingFlags.NonPublic);
        private static bool missingDrawDistanceField;

        [HarmonyPatch(typeof(DecalProjector), "Awake")]
        [HarmonyPostfix]
        private static void Postfix(DecalProjector __instance) {
            if (drawDistanceField is null) {
                // The flag limits the error to a single log instead of one per projector.
                if (missingDrawDistanceField) return;
                missingDrawDistanceField = true;
                Log.Error("Decal projector draw distance field was not found.");
                return;
            }
            drawDistanceField.SetValue(__instance, DecalDistance);
        }
    }
}
