/*
 * Lets a dead local player see a Ghost Girl that is haunting another player. The client that owns
 * the girl reports each EnableEnemyMesh call for a girl haunting its local player. On the host
 * that report is applied directly; otherwise it goes to the server as a Request message. The
 * server then sends an Apply message to all clients and records the girl's network id in its own
 * visible set. Every non-owner's Update forces the mesh on while the conditions hold and hides it
 * once when they stop. Handlers are bound at StartOfRound.Start and removed when
 * GameNetworkManager resets its values.
 */
using GameNetcodeStuff;
using HarmonyLib;
using NicheTweaks.Utils;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Netcode;

namespace NicheTweaks.Tweaks.QoL;

internal static class DeadPlayersSeeGhostGirlTweak {
    /// <summary>
    /// Message names; server and clients must use the same strings for Request and Apply to reach
    /// these handlers.
    /// </summary>
    private const string Request = "LordaVex.NicheTweaks.GhostGirlVisibility.Request";
    private const string Apply = "LordaVex.NicheTweaks.GhostGirlVisibility.Apply";
    /// <summary>
    /// Ids the owner last reported as showing its mesh, as received through Apply or set on the
    /// server.
    /// </summary>
    private static readonly HashSet<ulong> visibleGhostGirlIds = [];
    /// <summary>
    /// Ids whose mesh this client forced on, so Update can hide exactly those and leave other girls
    /// to the game.
    /// </summary>
    private static readonly HashSet<ulong> shownGhostGirlIds = [];

    [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.Start))]
    [HarmonyPostfix]
    private static void StartOfRoundStartPostfix() {
        try {
            NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Request);
            NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Apply);
            NetworkManager.Singleton.CustomMessagingManager.RegisterNamedMessageHandler(Request, OnRequest);
            NetworkManager.Singleton.CustomMessagingManager.RegisterNamedMessageHandler(Apply, OnApply);
            Log.Debug("Ghost Girl visibility network handlers connected.");
        }
        catch (System.Exception error) {
            Log.Error($"Ghost Girl visibility handlers failed to connect. {error}");
        }
    }
    [HarmonyPatch(typeof(GameNetworkManager), nameof(GameNetworkManager.SetInstanceValuesBackToDefault))]
    [HarmonyPostfix]
    private static void GameNetworkManagerSetInstanceValuesBackToDefaultPostfix() {
        // Returns early with nothing to unbind when the network manager or its messaging manager
        // is already gone.
        if (NetworkManager.Singleton == null || NetworkManager.Singleton.CustomMessagingManager is null) return;
        try {
            NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Request);
            NetworkManager.Singleton.CustomMessagingManager.UnregisterNamedMessageHandler(Apply);
            Log.Debug("Ghost Girl visibility network handlers disconnected.");
        }
        catch (System.Exception error) {
            Log.Error($"Ghost Girl visibility handlers failed to disconnect. {error}");
        }
    }
    [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.OnDestroy))]
    [HarmonyPostfix]
    private static void StartOfRoundOnDestroyPostfix() {
        // Both sets are emptied with the round object, so ids from one session never carry over to
        // the next.
        visibleGhostGirlIds.Clear();
        shownGhostGirlIds.Clear();
    }
    [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.EnableEnemyMesh))]
    [HarmonyPostfix]
    private static void EnableEnemyMeshPostfix(EnemyAI __instance, bool enable) {
        // Only the owning client acts, and only for a girl haunting its own local player, so each
        // change is reported by one client.
        if (__instance is not DressGirlAI dressGirl || !dressGirl.IsOwner || !dressGirl.hauntingLocalPlayer) return;

        // On the host there is no server round trip: it broadcasts Apply to clients and updates
        // its own set in place.
        if (NetworkManager.Singleton.IsServer) {
            Broadcast(dressGirl.NetworkObject.NetworkObjectId, enable);
            SetVisible(dressGirl.NetworkObject.NetworkObjectId, enable);
        }
        else {
            using FastBufferWriter writer = new(16, Allocator.Temp);
            ulong ghostGirlId = dressGirl.NetworkObject.NetworkObjectId;
            writer.WriteValueSafe(ref ghostGirlId);
            writer.WriteValueSafe(ref enable);
            NetworkManager.Singleton.CustomMessagingManager.SendNamedMessage(Request, NetworkManager.ServerClientId, writer);
        }
    }
    [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.OnDestroy))]
    [HarmonyPostfix]
    private static void EnemyAIOnDestroyPostfix(EnemyAI __instance) {
        // Dropping a destroyed girl's id keeps both sets from holding ids for enemies that no
        // longer exist.
        if (__instance is not DressGirlAI dressGirl) return;
        ulong ghostGirlId = dressGirl.NetworkObject.NetworkObjectId;
        visibleGhostGirlIds.Remove(ghostGirlId);
        shownGhostGirlIds.Remove(ghostGirlId);
    }
    [HarmonyPatch(typeof(DressGirlAI), nameof(DressGirlAI.Update))]
    [HarmonyPostfix]
    private static void DressGirlUpdatePostfix(DressGirlAI __instance) {
        // The owner's mesh is left to the game's own logic; only other clients get the forced
        // view.
        if (__instance.IsOwner) return;
        ulong ghostGirlId = __instance.NetworkObject.NetworkObjectId;
        // Example: option on, local player dead, id 42 in the visible set gives true; if any one
        // of these fails, the mesh is not forced on.
        bool shouldShow = ConfigManager.DeadPlayersSeeGhostGirl.Value && GameNetworkManager.Instance.localPlayerController.isPlayerDead && visibleGhostGirlIds.Contains(ghostGirlId);
        if (shouldShow) {
            // Reapplied on every frame while shouldShow holds, and the id is recorded so it can be
            // undone later.
            __instance.EnableEnemyMesh(true);
            shownGhostGirlIds.Add(ghostGirlId);
        }
        else if (shownGhostGirlIds.Remove(ghostGirlId)) __instance.EnableEnemyMesh(false);
    }
    private static void OnRequest(ulong sender, FastBufferReader reader) {
        // Only the server relays requests; a client receiving Request ignores it.
        if (!NetworkManager.Singleton.IsServer) return;
        reader.ReadValueSafe(out ulong ghostGirlId);
        reader.ReadValueSafe(out bool enable);
        // Relays the owner's report to every client, then records it locally, the same two steps
        // the host takes in EnableEnemyMeshPostfix.
        Broadcast(ghostGirlId, enable);
        SetVisible(ghostGirlId, enable);
    }
    /// <summary>
    /// Runs on each receiving client and only updates the visible set; Update applies it to the
    /// mesh on the next frame.
    /// </summary>
    private static void OnApply(ulong sender, FastBufferReader reader) {
        reader.ReadValueSafe(out ulong ghostGirlId);
        reader.ReadValueSafe(out bool enable);
        SetVisible(ghostGirlId, enable);
    }
    private static void Broadcast(ulong ghostGirlId, bool enable) {
        using FastBufferWriter writer = new(16, Allocator.Temp);
        writer.WriteValueSafe(ref ghostGirlId);
        writer.WriteValueSafe(ref enable);
        NetworkManager.Singleton.CustomMessagingManager.SendNamedMessageToAll(Apply, writer);
    }
    private static void SetVisible(ulong ghostGirlId, bool enable) {
        if (enable) visibleGhostGirlIds.Add(ghostGirlId);
        else visibleGhostGirlIds.Remove(ghostGirlId);
    }
}
