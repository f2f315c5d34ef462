/*
 * Items named in the comma-separated config blacklist are made ungrabbable by enemies as they
 * start, and are removed from the hoarder bug's shared list of map objects. The config string is
 * re-parsed into the set only when it differs from the last parsed copy, so a config change takes
 * effect at the next item start.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class GrabbableToEnemiesBlacklistTweak
{
    /// <summary>
    /// Matching ignores case, so "Key" and "key" are the same entry.
    /// </summary>
    private static readonly HashSet<string> BlacklistedItemNames = new(StringComparer.OrdinalIgnoreCase);
    private static string cachedBlacklist = string.Empty;

    [HarmonyPatch(typeof(GrabbableObject), "Start")]
    [HarmonyPostfix]
    private static void Postfix(GrabbableObject __instance)
    {
        string blacklist = ConfigManager.GrabbableToEnemiesItemBlacklist.Value;
        if (cachedBlacklist != blacklist)
        {
            cachedBlacklist = blacklist;
            BlacklistedItemNames.Clear();

            foreach (string itemName in ConfigStringUtils.SplitCommaSeparated(blacklist))
                BlacklistedItemNames.Add(itemName);

            Log.Debug($"Grabbable enemy blacklist loaded with {BlacklistedItemNames.Count} entries.");
        }

        Item itemProperties = __instance.itemProperties;
        // Items without itemProperties are never blacklisted.
        if (itemProperties == null || !BlacklistedItemNames.Contains(itemProperties.itemName))
            return;

        __instance.grabbableToEnemies = false;
        HoarderBugAI.grabbableObjectsInMap.Remove(__instance.gameObject);
    }
}
