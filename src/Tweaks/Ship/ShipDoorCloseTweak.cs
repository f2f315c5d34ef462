/*
 * Closes the ship door for all players when the start lever starts the game, using two named
 * custom messages. The lever postfix registers the handlers and sends a request to the server. The
 * server broadcasts an apply message to all clients and also closes its own door. Closing sets the
 * ship doors closed, plays the door animation and disables the door buttons.
 */
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace NicheTweaks.Tweaks.Ship
{
    internal static class ShipDoorCloseTweak
    {
        private const string Request = "LordaVex.NicheTweaks.ShipDoorClose.Request";
        private const string Apply = "LordaVex.NicheTweaks.ShipDoorClose.Apply";

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
        [HarmonyPostfix]
        static void StartOfRoundStartPostfix()
        {
            RegisterHandlers();
        }

        [HarmonyPatch(typeof(StartMatchLever), nameof(StartMatchLever.StartGame))]
        [HarmonyPostfix]
        static void StartMatchLeverStartGamePostfix()
        {
            RegisterHandlers();
            SendRequest();
        }

        /// <summary>
        /// Unregistering first lets this run on every round start and lever pull without
        /// registering a name twice.
        /// </summary>
        private static void RegisterHandlers()
        {
            NetworkManager manager = NetworkManager.Singleton;
            CustomMessagingManager messaging = manager.CustomMessagingManager;
            messaging.UnregisterNamedMessageHandler(Request);
            messaging.UnregisterNamedMessageHandler(Apply);
            messaging.RegisterNamedMessageHandler(Request, OnRequest);
            messaging.RegisterNamedMessageHandler(Apply, OnApply);
        }

        private static void SendRequest()
        {
            NetworkManager manager = NetworkManager.Singleton;

            if (manager == null)
                return;

            CustomMessagingManager messaging = manager.CustomMessagingManager;

            // The message carries no payload; its name alone is the request, so the buffer stays
            // one byte.
            using (FastBufferWriter writer = new(1, Unity.Collections.Allocator.Temp))
            {
                messaging.SendNamedMessage(Request, NetworkManager.ServerClientId, writer, NetworkDelivery.Reliable);
            }
        }

        private static void OnRequest(ulong sender, FastBufferReader reader)
        {
            // Only the server acts on a request; on a client the handler does nothing.
            if (!NetworkManager.Singleton.IsServer)
                return;

            Broadcast();
            // The server closes its own door directly here.
            ApplyLocal();
        }

        private static void OnApply(ulong sender, FastBufferReader reader)
        {
            // Clients close their door when the server's apply message arrives.
            ApplyLocal();
        }

        private static void Broadcast()
        {
            NetworkManager manager = NetworkManager.Singleton;
            CustomMessagingManager messaging = manager.CustomMessagingManager;

            using (FastBufferWriter writer = new(1, Unity.Collections.Allocator.Temp))
            {
                messaging.SendNamedMessageToAll(Apply, writer, NetworkDelivery.Reliable);
            }
        }

        private static void ApplyLocal()
        {
            StartOfRound startOfRound = StartOfRound.Instance;
            HangarShipDoor door = UnityEngine.Object.FindFirstObjectByType<HangarShipDoor>(FindObjectsInactive.Exclude);

            startOfRound.SetShipDoorsClosed(true);
            door.PlayDoorAnimation(true);
            door.SetDoorButtonsEnabled(false);
        }
    }
}
