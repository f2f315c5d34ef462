/*
 * Hides the ship storage closet's doors when a round starts by deactivating the closet's first two
 * children. It logs an error if the closet is missing or has fewer than two children.
 */
using HarmonyLib;
using NicheTweaks.Utils;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class ShipCabinetDoorHideTweak
    {
        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
        [HarmonyPostfix]
        static void Postfix()
        {
            UnityEngine.GameObject storageCloset = UnityEngine.GameObject.Find("StorageCloset");

            if (storageCloset == null || storageCloset.transform.childCount < 2)
            {
                Log.Error("Ship cabinet doors could not be hidden.");
                return;
            }

            storageCloset.transform.GetChild(0).gameObject.SetActive(false);
            storageCloset.transform.GetChild(1).gameObject.SetActive(false);
        }
    }
}
