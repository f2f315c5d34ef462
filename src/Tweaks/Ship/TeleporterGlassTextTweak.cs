/*
 * Keeps the teleporter button glass prompt in step with the glass state. The prompt is set on
 * teleporter Awake, after each button press, and after animated trigger calls under a teleporter.
 * In each case the animator's GlassOpen bool chooses between Shut and Lift. Awake also renames the
 * inverse teleporter's button prompt.
 */
using HarmonyLib;
using UnityEngine;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class TeleporterGlassTextTweak
    {
        /// <summary>
        /// Hashed once so every read skips the string lookup.
        /// </summary>
        private static readonly int GlassOpenHash = Animator.StringToHash("GlassOpen");

        [HarmonyPatch(typeof(ShipTeleporter), nameof(ShipTeleporter.Awake))]
        [HarmonyPostfix]
        static void AwakePostfix(ShipTeleporter __instance)
        {
            if (__instance.isInverseTeleporter)
                __instance.buttonTrigger.hoverTip = "Beam out : [E]";

            SetGlassText(__instance);
        }

        [HarmonyPatch(typeof(ShipTeleporter), nameof(ShipTeleporter.PressButtonEffects))]
        [HarmonyPostfix]
        static void PressButtonEffectsPostfix(ShipTeleporter __instance)
        {
            SetGlassText(__instance);
        }

        [HarmonyPatch(typeof(AnimatedObjectTrigger), nameof(AnimatedObjectTrigger.TriggerAnimation))]
        [HarmonyPatch(typeof(AnimatedObjectTrigger), nameof(AnimatedObjectTrigger.TriggerAnimationNonPlayer))]
        [HarmonyPatch(typeof(AnimatedObjectTrigger), nameof(AnimatedObjectTrigger.UpdateAnimClientRpc))]
        [HarmonyPatch(typeof(AnimatedObjectTrigger), nameof(AnimatedObjectTrigger.SetBoolOnClientOnly))]
        [HarmonyPatch(typeof(AnimatedObjectTrigger), nameof(AnimatedObjectTrigger.SetBoolOnClientOnlyInverted))]
        [HarmonyPostfix]
        static void AnimatedObjectTriggerPostfix(AnimatedObjectTrigger __instance)
        {
            // Animated triggers that are not under a teleporter are ignored.
            ShipTeleporter teleporter = __instance.GetComponentInParent<ShipTeleporter>();

            if (teleporter != null)
                SetGlassText(teleporter);
        }

        private static void SetGlassText(ShipTeleporter teleporter)
        {
            if (teleporter.buttonAnimator == null)
                return;

            // Looked up by path on each call; a missing animator, glass object or trigger leaves
            // the text unchanged.
            Transform glassTransform = teleporter.transform.Find("ButtonContainer/ButtonAnimContainer/ButtonGlass");

            if (glassTransform == null)
                return;

            if (glassTransform.TryGetComponent(out InteractTrigger glass))
                glass.hoverTip = (teleporter.buttonAnimator.GetBool(GlassOpenHash) ? "Shut" : "Lift") + " glass : [LMB]";
        }
    }
}
