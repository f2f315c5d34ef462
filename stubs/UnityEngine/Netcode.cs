// Stand-in for Unity Netcode for GameObjects (Unity.Netcode): one in-process host that is server,
// host and client 0. Named messages go to the handlers registered in this process, the buffers
// really serialise the values, and network objects get ids when spawned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Unity.Collections;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;
        public static NetworkManager Singleton { get; private set; }

        public bool IsServer { get; set; } = true;
        public bool IsHost { get; set; } = true;
        public ulong LocalClientId { get; set; }
        public CustomMessagingManager CustomMessagingManager { get; } = new CustomMessagingManager();
        public NetworkConfig NetworkConfig { get; } = new NetworkConfig();
        public NetworkPrefabHandler PrefabHandler { get; }

        public NetworkManager() { PrefabHandler = new NetworkPrefabHandler(this); }

        private void Awake() => SetSingleton();
        public void SetSingleton() => Singleton = this;
    }

    public class NetworkConfig
    {
        public NetworkPrefabs Prefabs { get; } = new NetworkPrefabs();
    }

    public class NetworkPrefabs
    {
        public List<NetworkPrefab> Prefabs { get; } = new List<NetworkPrefab>();
    }

    public class NetworkPrefab
    {
        public GameObject Prefab;
    }

    public class NetworkPrefabHandler
    {
        private readonly NetworkManager manager;
        internal NetworkPrefabHandler(NetworkManager manager) { this.manager = manager; }
        public void AddNetworkPrefab(GameObject prefab) => manager.NetworkConfig.Prefabs.Prefabs.Add(new NetworkPrefab { Prefab = prefab });
    }

    public class CustomMessagingManager
    {
        public delegate void HandleNamedMessageDelegate(ulong senderClientId, FastBufferReader messagePayload);
        private readonly Dictionary<string, HandleNamedMessageDelegate> handlers = new Dictionary<string, HandleNamedMessageDelegate>();

        public void RegisterNamedMessageHandler(string name, HandleNamedMessageDelegate callback) => handlers[name] = callback;
        public void UnregisterNamedMessageHandler(string name) => handlers.Remove(name);

        /// <summary>The one client of this host is the host itself, so a message to any client arrives here.</summary>
        public void SendNamedMessage(string messageName, ulong clientId, FastBufferWriter messageStream, NetworkDelivery networkDelivery = NetworkDelivery.ReliableSequenced) =>
            Deliver(messageName, messageStream);
        public void SendNamedMessageToAll(string messageName, FastBufferWriter messageStream, NetworkDelivery networkDelivery = NetworkDelivery.ReliableSequenced) =>
            Deliver(messageName, messageStream);

        private void Deliver(string name, FastBufferWriter writer)
        {
            if (handlers.TryGetValue(name, out var handler)) handler(NetworkManager.Singleton?.LocalClientId ?? 0, new FastBufferReader(writer.ToArray()));
        }
    }

    public enum NetworkDelivery { Unreliable, UnreliableSequenced, Reliable, ReliableSequenced, ReliableFragmentedSequenced }

    public struct FastBufferWriter : IDisposable
    {
        private readonly MemoryStream stream;
        /// <summary>
        /// size and maxSize are ignored and the stream grows as needed, so writes never overflow,
        /// where Netcode's writer throws once its capacity is full.
        /// </summary>
        public FastBufferWriter(int size, Allocator allocator, int maxSize = -1) { stream = new MemoryStream(size); }

        public void WriteValueSafe<T>(ref T value) where T : unmanaged
        {
            var bytes = new byte[Marshal.SizeOf<T>()];
            MemoryMarshal.Write(bytes, ref value);
            stream.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Strings go out as an int byte count and UTF-8 bytes with oneByteChars ignored; Netcode
        /// writes a uint length and two-byte chars unless oneByteChars is set, so the bytes differ.
        /// </summary>
        public void WriteValueSafe(string value, bool oneByteChars = false)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
            int length = bytes.Length;
            WriteValueSafe(ref length);
            stream.Write(bytes, 0, length);
        }

        public byte[] ToArray() => stream.ToArray();
        public void Dispose() { }
    }

    public struct FastBufferReader : IDisposable
    {
        private readonly byte[] data;
        private int position;
        internal FastBufferReader(byte[] data) { this.data = data; position = 0; }

        public void ReadValueSafe<T>(out T value) where T : unmanaged
        {
            int size = Marshal.SizeOf<T>();
            if (position + size > data.Length) throw new OverflowException("Reading past the end of the buffer");
            value = MemoryMarshal.Read<T>(data.AsSpan(position, size));
            position += size;
        }
        public void ReadValueSafe(out string value, bool oneByteChars = false)
        {
            ReadValueSafe(out int length);
            value = System.Text.Encoding.UTF8.GetString(data, position, length);
            position += length;
        }

        public void Dispose() { }
    }

    public class NetworkObject : MonoBehaviour
    {
        private static ulong nextNetworkId = 1;
        private uint GlobalObjectIdHash;
        internal static readonly Dictionary<ulong, NetworkObject> Spawned = new Dictionary<ulong, NetworkObject>();

        public ulong NetworkObjectId { get; private set; }
        public ulong OwnerClientId { get; set; }
        public bool IsSpawned { get; private set; }
        public bool IsOwner => OwnerClientId == (NetworkManager.Singleton?.LocalClientId ?? 0);

        public void Spawn(bool destroyWithScene = false)
        {
            NetworkObjectId = nextNetworkId++;
            IsSpawned = true;
            Spawned[NetworkObjectId] = this;
            InvokeBehaviourNetworkPostSpawn();
        }

        public void Despawn(bool destroy = true)
        {
            IsSpawned = false;
            Spawned.Remove(NetworkObjectId);
            if (destroy) Destroy(gameObject);
        }

        /// <summary>
        /// The empty body means Spawn calls no NetworkBehaviour's OnNetworkSpawn, as Netcode would.
        /// </summary>
        public void InvokeBehaviourNetworkPostSpawn() { }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkObject NetworkObject => GetComponentInParent<NetworkObject>(true);
        public ulong NetworkObjectId => NetworkObject?.NetworkObjectId ?? 0;
        public bool IsOwner => NetworkObject == null || NetworkObject.IsOwner;
        public ulong OwnerClientId => NetworkObject?.OwnerClientId ?? 0;
        public bool IsServer => NetworkManager.Singleton?.IsServer ?? false;
        public bool IsHost => NetworkManager.Singleton?.IsHost ?? false;
        public bool IsSpawned => NetworkObject != null && NetworkObject.IsSpawned;
    }

    public struct NetworkObjectReference
    {
        private readonly ulong id;
        public NetworkObjectReference(NetworkObject networkObject) { id = networkObject.NetworkObjectId; }
        public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new NetworkObjectReference(networkObject);
        public bool TryGet(out NetworkObject networkObject, NetworkManager networkManager = null) =>
            NetworkObject.Spawned.TryGetValue(id, out networkObject) && networkObject;
    }
}
