// Stand-in for Unity's engine modules that the plug-in touches: audio, rendering components,
// physics (rays against box colliders), animation, assets, resources and application settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum AudioClipLoadType { DecompressOnLoad, CompressedInMemory, Streaming }

    public class AudioClip : Object
    {
        public AudioClipLoadType loadType { get; set; }
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float time { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>Every clip this source has started, in order (PlayOneShot included).</summary>
        public List<AudioClip> played { get; } = new List<AudioClip>();
        /// <summary>
        /// Play only flags isPlaying and records the clip: time never advances and isPlaying stays
        /// true until Pause or Stop, where in Unity a non-looping clip stops playing when it ends.
        /// </summary>
        public void Play() { isPlaying = true; played.Add(clip); }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0f; }
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        /// <summary>
        /// The getter returns the shared material itself, so changes reach every renderer sharing
        /// it; Unity's getter hands back a copy made for this renderer. materials below does the
        /// same.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material sharedMaterial { get; set; }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public Material[] sharedMaterials { get; set; } = new Material[0];
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public float innerSpotAngle { get; set; } = 21f;
        public Color color { get; set; } = Color.white;
        public bool useColorTemperature { get; set; }
        public float colorTemperature { get; set; } = 6570f;
        public Texture cookie { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>How many times the camera was rendered by hand.</summary>
        public int renderCount { get; private set; }
        public void Render() => renderCount++;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        /// <summary>The triggers set on this animator (their hashes), in order.</summary>
        public List<int> triggers { get; } = new List<int>();
        /// <summary>
        /// The hash is string.GetHashCode, so its values are not Unity's and need not match across
        /// processes.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool b) && b;
        public void SetTrigger(string name) => triggers.Add(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; set; }
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        internal bool loop = true;
        internal ParticleSystemStopAction stopAction;
        internal float rateOverTime = 10f;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public ParticleSystemStopAction stopAction { get => system.stopAction; set => system.stopAction = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
            public static implicit operator float(MinMaxCurve curve) => curve.constant;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        internal static readonly List<string> Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        /// <summary>
        /// An unknown name is added to Names and its new index returned, where Unity returns -1 for
        /// a layer that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!Names.Contains(layerName)) Names.Add(layerName);
            return Names.IndexOf(layerName);
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>Casts against every active, enabled box collider on a layer in the mask (boxes are axis-aligned, in world units of their lossy scale).</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            float best = float.MaxValue;
            Vector3 dir = direction.normalized;
            foreach (BoxCollider box in Object.FindObjectsByType<BoxCollider>(FindObjectsSortMode.None))
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                if (box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                Vector3 c = box.transform.TransformPoint(box.center);
                // Only BoxColliders are tested, and each is tested axis-aligned in world space, so
                // the transform's rotation is ignored; Unity casts against every collider type,
                // rotation included.
                Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
                // tMin starts at 0, so a ray starting inside a box hits it at distance 0 with a
                // zero normal; Unity's Raycast does not report colliders the ray starts inside.
                float tMin = 0f, tMax = maxDistance;
                Vector3 normal = Vector3.zero;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Get(origin, axis), d = Get(dir, axis), lo = Get(c, axis) - Math.Abs(Get(half, axis)), hi = Get(c, axis) + Math.Abs(Get(half, axis));
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    Vector3 n = Axis(axis) * (d > 0 ? -1f : 1f);
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tMin) { tMin = t1; normal = n; }
                    tMax = Math.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (miss || tMin >= best) continue;
                best = tMin;
                hitInfo = new RaycastHit { point = origin + dir * tMin, normal = normal, distance = tMin, collider = box };
            }
            return best < float.MaxValue;
        }

        private static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        private static Vector3 Axis(int axis) => axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
    }

    public static class Resources
    {
        /// <summary>Every live object of the type, inactive ones and assets included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live.OfType<T>().Where(o => o).ToArray();
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.Live.Where(o => o && type.IsInstanceOfType(o)).ToArray();
    }

    /// <summary>
    /// A bundle file read as text: each line "assetPath = TypeName" makes a blank asset of that
    /// type (a GameObject gets a RectTransform), named after the path's file name.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string> assets = new Dictionary<string, string>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('=')))
            {
                int split = line.LastIndexOf('=');
                bundle.assets[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assets.TryGetValue(name, out string typeName)) return null;
            string assetName = Path.GetFileNameWithoutExtension(name);
            // Each call creates a new object, where Unity gives back the same loaded asset on
            // repeated calls.
            Object asset = typeName == nameof(GameObject) ? new GameObject(assetName, typeof(RectTransform))
                : (Object)Activator.CreateInstance(typeof(Object).Assembly.GetTypes().First(t => t.Name == typeName));
            if (asset is GameObject g) { g.SetActive(false); g.sceneName = null; }
            asset.name = assetName;
            return asset as T;
        }

        /// <summary>
        /// The argument is ignored: only the bundle is destroyed and the assets it made stay alive
        /// even for true, where Unity then destroys them too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => Destroy(this);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Set by the host to a folder of its own.</summary>
        public static string persistentDataPath { get; set; } = Path.GetTempPath();
    }

}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public bool isGlobal { get; set; }
        public VolumeProfile profile { get; set; }
        public VolumeProfile sharedProfile { get => profile; set => profile = value; }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float radius { get; set; } = 0.5f;
    }
}

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }
}
