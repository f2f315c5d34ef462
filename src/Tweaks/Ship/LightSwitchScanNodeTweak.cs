/*
 * Adds a scannable "Light Switch" node when a round starts. It takes the first active interact
 * trigger on an object named LightSwitch and attaches a child with a box collider, the ScanNode
 * layer and scan properties. It logs an error if no such trigger exists.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class LightSwitchScanNodeTweak
    {
        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
        [HarmonyPostfix]
        static void Postfix()
        {
            InteractTrigger[] interactTriggers = UnityEngine.Object.FindObjectsByType<InteractTrigger>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

            foreach (InteractTrigger interactTrigger in interactTriggers)
            {
                if (interactTrigger.gameObject.name != "LightSwitch")
                    continue;

                UnityEngine.GameObject scanNodeObject = new UnityEngine.GameObject("ScanNode", typeof(UnityEngine.BoxCollider));
                // Passing false keeps the child's default local position, so the node sits at the
                // switch's origin at half scale.
                scanNodeObject.transform.SetParent(interactTrigger.transform, false);
                scanNodeObject.transform.localScale = UnityEngine.Vector3.one * 0.5f;
                scanNodeObject.layer = UnityEngine.LayerMask.NameToLayer("ScanNode");

                ScanNodeProperties scanNodeProperties = scanNodeObject.AddComponent<ScanNodeProperties>();
                scanNodeProperties.nodeType = 0;
                scanNodeProperties.minRange = 0;
                scanNodeProperties.maxRange = 20;
                scanNodeProperties.headerText = "Light Switch";
                scanNodeProperties.subText = string.Empty;

                // Only the first matching switch gets a node.
                return;
            }

            Log.Error("Ship light switch scan node could not be added.");
        }
    }
}
