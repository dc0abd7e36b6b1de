// Plain stand-in for the Unity engine API: objects, the scene graph, MonoBehaviour life cycle and a
// small frame loop (Engine) that the console host drives. It is not an engine and renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Passing a Transform here queues its whole GameObject for destruction; Unity refuses to
        /// destroy a Transform and logs an error instead.
        /// </summary>
        public static void Destroy(Object o) => Engine.pendingDestroy.Add(o is Transform t ? t.gameObject : o);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var go = (original as GameObject) ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            var clone = CloneTree(go, map);
            foreach (var c in map.Values.OfType<Component>()) RemapFields(c, map);
            clone.transform.SetParent(parent, worldPositionStays);
            foreach (var c in clone.GetComponentsInChildren<Component>(true)) Engine.Register(c);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name + (map.Count == 0 ? "(Clone)" : "")) { layer = src.layer, activeSelf = src.activeSelf };
            map[src] = dst;
            dst.components.Clear();
            foreach (var c in src.components)
            {
                // MemberwiseClone copies every field, private and non-serialized ones too, and
                // shares list and array instances with the original. Unity's Instantiate copies
                // only serialized data and gives the clone its own collections.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = dst;
                copy.ResetLifeCycle();
                dst.components.Add(copy);
                map[c] = copy;
            }
            var t = dst.transform;
            t.children = new List<Transform>();
            t.parent_ = null;
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map).transform;
                cc.parent_ = t;
                t.children.Add(cc);
            }
            return dst;
        }

        static void RemapFields(Component c, Dictionary<object, object> map)
        {
            for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "children" || f.Name == "parent" || f.Name == "gameObject") continue;
                    var v = f.GetValue(c);
                    // Any UnityEvent that is not a remapped reference becomes a fresh empty
                    // instance, so the clone has no listeners. Unity copies the event's persistent
                    // listeners.
                    if (v != null && map.TryGetValue(v, out var m)) f.SetValue(c, m);
                    else if (v is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType()));
                }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        public int layer;
        /// <summary>
        /// The default name is "GameObject" here; Unity names a GameObject made without arguments
        /// "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.gameObjects.Add(this);
        }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf { get => activeSelf_; internal set => activeSelf_ = value; }
        public bool activeInHierarchy => activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            var affected = GetComponentsInChildren<Component>(true).OfType<Behaviour>().Where(b => b.gameObject.activeInHierarchy == !value).ToList();
            activeSelf_ = value;
            foreach (var b in affected) if (value) b.Activate(); else b.Deactivate();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// Apart from swapping in a RectTransform for UI types, no RequireComponent or
        /// DisallowMultipleComponent attribute is honoured here, unlike Unity.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if ((type == typeof(RectTransform) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type)) && !(transform is RectTransform))
            {
                var old = transform;
                var rt = new RectTransform { gameObject = this, parent_ = old.parent, children = old.children };
                rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
                foreach (var ch in rt.children) ch.parent_ = rt;
                if (old.parent != null) old.parent.children[old.parent.children.IndexOf(old)] = rt;
                components[0] = rt;
            }
            if (type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.components.OfType<T>());
            foreach (var ch in go.transform.children.ToList()) Collect(ch.gameObject, includeInactive, result);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        internal virtual void ResetLifeCycle() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, enabledCalled;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (gameObject.activeInHierarchy) { if (value) Activate(); else Deactivate(); } }
        }
        internal override void ResetLifeCycle() { awoken = started = enabledCalled = false; }
        internal void Activate()
        {
            if (Engine.loading || destroyed) return;
            if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
            if (_enabled && !enabledCalled) { enabledCalled = true; Engine.Call(this, "OnEnable"); }
        }
        internal void Deactivate()
        {
            if (enabledCalled) { enabledCalled = false; Engine.Call(this, "OnDisable"); }
        }
        internal bool Live => awoken && enabledCalled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            if (co.Step()) Engine.coroutines.Add(co);
            return co;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        float resumeAt;
        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }
        internal bool Ready => Time.time >= resumeAt - 1e-4f;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The stand-in's frame loop, driven by the console host: Boot runs Awake/OnEnable of what the
    /// scene holds, Frame runs Start, Update, coroutines, tweens and deferred Destroy.
    /// </summary>
    public static class Engine
    {
        internal static bool loading = true;
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> gameObjects = new List<GameObject>();
        public static IEnumerable<GameObject> Roots => gameObjects.Where(g => !g.destroyed && g.transform.parent == null);
        public static float FrameTime = 1f / 60;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Starts a new scene: a fresh frame loop, clock, input and tween list.</summary>
        public static void Reset()
        {
            loading = true;
            behaviours.Clear(); pendingDestroy.Clear(); coroutines.Clear(); gameObjects.Clear();
            Time.time = 0; Time.deltaTime = 0;
            Input.Reset();
            Application.Reset();
            DG.Tweening.DOTween.KillAll();
        }

        internal static void Register(Component c)
        {
            if (!(c is Behaviour b)) return;
            behaviours.Add(b);
            if (b.gameObject.activeInHierarchy) b.Activate();
        }

        public static void Boot()
        {
            loading = false;
            foreach (var b in behaviours.ToList()) if (b.gameObject.activeInHierarchy) b.Activate();
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (var b in behaviours.ToList()) if (b.Live && !b.started) { b.started = true; Call(b, "Start"); }
            // Only Start and Update run each frame; Unity also calls FixedUpdate and LateUpdate,
            // which never run here.
            foreach (var b in behaviours.ToList()) if (b.Live && b.started) Call(b, "Update");
            // Here coroutines end once their owner is disabled, while Unity keeps them running
            // until the GameObject is deactivated or the behaviour is destroyed. Any yielded value
            // other than WaitForSeconds, a nested Coroutine included, resumes on the next frame,
            // whereas Unity waits for a nested Coroutine to finish.
            foreach (var co in coroutines.ToList())
                if (!co.owner.Live) coroutines.Remove(co);
                else if (co.Ready && !co.Step()) coroutines.Remove(co);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            while (pendingDestroy.Count > 0)
            {
                var o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go)
                {
                    foreach (var c in go.GetComponentsInChildren<Component>(true)) Kill(c);
                    foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
                    go.transform.parent_?.children.Remove(go.transform);
                    go.transform.parent_ = null;
                }
                else if (o is Component c) { Kill(c); c.gameObject.components.Remove(c); }
            }
            gameObjects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.awoken) { b.Deactivate(); Call(b, "OnDestroy"); }
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static void Call(Behaviour b, string method)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                methods[key] = m;
            }
            // Like the engine, an exception in one callback is logged and the frame goes on.
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { Console.WriteLine($"exception in {b.GetType().Name}.{method}: {e.InnerException}"); }
        }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parent_; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var wp = position; var wr = rotation; var ws = lossyScale;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
            }
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Matrix4x4 localToWorldMatrix =>
            (parent_ == null ? Matrix4x4.identity : parent_.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);
        // Undoes each level in turn; a zero scale axis maps to 0 instead of making the whole matrix singular.
        public Matrix4x4 worldToLocalMatrix =>
            Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Inv(localScale.x), Inv(localScale.y), Inv(localScale.z))) *
            Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one) * Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one) *
            (parent_ == null ? Matrix4x4.identity : parent_.worldToLocalMatrix);
        static float Inv(float v) => v == 0 ? 0 : 1 / v;
        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.localToWorldMatrix.MultiplyPoint(localPosition);
            set => localPosition = parent_ == null ? value : parent_.worldToLocalMatrix.MultiplyPoint(value);
        }
        public Quaternion rotation
        {
            get => parent_ == null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }
        public Vector3 lossyScale
        {
            get { var p = parent_ == null ? Vector3.one : parent_.lossyScale; return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z); }
        }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
    }

    /// <summary>
    /// anchoredPosition is the local position less the anchor's reference point in the parent
    /// rect; with the default centred anchors and pivots the two are the same.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p)) return Vector2.zero;
                var mid = (anchorMin + anchorMax) / 2;
                return (mid - p.pivot) * p.rect.size;
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set { var v = value + AnchorReference; localPosition = new Vector3(v.x, v.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (parent is RectTransform p) size = size + (anchorMax - anchorMin) * p.rect.size;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
