/*
 * Lets players rename held items in the control tips. When a round starts, OnStart rebuilds the
 * case-insensitive renameMap from the TooltipItemsToRename config and writes every item's name
 * pairing into AllItemNamesList. The two ChangeControlTipMultiple postfixes then read that map to
 * replace the item name in the first and second tip lines, and they set fixed text for two
 * throwables.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.HUD
{
    [HarmonyPatch(typeof(HUDManager))]
    internal static class ControlTipItemNameTweak
    {
        /// <summary>
        /// Keys are the items' itemName values, matched ignoring case; only OnStart fills the map.
        /// </summary>
        private static readonly Dictionary<string, string> renameMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
        [HarmonyPostfix]
        private static void OnStart()
        {
            renameMap.Clear();
            var itemsList = StartOfRound.Instance.allItemsList.itemsList;
            if (itemsList != null)
            {
                // Each entry pairs the item's itemName with its scan node header text, or with
                // itemName again when the spawn prefab has no ScanNodeProperties, in the form
                // "itemName = header".
                var nameMappings = new System.Collections.Generic.List<string>();
                foreach (var item in itemsList)
                {
                    if (item == null) continue;
                    string vanilla = item.itemName;
                    var scanNode = item.spawnPrefab ? item.spawnPrefab.GetComponentInChildren<ScanNodeProperties>() : null;
                    string custom = scanNode != null ? scanNode.headerText : vanilla;
                    nameMappings.Add($"{vanilla} = {custom}");
                }
                ConfigManager.AllItemNamesList.Value = string.Join(",", nameMappings);
            }

            var cfg = ConfigManager.TooltipItemsToRename.Value;
            if (string.IsNullOrWhiteSpace(cfg)) return;
            // A key that is returned more than once keeps its last value.
            foreach (var (k, v) in ConfigStringUtils.ParseAssignments(cfg, '=')) renameMap[k] = v;
        }

        [HarmonyPatch(nameof(HUDManager.ChangeControlTipMultiple))]
        [HarmonyPostfix]
        private static void Postfix(bool holdingItem, Item itemProperties, HUDManager __instance)
        {
            // Runs only while an item is held; an item with no entry in renameMap leaves the tip
            // unchanged.
            if (!holdingItem || itemProperties == null) return;
            if (!renameMap.TryGetValue(itemProperties.itemName, out var newName)) return;
            var tip = __instance.controlTipLines[0];
            if (tip == null || string.IsNullOrEmpty(tip.text)) return;
            // string.Replace matches case-sensitively here, so only the exact itemName text is
            // swapped.
            tip.text = tip.text.Replace(itemProperties.itemName, newName);
        }

        [HarmonyPatch(nameof(HUDManager.ChangeControlTipMultiple))]
        [HarmonyPostfix]
        private static void ThrowablesControlTips_Postfix(bool holdingItem, Item itemProperties, HUDManager __instance)
        {
            if (!holdingItem || itemProperties == null) return;

            var lines = __instance.controlTipLines;
            if (lines == null || lines.Length < 2) return;

            var tip = lines[1];
            if (tip == null) return;

            // For these two items the second tip line is overwritten whole, whether or not they
            // appear in renameMap.
            if (itemProperties.itemName.Equals("Stun grenade", StringComparison.OrdinalIgnoreCase))
            {
                tip.text = "Use Stun grenade : [LMB]";
            }
            else if (itemProperties.itemName.Equals("Homemade flashbang", StringComparison.OrdinalIgnoreCase))
            {
                tip.text = "Use Homemade flashbang : [LMB]";
            }
            else
            {
                if (!renameMap.TryGetValue(itemProperties.itemName, out var custom)) return;

                var currentText = tip.text;
                if (currentText.Contains(itemProperties.itemName, StringComparison.OrdinalIgnoreCase))
                {
                    tip.text = currentText.Replace(itemProperties.itemName, custom);
                }
            }
        }
    }
}
