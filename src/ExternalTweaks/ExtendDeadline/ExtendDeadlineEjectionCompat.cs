/*
 * Reports whether the crew can afford one more ExtendDeadline day. It returns false when the
 * behaviour instance is absent or no active Terminal exists.
 */
using global::ExtendDeadline.Misc;
using UnityEngine;

namespace NicheTweaks.ExternalTweaks.ExtendDeadline
{
    internal static class ExtendDeadlineEjectionCompat
    {
        internal static bool CanPurchaseAnotherDay()
        {
            if (ExtendDeadlineBehaviour.Instance == null) return false;

            var terminal = Object.FindFirstObjectByType<Terminal>(FindObjectsInactive.Exclude);
            return terminal != null && terminal.groupCredits >= ExtendDeadlineBehaviour.Instance.GetTotalCostPerDay(1);
        }
    }
}
