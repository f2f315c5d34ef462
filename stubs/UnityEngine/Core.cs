// Stand-in for the Unity engine core (UnityEngine.CoreModule): objects with Unity's null rules,
// GameObjects with a Transform hierarchy and components, MonoBehaviour messages, coroutines and
// the frame loop that the host steps. Plain, but it really runs the plug-in's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None, InstanceID }
    public enum FindObjectsInactive { Exclude, Include }

    public class Object
    {
        internal static int nextId;
        internal static readonly List<Object> Live = new List<Object>();
        internal int instanceId = ++nextId;
        internal bool destroyed;

        public Object() { Live.Add(this); }

        public virtual string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        /// <summary>
        /// worldPositionStays is ignored in this stub, and the copy always keeps its local pose
        /// under the new parent. Unity keeps the world pose when the flag is true.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Engine.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.SetPositionAndRotation(position, rotation);
            return copy;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        /// <summary>
        /// The delay t is ignored in this stub, and the object goes at the end of the current Step.
        /// Unity waits t seconds first.
        /// </summary>
        public static void Destroy(Object obj, float t) { if (obj) Engine.PendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            // This stub moves the root of any object it is given. Unity does this only for root
            // GameObjects or their components and logs a warning otherwise.
            if (g != null) Engine.RootOf(g).sceneName = SceneManagement.SceneManager.DontDestroyOnLoadScene;
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();
        public static T FindFirstObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object =>
            FindObjectsByType<T>(findObjectsInactive, FindObjectsSortMode.None).FirstOrDefault();
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            FindObjectsByType<T>(FindObjectsInactive.Exclude, sortMode);
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object =>
            Live.OfType<T>().Where(o => o && Engine.InScene(o, findObjectsInactive == FindObjectsInactive.Include)).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            Engine.Attach(this, rect ? new RectTransform() : new Transform());
            foreach (Type type in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform))) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal string sceneName = SceneManagement.SceneManager.ActiveSceneName;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, component);
            if (activeInHierarchy) Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && (object)component is Component c && c; }
        public T[] GetComponents<T>() => components.Where(c => c && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Engine.Descendants(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null && (Component)(object)found) return found;
                }
            return default;
        }

        /// <summary>Finds an active object by name, or by a path of names ("A/B/C").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject g in Live.OfType<GameObject>().Where(g => g && g.name == parts[0] && g.activeInHierarchy && Engine.InScene(g, false)))
            {
                Transform found = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name ?? ""; set { if (owner != null) owner.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool inactive) => owner.GetComponentInChildren<T>(inactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => owner.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null && owner.activeInHierarchy && this is MonoBehaviour m && m.awoken) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabled && owner != null && owner.activeInHierarchy;
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal MonoBehaviour owner;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<(string method, float next, float rate)> repeating = new List<(string, float, float)>();

        /// <summary>
        /// Unity logs an error and does not start a coroutine on an inactive GameObject. This stub
        /// starts it anyway and runs its first step at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.Coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }
        public void StopCoroutine(Coroutine routine) => Engine.Coroutines.Remove(routine);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => repeating.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke(string methodName) => repeating.RemoveAll(r => r.method == methodName);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The engine's own loop and bookkeeping. The host calls Step once a frame: pending Starts,
    /// Update, LateUpdate, coroutines and invokes, then end-of-frame destroys; then time moves on.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            var behaviours = Object.Live.OfType<MonoBehaviour>().Where(b => b && b.isActiveAndEnabled && b.awoken).ToList();
            foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (var b in behaviours.Where(b => b && b.isActiveAndEnabled)) Send(b, "Update");
            // A coroutine whose owner is disabled or inactive is only paused here and resumes once
            // the owner is active again. In Unity, disabling the component leaves its coroutines
            // running, and deactivating the GameObject stops them for good.
            foreach (var co in Coroutines.ToList()) if (co.owner && co.owner.isActiveAndEnabled && Time.time >= co.waitUntil) Advance(co);
            foreach (var b in behaviours.Where(b => b && b.isActiveAndEnabled)) Send(b, "LateUpdate");
            foreach (var b in behaviours.Where(b => b && b.repeating.Count > 0))
                for (int i = 0; i < b.repeating.Count; i++)
                {
                    var (method, next, rate) = b.repeating[i];
                    if (Time.time < next) continue;
                    b.repeating[i] = (method, next + rate, rate);
                    Send(b, method);
                }
            foreach (var obj in PendingDestroy.ToList()) DestroyNow(obj);
            PendingDestroy.Clear();
            Time.time += deltaTime;
            Time.frameCount++;
        }

        internal static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds wait: co.waitUntil = Time.time + wait.seconds; return;
                    // Yielding another Coroutine waits only until the next Step here. Unity
                    // resumes the outer routine only after the inner one has finished. A null or
                    // any other yielded value also resumes on the next Step.
                    case Coroutine inner: return;
                    default: return;
                }
            }
            Coroutines.Remove(co);
        }

        internal static void Send(Component target, string message)
        {
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                object result = method.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                return;
            }
        }

        internal static void Attach(GameObject owner, Component component)
        {
            component.owner = owner;
            owner.components.Add(component);
        }

        internal static void Wake(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb && mb.isActiveAndEnabled) Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject g in Descendants(root, true).ToList())
            {
                if (g != root && !g.activeSelf) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || !mb) continue;
                    if (nowActive)
                    {
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Send(mb, "OnEnable");
                    }
                    else if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
            }
        }

        /// <summary>The object itself (whether active or not, as Unity's look-ups take it), then its children depth first, inactive ones only when asked.</summary>
        internal static IEnumerable<GameObject> Descendants(GameObject root, bool includeInactive)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                if (includeInactive || child.gameObject.activeSelf)
                    foreach (GameObject g in Descendants(child.gameObject, includeInactive)) yield return g;
        }

        internal static GameObject RootOf(GameObject g) => g.transform.root.gameObject;

        internal static bool InScene(Object o, bool includeInactive)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            if (g == null) return false;
            if (o is Behaviour b && !includeInactive && !b.enabled) return false;
            return includeInactive || g.activeInHierarchy;
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                if (g.activeInHierarchy)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken && m.enabled)) Send(mb, "OnDisable");
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList()) Send(mb, "OnDestroy");
                foreach (Component c in g.components.ToList()) Forget(c);
                g.transform.SetParent(null);
                Forget(g);
                return;
            }
            if (obj is Component component)
            {
                // Destroying a Transform is silently ignored in this stub, while Unity refuses it
                // with an error message.
                if (component is Transform) return;
                if (component is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                component.owner?.components.Remove(component);
            }
            Forget(obj);
        }

        private static void Forget(Object obj)
        {
            obj.destroyed = true;
            Object.Live.Remove(obj);
            Coroutines.RemoveAll(c => c.owner == obj);
        }

        /// <summary>Deep copy of a GameObject (or a component's GameObject), references inside the copied hierarchy pointing at the copies.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)MemberwiseCopy(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (Object copy in map.Values.OfType<Component>()) Remap(copy, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            if (clone.activeInHierarchy)
                foreach (GameObject g in Descendants(clone, false).ToList())
                    foreach (Component c in g.components.ToList()) if (c) Wake(c);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.components.Clear();
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.active = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                // Every field is copied memberwise, including private and non-serialized ones.
                // Unity's Instantiate copies only serialized fields and leaves the rest at their
                // initial values.
                var cc = (Component)MemberwiseCopy(c);
                if (cc is Transform t) { t.children = new List<Transform>(); t.parentTransform = null; }
                if (cc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                Attach(copy, cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object MemberwiseCopy(Object source)
        {
            var copy = (Object)memberwiseClone.Invoke(source, null);
            copy.instanceId = ++Object.nextId;
            Object.Live.Add(copy);
            return copy;
        }

        private static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type type = copy.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.Name == "owner" || field.Name == "parentTransform" || field.Name == "children") continue;
                    object value = field.GetValue(copy);
                    switch (value)
                    {
                        case Object o when map.TryGetValue(o, out Object mapped): field.SetValue(copy, mapped); break;
                        // Each UnityEvent is replaced with a new empty one, so all its listeners
                        // are dropped. Unity's copy keeps the persistent listeners set up in the
                        // inspector.
                        case Events.UnityEventBase e: field.SetValue(copy, Activator.CreateInstance(e.GetType())); break;
                        case Array array when typeof(Object).IsAssignableFrom(field.FieldType.GetElementType()):
                            var newArray = (Array)array.Clone();
                            for (int i = 0; i < newArray.Length; i++)
                                if (newArray.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) newArray.SetValue(m, i);
                            field.SetValue(copy, newArray);
                            break;
                        case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                            var newList = (IList)Activator.CreateInstance(value.GetType());
                            foreach (object e in list) newList.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                            field.SetValue(copy, newList);
                            break;
                        case IDictionary dictionary:
                            field.SetValue(copy, Activator.CreateInstance(value.GetType(), dictionary));
                            break;
                    }
                }
        }
    }
}
