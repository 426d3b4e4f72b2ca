// Stand-in for UnityEngine (Unity's engine): Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with activation, message methods found by reflection, SendMessage, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public class Object
    {
        string objectName = "";
        internal volatile bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals compares references only, so Equals(null) on a destroyed object is false here,
        /// whereas Unity's Equals follows the same rule as ==, under which a destroyed object
        /// equals null.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Copy of an asset (material, mesh...) for Instantiate.
        internal virtual Object Duplicate() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);

        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.Duplicate();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyNode(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            t.lp = placed ? position : source.transform.position;
            t.lr = placed ? rotation : source.transform.rotation;
            foreach (var (from, to) in pairs) { CopyFields(from, to, map, Fields(from.GetType())); to.OnCloned(from); }
            GameObject.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyNode(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { activeFlag = s.activeFlag, layer = s.layer };
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.lp = s.transform.lp; d.transform.lr = s.transform.lr; d.transform.ls = s.transform.ls;
            if (parent != null) { d.transform.parentT = parent; parent.children.Add(d.transform); }
            foreach (Component c in s.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).on = b.on;
                d.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in s.transform.children) CopyNode(child.go, d.transform, map, pairs);
            return d;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        // Values, strings and engine objects are copied (references into the copied hierarchy point at the copy's
        // own parts); lists, arrays and objects of [Serializable] game classes are copied; other objects are shared,
        // except that a field keeps the fresh object its initializer gave the copy where Unity does not serialize
        // it (a private field, or an object of a class that is not [Serializable], such as an entity's AABB).
        static void CopyFields(object from, object to, Dictionary<object, object> map, FieldInfo[] fields)
        {
            foreach (FieldInfo f in fields)
            {
                object v = f.GetValue(from);
                // Where a field is private and lacks SerializeField, this still copies its value
                // type, string or engine-object reference into the clone. Unity does not serialize
                // such fields, so Unity's clone keeps the value that the field initializer gives.
                if (v != null && !(v is string) && !v.GetType().IsValueType && !(v is Object) && f.GetValue(to) != null
                    && (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || !(v is IList || v.GetType().IsDefined(typeof(SerializableAttribute), false)))) continue;
                f.SetValue(to, CopyValue(v, map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            Type t = v.GetType();
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in l) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(v is Delegate))
            {
                if (map.TryGetValue(v, out var done)) return done;
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                CopyFields(v, copy, map, Fields(t));
                return copy;
            }
            return v;
        }

        public static void Destroy(Object obj) => EngineLoop.Destroy(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, isPrefab, dying;
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this, awoken = true };
            components.Add(transform);
            lock (EngineLoop.objects) EngineLoop.objects.Add(this);
        }

        public bool activeSelf => activeFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                    if (!t.go.activeFlag || t.go.isPrefab || t.go.dying) return false;
                return true;
            }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            RefreshTree(this);
        }
        public void SetActiveRecursively(bool state)
        {
            SetFlags(transform, state);
            RefreshTree(this);
        }
        static void SetFlags(Transform t, bool state) { t.go.activeFlag = state; foreach (Transform c in t.children) SetFlags(c, state); }

        // Brings every component below g in line with its activation: Awake, OnEnable, OnDisable.
        internal static void RefreshTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Component c in g.components.ToArray()) c.Refresh();
            foreach (Transform child in g.transform.children.ToArray()) RefreshTree(child.go);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Behaviour b) EngineLoop.behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.Refresh();
            return c;
        }
        public Component AddComponent(string className) => AddComponent(EngineLoop.FindType(className) ?? throw new ArgumentException("AddComponent: no class named " + className));

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (c is T t && !c.destroyed) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(transform, includeInactive, l); return l.ToArray(); }
        static void Collect<T>(Transform t, bool includeInactive, List<T> l)
        {
            // Only each object's own active flag is checked from the starting object downward. So
            // when the starting object's ancestor is inactive, its components are still gathered
            // here, whereas Unity checks activeInHierarchy and returns none of them.
            if (!includeInactive && !t.go.activeFlag) return;
            foreach (Component c in t.go.components) if (c is T x && !c.destroyed) l.Add(x);
            foreach (Transform child in t.children) Collect(child, includeInactive, l);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        bool Deliver(string methodName, object value)
        {
            if (destroyed || !activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = EngineLoop.FindMethod(c.GetType(), methodName, true);
                if (m == null) continue;
                any = true;
                EngineLoop.Call(m, c, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return any;
        }

    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, queued;
        Messages messages;
        internal Messages msgs => messages ??= Messages.For(GetType());

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        internal virtual bool Enabled => true;
        internal virtual void OnCloned(Component source) { }

        // Runs Awake the first time the object is active (deferred while a scene builder runs), then OnEnable or
        // OnDisable whenever "enabled and active in the hierarchy" changes.
        internal void Refresh()
        {
            if (destroyed || go == null) return;
            bool act = go.activeInHierarchy;
            if (!act && this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (!awoken)
            {
                if (!act) return;
                if (EngineLoop.deferring > 0)
                {
                    if (!queued) { queued = true; EngineLoop.pendingWake.Add(this); }
                    return;
                }
                awoken = true;
                EngineLoop.Call(msgs.awake, this);
                if (destroyed) return;
                act = go.activeInHierarchy;
            }
            bool want = act && Enabled;
            if (want == live) return;
            live = want;
            EngineLoop.Call(want ? msgs.onEnable : msgs.onDisable, this);
        }

        // Destruction of one component: OnDisable, then OnDestroy when it had woken.
        internal void Kill()
        {
            if (destroyed) return;
            if (live) { live = false; EngineLoop.Call(msgs.onDisable, this); }
            if (awoken) EngineLoop.Call(msgs.onDestroy, this);
            destroyed = true;
        }
    }

    // The message methods of a MonoBehaviour type, found once on the type and its bases, private ones included.
    internal sealed class Messages
    {
        internal MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy;
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Messages none = new Messages();

        internal static Messages For(Type t)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(t)) return none;
            lock (cache)
            {
                if (!cache.TryGetValue(t, out var m))
                    cache[t] = m = new Messages
                    {
                        awake = EngineLoop.FindMethod(t, "Awake", false), onEnable = EngineLoop.FindMethod(t, "OnEnable", false),
                        start = EngineLoop.FindMethod(t, "Start", false), update = EngineLoop.FindMethod(t, "Update", false),
                        lateUpdate = EngineLoop.FindMethod(t, "LateUpdate", false), onDisable = EngineLoop.FindMethod(t, "OnDisable", false),
                        onDestroy = EngineLoop.FindMethod(t, "OnDestroy", false),
                    };
                return m;
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void Rotate(Vector3 axis, float angle) => lr = lr * Quaternion.AngleAxis(angle, axis);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentT)) return;
            for (Transform t = newParent; t != null; t = t.parentT)
                if (t == this) { Debug.LogError("SetParent: " + name + " cannot become its own descendant"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            GameObject.RefreshTree(go);
        }
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException saying the Transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled { get => on; set { if (on == value) return; on = value; Refresh(); } }
        public bool isActiveAndEnabled => on && go != null && !destroyed && go.activeInHierarchy;
        internal override bool Enabled => on;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopAllCoroutines() { foreach (Coroutine c in EngineLoop.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }
    }
}
