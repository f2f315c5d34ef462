/*
 * Spawns player blood decals through custom named network messages. The damaged player's owner
 * raycasts splatter points and sends a Request to the server. The server maps the sender to its
 * player slot, validates it, broadcasts a Spawn and places the decal itself, and receivers take
 * that decal from the player's pool by index. Handlers are registered when StartOfRound starts and
 * removed when the network manager resets to defaults. A prefix replaces the game's own blood pool
 * with a configured size.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace NicheTweaks.Tweaks.Decals {

    internal static class PlayerBloodTweak {

        /// <summary>
        /// Named messages are matched by these strings, so every peer must register the same two
        /// names.
        /// </summary>
        private const string Request = "LordaVex.NicheTweaks.PlayerBlood.Request";
        private const string Spawn = "LordaVex.NicheTweaks.PlayerBlood.Spawn";

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
        [HarmonyPostfix]
        private static void StartOfRoundStartPostfix() {
            try {
                // Any handler left from an earlier start is removed before registering, so each
                // name ends with one current callback.
                NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Request);
                NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Spawn);
                NetworkManager.Singleton.CustomMessagingManager.RegisterNamedMessageHandler(Request, OnRequest);
                NetworkManager.Singleton.CustomMessagingManager.RegisterNamedMessageHandler(Spawn, OnSpawn);
                Log.Debug("Player blood network handlers connected.");
            } catch (System.Exception e) {
                Log.Error($"Player blood handlers failed to connect. {e}");
            }
        }

        [HarmonyPatch(typeof(GameNetworkManager), nameof(GameNetworkManager.SetInstanceValuesBackToDefault))]
        [HarmonyPostfix]
        private static void GameNetworkManagerSetInstanceValuesBackToDefaultPostfix() {
            NetworkManager singletonNetworkManager = NetworkManager.Singleton;
            // When networking is already gone there is no messaging manager to unregister from, so
            // the method returns quietly.
            if (singletonNetworkManager == null || singletonNetworkManager.CustomMessagingManager is null) return;
            try {
                NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Request);
                NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Spawn);
                Log.Debug("Player blood network handlers disconnected.");
            } catch (System.Exception e) {
                Log.Error($"Player blood handlers failed to disconnect. {e}");
            }
        }

        private static void OnRequest(ulong sender, FastBufferReader reader) {
            // Only the server acts on requests; any that reach a client are ignored.
            if (!NetworkManager.Singleton.IsServer) return;

            // Fields are read in the order SendRequest writes them: position, rotation, size,
            // index.
            reader.ReadValueSafe(out Vector3 position);
            reader.ReadValueSafe(out Quaternion rotation);
            reader.ReadValueSafe(out float size);
            reader.ReadValueSafe(out int decalIndex);

            // The sender's client id is mapped to its player slot, the index into allPlayerScripts.
            if (StartOfRound.Instance == null || !StartOfRound.Instance.ClientPlayerList.TryGetValue(sender, out int playerSlot)) return;
            // From here on the player slot travels in the playerClientId parameter. For example, a
            // sender mapped to slot 2 has its decal taken from allPlayerScripts[2]'s pool.
            ulong playerClientId = (ulong)playerSlot;
            if (!IsValidSpawn(playerClientId, decalIndex, size)) return;
            Broadcast(playerClientId, decalIndex, position, rotation, size);
            SpawnLocal(playerClientId, decalIndex, position, rotation, size);
        }

        private static void OnSpawn(ulong sender, FastBufferReader reader) {
            // The read order matches Broadcast: slot, index, position, rotation, size. The sender
            // is not checked here, and SpawnLocal validates the values.
            reader.ReadValueSafe(out ulong playerClientId);
            reader.ReadValueSafe(out int decalIndex);
            reader.ReadValueSafe(out Vector3 position);
            reader.ReadValueSafe(out Quaternion rotation);
            reader.ReadValueSafe(out float size);
            SpawnLocal(playerClientId, decalIndex, position, rotation, size);
        }

        private static void Broadcast(ulong playerClientId, int decalIndex, Vector3 position, Quaternion rotation, float size) {
            using FastBufferWriter writer = new FastBufferWriter(64, Allocator.Temp);
            writer.WriteValueSafe(ref playerClientId);
            writer.WriteValueSafe(ref decalIndex);
            writer.WriteValueSafe(ref position);
            writer.WriteValueSafe(ref rotation);
            writer.WriteValueSafe(ref size);
            NetworkManager.Singleton.CustomMessagingManager.SendNamedMessageToAll(Spawn, writer);
        }

        private static void SendRequest(Vector3 position, Quaternion rotation, float size, int decalIndex) {
            using FastBufferWriter writer = new FastBufferWriter(64, Allocator.Temp);
            writer.WriteValueSafe(ref position);
            writer.WriteValueSafe(ref rotation);
            writer.WriteValueSafe(ref size);
            writer.WriteValueSafe(ref decalIndex);
            NetworkManager.Singleton.CustomMessagingManager.SendNamedMessage(Request, NetworkManager.ServerClientId, writer);
        }

        /// <summary>
        /// Both the server and receivers use this guard. The slot must index allPlayerScripts, that
        /// player needs a non-empty blood pool, the index must be non-negative and the size finite.
        /// An index past the pool is allowed because SpawnLocal wraps it.
        /// </summary>
        private static bool IsValidSpawn(ulong playerClientId, int decalIndex, float size) {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || round.allPlayerScripts == null || playerClientId >= (ulong)round.allPlayerScripts.Length) return false;
            PlayerControllerB player = round.allPlayerScripts[(int)playerClientId];
            if (player == null || player.playerBloodPooledObjects == null || player.playerBloodPooledObjects.Count == 0) return false;
            return decalIndex >= 0 && !float.IsNaN(size) && !float.IsInfinity(size);
        }

        private static void SpawnLocal(ulong playerClientId, int decalIndex, Vector3 position, Quaternion rotation, float size) {
            if (!IsValidSpawn(playerClientId, decalIndex, size)) return;
            StartOfRound round = StartOfRound.Instance;
            PlayerControllerB player = round.allPlayerScripts[(int)playerClientId];
            // The index wraps onto this peer's pool: with 10 pooled decals, index 13 reuses decal
            // 3, so pools of different sizes still resolve.
            GameObject instance = player.playerBloodPooledObjects[decalIndex % player.playerBloodPooledObjects.Count];
            // A reused decal, active or not, is moved under the blood container to its new pose
            // and shown.
            instance.transform.SetParent(round.bloodObjectsContainer);
            instance.transform.SetPositionAndRotation(position, rotation);
            DecalProjector projector = instance.GetComponentInChildren<DecalProjector>();
            // The configured size is applied on all three axes, so it sets both the footprint and
            // the projection depth.
            projector.size = new Vector3(size, size, size);
            instance.SetActive(true);
        }

        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.InstantiateBloodPooledObjects))]
        [HarmonyPrefix]
        private static bool InstantiateBloodPooledObjectsPrefix(PlayerControllerB __instance) {
            // Both values are raised to at least 1, so the pool is never empty and the modulo
            // operations elsewhere never divide by zero.
            int poolSize = Mathf.Max(1, ConfigManager.PlayerBloodPoolSize.Value);
            int bloodAmount = Mathf.Max(1, ConfigManager.BloodAmount.Value);
            // Only the owner warns. For example, a pool of 5 with 8 splatters per hit means three
            // decals are reused within the same hit.
            if (__instance.IsOwner && poolSize < bloodAmount) Log.Warn($"Blood pool has {poolSize} decals for {bloodAmount} splatters; decals will be reused.");
            for (int i = 0; i < poolSize; i++) {
                // Pooled decals start inactive and appear only when SpawnLocal activates them.
                GameObject instance = Object.Instantiate(StartOfRound.Instance.playerBloodPrefab, StartOfRound.Instance.bloodObjectsContainer);
                instance.SetActive(false);
                __instance.playerBloodPooledObjects.Add(instance);
            }
            return false;
        }

        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.DamagePlayer))]
        [HarmonyPostfix]
        private static void Postfix(PlayerControllerB __instance, int damageNumber) {
            // Only the damaged player's owner makes splatters, so each hit is requested once.
            // Damage below the configured minimum makes none.
            if (!__instance.IsOwner || damageNumber < ConfigManager.MinimumDamageForBlood.Value) return;

            StartOfRound round = StartOfRound.Instance;
            if (round == null) return;
            int splatterCount = Mathf.Max(1, ConfigManager.BloodAmount.Value);
            Vector3 center = __instance.transform.position + Vector3.up * 0.25f;
            float size = ConfigManager.BloodDecalSize.Value;

            for (int i = 0; i < splatterCount; i++) {
                // Each ray starts up to 1.5 units off in x and z and 1 unit above the player's
                // position (0.25 + 0.75).
                Vector3 from = center + Vector3.right * Random.Range(-1.5f, 1.5f) + Vector3.forward * Random.Range(-1.5f, 1.5f) + Vector3.up * 0.75f;

                // Rays go 6 units down and ignore triggers. A miss sends nothing and does not
                // advance the pool index.
                if (Physics.Raycast(from, Vector3.down, out RaycastHit hit, 6f, round.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)) {
                    // The hit point is shifted up to 0.75 units horizontally and pushed 0.01 into
                    // the surface along its normal.
                    Vector3 point = hit.point + new Vector3(Random.Range(-0.75f, 0.75f), 0f, Random.Range(-0.75f, 0.75f)) - hit.normal * 0.01f;
                    // The projector faces into the surface with its up along the normal, and is
                    // then spun by a random angle about that normal.
                    Quaternion up = Quaternion.LookRotation(Vector3.down, hit.normal);
                    Quaternion spin = Quaternion.AngleAxis(Random.Range(0f, 360f), hit.normal);
                    Quaternion rotation = spin * up;

                    int index = __instance.currentBloodIndex;
                    // The index advances modulo the local pool: with 4 decals it runs 0, 1, 2, 3,
                    // 0, and receivers wrap it again against their own pool.
                    __instance.currentBloodIndex = (__instance.currentBloodIndex + 1) % __instance.playerBloodPooledObjects.Count;
                    SendRequest(point, rotation, size, index);
                }
            }
        }
    }
}
