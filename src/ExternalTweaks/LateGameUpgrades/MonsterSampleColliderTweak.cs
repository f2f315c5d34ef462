/*
 * Once the network manager starts, finds every loaded instance of the Late Game Upgrades
 * monster-sample component and moves each one's box collider centre to a fixed offset.
 */
using HarmonyLib;
using MoreShipUpgrades;
using UnityEngine;
using static MoreShipUpgrades.Plugin;

namespace NicheTweaks.ExternalTweaks.LateGameUpgrades
{
    internal static class MonsterSampleColliderTweak
    {
        [HarmonyPatch(typeof(GameNetworkManager), nameof(GameNetworkManager.Start))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            var pluginAssembly = typeof(MoreShipUpgrades.Plugin).Assembly;

            var monsterSampleType = pluginAssembly.GetType("MoreShipUpgrades.UpgradeComponents.Items.MonsterSample");

            // FindObjectsOfTypeAll also returns inactive objects and loaded prefab assets. Samples
            // later instantiated from those prefabs therefore carry the changed centre.
            var objects = Resources.FindObjectsOfTypeAll(monsterSampleType);

            for (var i = 0; i < objects.Length; i++)
            {
                var component = (Component)objects[i];
                // Samples without a BoxCollider are left as they are.
                if (component.TryGetComponent<BoxCollider>(out var collider))
                    collider.center = new Vector3(0.0042f, 0.0673f, 0.0133f);
            }
        }
    }
}
