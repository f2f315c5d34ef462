/*
 * On the server, after a day passes, expires the deadline at once when the quota is unmet, zero
 * days remain and time is still left, no loot is aboard, and no extra day can be bought. Loot
 * counts as present if the ship holds any scrap value or, when that mod is loaded, the
 * ship-inventory store holds scrap. The prefix on the days-left alert coroutine repeats the same
 * test and ends the coroutine in that case. The two tests should stay in step.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.ExternalTweaks.ExtendDeadline;
using NicheTweaks.ExternalTweaks.ShipInventory;
using NicheTweaks.Utils;
using Unity.Netcode;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class DeadlineEjectionTweak
{
    [HarmonyPatch(typeof(StartOfRound), "PassTimeToNextDay")]
    [HarmonyPostfix]
    private static void Postfix(StartOfRound __instance)
    {
        // Server-only, and challenge files are never affected.
        if (!__instance.IsServer || __instance.isChallengeFile)
            return;

        TimeOfDay timeOfDay = TimeOfDay.Instance;
        // Nothing happens without a TimeOfDay or once the quota is met.
        if (timeOfDay == null || !(timeOfDay.profitQuota > timeOfDay.quotaFulfilled))
            return;

        // Acts only on the final day while time remains; a timeUntilDeadline of zero or less means
        // the deadline has already passed.
        if (timeOfDay.daysUntilDeadline != 0 || timeOfDay.timeUntilDeadline <= 0f)
            return;

        bool storedLootPresent = (Keys.HasShipInventory && ShipInventoryDeadlineEjectionCompat.StoredScrapPresent) ||
                                  __instance.GetValueOfAllScrap(collectItemsInShip: true, onlyProfit: false) > 0;
        if (storedLootPresent)
        {
            Log.Debug("Deadline ejection halted because ship loot was detected.");
            return;
        }

        // The extend-deadline check runs only when that mod is present.
        if (Keys.HasExtendDeadline && ExtendDeadlineEjectionCompat.CanPurchaseAnotherDay())
        {
            Log.Debug("Deadline ejection halted because an extra day can be purchased.");
            return;
        }

        // Zeroing the remaining time and then calling UpdateProfitQuotaCurrentTime makes the game
        // recompute the deadline state from the zero value.
        timeOfDay.timeUntilDeadline = 0f;
        timeOfDay.UpdateProfitQuotaCurrentTime();
        Log.Debug("Deadline ejection detected 0 days and no ship loot.");
    }

    /// <summary>
    /// MethodType.Enumerator patches the coroutine's MoveNext. Setting __result to false and
    /// skipping the original ends the iteration before its first step.
    /// </summary>
    [HarmonyPatch(typeof(StartOfRound), "playDaysLeftAlertSFXDelayed", MethodType.Enumerator)]
    [HarmonyPrefix]
    private static bool PlayDaysLeftAlertSFXDelayedPrefix(ref bool __result)
    {
        StartOfRound startOfRound = StartOfRound.Instance;
        TimeOfDay timeOfDay = TimeOfDay.Instance;
        // Same test as the server postfix, but with no server check and no timeUntilDeadline
        // check.
        bool wouldEject = startOfRound != null && !startOfRound.isChallengeFile && timeOfDay != null && timeOfDay.profitQuota > timeOfDay.quotaFulfilled
                          && timeOfDay.daysUntilDeadline == 0;
        if (!wouldEject)
            return true;

        bool storedLootPresent = (Keys.HasShipInventory && ShipInventoryDeadlineEjectionCompat.StoredScrapPresent) ||
                                  startOfRound.GetValueOfAllScrap(collectItemsInShip: true, onlyProfit: false) > 0;
        if (storedLootPresent || (Keys.HasExtendDeadline && ExtendDeadlineEjectionCompat.CanPurchaseAnotherDay()))
            return true;

        __result = false;
        Log.Debug("Sell audio skipped for deadline ejection.");
        return false;
    }
}
