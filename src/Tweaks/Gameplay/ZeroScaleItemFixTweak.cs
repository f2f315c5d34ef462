/*
 * After a grabbable object starts, repairs an original scale that is zero or contains NaN or
 * infinity by copying the scale of the item's spawn prefab onto both the transform and
 * originalScale. Items without properties or a spawn prefab are left unchanged. A prefab scale
 * with the same defects only logs a warning. Active child rigidbodies whose inertia tensor is zero
 * are then destroyed, and the repair is logged with its reason and that count.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Gameplay {

    internal static class ZeroScaleItemFixTweak {

        [HarmonyPatch(typeof(GrabbableObject), nameof(GrabbableObject.Start))]
        [HarmonyPostfix]
        private static void Postfix(GrabbableObject __instance) {
            Vector3 scale = __instance.originalScale;
            float scaleX = scale.x;
            float scaleY = scale.y;
            float scaleZ = scale.z;
            // Only a scale equal to Vector3.zero counts as zero, so a scale such as (0, 1, 1) is
            // treated as valid.
            bool wasZero = scale == Vector3.zero;
            bool wasInvalid = float.IsNaN(scaleX) || float.IsNaN(scaleY) || float.IsNaN(scaleZ) || float.IsInfinity(scaleX) || float.IsInfinity(scaleY) || float.IsInfinity(scaleZ);
            if (!wasZero && !wasInvalid) return;
            Item item = __instance.itemProperties;
            if (item == null) return;
            // A blank item name falls back to the object's name in the log messages.
            string itemName = string.IsNullOrWhiteSpace(item.itemName) ? __instance.name : item.itemName;
            GameObject spawnPrefab = item.spawnPrefab;
            if (spawnPrefab == null) return;
            Vector3 prefabScale = spawnPrefab.transform.localScale;
            float prefabScaleX = prefabScale.x;
            float prefabScaleY = prefabScale.y;
            float prefabScaleZ = prefabScale.z;
            if (prefabScale == Vector3.zero || float.IsNaN(prefabScaleX) || float.IsNaN(prefabScaleY) || float.IsNaN(prefabScaleZ) || float.IsInfinity(prefabScaleX) || float.IsInfinity(prefabScaleY) || float.IsInfinity(prefabScaleZ)) {
                Log.Warn($"Zero scale item repair skipped for {itemName} because item prefab scale was invalid.");
                return;
            }
            __instance.transform.localScale = prefabScale;
            __instance.originalScale = prefabScale;
            // Inactive children are excluded, so their rigidbodies are never checked or removed.
            Rigidbody[] rigidbodies = __instance.GetComponentsInChildren<Rigidbody>(includeInactive: false);
            int removedRigidbodies = 0;
            for (int i = 0; i < rigidbodies.Length; i++) {
                Rigidbody rigidbody = rigidbodies[i];
                // A rigidbody is kept unless its inertia tensor is exactly zero.
                if (rigidbody == null || rigidbody.inertiaTensor != Vector3.zero) continue;
                Object.Destroy(rigidbody);
                removedRigidbodies++;
            }
            string invalidReason = wasInvalid ? "original scale was invalid" : "original scale was zero";
            Log.Warn(removedRigidbodies > 0 ? $"Item scale repaired for {itemName} because {invalidReason} and removed {removedRigidbodies} rigidbodies." : $"Item scale repaired for {itemName} because {invalidReason}.");
        }
    }
}
