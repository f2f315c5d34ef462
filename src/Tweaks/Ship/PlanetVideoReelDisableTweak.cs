/*
 * Keeps the planet video reel on the map screen hidden for good. Postfixes on several
 * player-loading RPCs find the reel once and cache it. They then attach a component that
 * deactivates the reel's object on Awake and whenever it is enabled again.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks.Tweaks.Ship
{
    [HarmonyPatch]
    internal static class PlanetVideoReelDisableTweak
    {
        internal class StayDisabledForever : MonoBehaviour
        {
            void Awake()
            {
                if (gameObject.activeSelf)
                    gameObject.SetActive(false);
            }

            void OnEnable()
            {
                // Whatever enables the reel, it is switched off again at once.
                gameObject.SetActive(false);
            }
        }

        private static GameObject planetVideoReel;

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.ResetPlayersLoadedValueClientRpc))]
        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.PlayerLoadedClientRpc))]
        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.PlayerLoadedServerRpc))]
        [HarmonyPostfix]
        static void Postfix()
        {
            if (planetVideoReel == null)
                planetVideoReel = GameObject.Find("MapScreenUI/PlanetVideoReel");

            if (planetVideoReel == null)
                return;

            // The check stops repeated RPCs from adding the component more than once.
            if (planetVideoReel.GetComponent<StayDisabledForever>() == null)
                planetVideoReel.AddComponent<StayDisabledForever>();
        }
    }
}
