/*
 * Applies configured scan node types when the network manager starts. Each configured name selects
 * GameObjects with that name and items with that itemName. Every ScanNodeProperties under them,
 * inactive ones included, gets the configured nodeType.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.HUD;

[HarmonyPatch(typeof(GameNetworkManager))]
internal static class ScanNodeOverrideTweak
{
    [HarmonyPatch("Start")]
    [HarmonyPostfix]
    private static void OnGameNetworkManagerStart()
    {
        var overrideString = ConfigManager.ScanNodeOverrides.Value;
        if (string.IsNullOrWhiteSpace(overrideString))
            return;
        // ParseIntAssignments turns the setting into name keys with integer values; an empty
        // result ends the patch.
        var overrides = ConfigStringUtils.ParseIntAssignments(overrideString, ':', 0, 2);
        if (overrides.Count == 0)
            return;
        // FindObjectsOfTypeAll also returns loaded prefabs and assets, not only scene objects, so
        // later spawns from changed prefabs carry the new type.
        var allObjects = Resources.FindObjectsOfTypeAll<GameObject>();
        var itemAssets = Resources.FindObjectsOfTypeAll<Item>();
        foreach (var entry in overrides)
        {
            var target = entry.Key;
            var nodeType = entry.Value;
            for (var i = 0; i < allObjects.Length; i++)
            {
                var foundObject = allObjects[i];
                if (foundObject.name != target)
                    continue;
                var nodes = foundObject.GetComponentsInChildren<ScanNodeProperties>(true);
                if (nodes.Length == 0)
                    continue;
                for (var j = 0; j < nodes.Length; j++)
                    nodes[j].nodeType = nodeType;
            }

            for (var i = 0; i < itemAssets.Length; i++)
            {
                var item = itemAssets[i];
                // Items are matched by itemName and need a spawn prefab, whose scan nodes are the
                // ones changed.
                if (item.itemName != target || !item.spawnPrefab)
                    continue;
                var nodes = item.spawnPrefab.GetComponentsInChildren<ScanNodeProperties>(true);
                if (nodes.Length == 0)
                    continue;
                for (var j = 0; j < nodes.Length; j++)
                    nodes[j].nodeType = nodeType;
            }
        }
    }
}
