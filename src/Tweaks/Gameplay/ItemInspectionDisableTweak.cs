/*
 * When the network manager starts, clears canBeInspected on every loaded Item resource that had it
 * set and logs how many were changed. Items already not inspectable are skipped and not counted.
 */
using BepInEx.Configuration;
using HarmonyLib;
using NicheTweaks;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Gameplay;

internal static class ItemInspectionDisableTweak
{
    [HarmonyPatch(typeof(GameNetworkManager), "Start")]
    [HarmonyPostfix]
    private static void GameNetworkManagerStart()
    {
        Item[] items = UnityEngine.Resources.FindObjectsOfTypeAll<Item>();
        int touchedItems = 0;
        for (int i = 0; i < items.Length; i++)
        {
            Item item = items[i];
            if (!item.canBeInspected)
                continue;

            item.canBeInspected = false;
            touchedItems++;
        }

        Log.Info($"Item inspection disabled for {touchedItems} item resources.");
    }
}
