// Stand-in for the Unity engine's player loop: a plain re-implementation of the lifecycle
// messages, coroutines, Invoke, Instantiate, Destroy and scene loading. Host.cs drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float time)> Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object obj, float time)> Doomed = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        internal static int Loading;
        internal static int? PendingScene;
        internal static bool InEndOfFrame;

        internal static void Register(GameObject go) { Objects.Add(go); }

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = go;
            go._components.Add(c);
            return c;
        }

        internal static bool IsLive(GameObject go)
        {
            return Loading == 0 && !go._destroyed && !go.transform.root.gameObject._asset;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return Objects.Where(g => !g._destroyed && !g.transform.root.gameObject._asset).ToList();
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components.ToList()).ToList();
        }

        // Reflection lookup of a message on the most derived class that declares it; the built-in
        // stand-ins get none, but iTween is outside code, a script like the game's own.
        private static MethodInfo Find(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && (t.Assembly != typeof(Engine).Assembly || t == typeof(iTween)); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return Methods[(type, name)] = m;
        }

        internal static bool Call(Object target, string name, object arg) { return Call(target, name, arg, out _); }

        internal static bool Call(Object target, string name, object arg, out object result)
        {
            result = null;
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void AwakeComponent(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !c._destroyed && c._go.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b._enableCalled) return;
            b._enableCalled = true;
            if (b is MonoBehaviour) Call(b, "OnEnable", null);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b._enableCalled) return;
            b._enableCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable", null);
        }

        internal static void Awaken(GameObject go)
        {
            foreach (var c in go._components.ToList())
                if (go.activeInHierarchy) AwakeComponent(c);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeInHierarchy) Awaken(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go._components.OfType<Behaviour>().ToList()) Disable(b);
            Coroutines.RemoveAll(c => c.Owner._go == go);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Build(Action build)
        {
            Loading++;
            try { build(); }
            finally { Loading--; }
            if (Loading > 0) return;
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null && g.activeSelf).ToList()) Awaken(go);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            var t = clone.transform;
            t._localPosition = position ?? source.transform.position;
            t._localRotation = rotation ?? source.transform.rotation;
            if (IsLive(clone) && clone.activeSelf) Awaken(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActive(source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            foreach (var c in source._components)
                map[c] = c is Transform ? go.transform : Attach(go, c.GetType());
            go.transform._localScale = source.transform._localScale;
            foreach (Transform child in source.transform)
            {
                var cc = CloneTree(child.gameObject, map).transform;
                cc._parent = go.transform;
                go.transform._children.Add(cc);
                cc._localPosition = child._localPosition;
                cc._localRotation = child._localRotation;
            }
            return go;
        }

        // Unity copies the serialized fields: all of a built-in type's, and a script's public or
        // [SerializeField] ones. References into the cloned hierarchy point at the clones.
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.DeclaringType.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Array a:
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                case IList list when v.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) l.Add(CopyValue(item, map));
                    return l;
            }
            var type = v.GetType();
            if (type.IsValueType || (!type.IsDefined(typeof(SerializableAttribute)) && type.Assembly != typeof(Engine).Assembly)) return v;
            var n = Activator.CreateInstance(type, true);
            CopyFields(v, n, map);
            return n;
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay) { Doomed.Add((obj, Time.time + delay)); }

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                Kill(all, false);
                if (!ReferenceEquals(go.transform._parent, null)) go.transform._parent._children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b) Disable(b);
                if (c._awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
                c._go._components.Remove(c);
                c._destroyed = true;
            }
            else obj._destroyed = true;
        }

        // OnDisable, then OnDestroy, for every component of the objects; then they are gone. A scene
        // unload marks them all gone first, so no object sees another one half destroyed.
        private static void Kill(List<GameObject> all, bool markFirst)
        {
            if (markFirst) Mark(all);
            foreach (var b in all.SelectMany(g => g._components.OfType<Behaviour>()).ToList()) Disable(b);
            foreach (var c in all.SelectMany(g => g._components).ToList())
                if (c._awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
            Mark(all);
            foreach (var g in all) Objects.Remove(g);
            Coroutines.RemoveAll(c => c.Owner._destroyed);
            Invokes.RemoveAll(i => i.owner._destroyed);
        }

        private static void Mark(List<GameObject> all)
        {
            foreach (var g in all)
            {
                g._destroyed = true;
                foreach (var c in g._components) c._destroyed = true;
            }
        }

        internal static void Unload(bool everything)
        {
            Kill(Objects.Where(g => !g._destroyed && (everything || !g.transform.root.gameObject._dontDestroy && !g.transform.root.gameObject._asset)).ToList(), true);
            Doomed.RemoveAll(d => d.obj._destroyed);
        }

        // ---- Coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner, Routine = routine };
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in Coroutines.Where(c => c.Owner == owner && c.Routine == routine)) c.Done = true;
            Coroutines.RemoveAll(c => c.Done);
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try { more = c.Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                c.Done = true;
                Coroutines.Remove(c);
                return;
            }
            var y = c.Routine.Current;
            c.Wait = y;
            c.ResumeFrame = Time.frameCount + (InEndOfFrame || !(y is WaitForEndOfFrame) ? 1 : 0);
            if (y is WaitForSeconds w) c.ResumeTime = Time.time + w.Seconds;
            if (y is IEnumerator nested) c.Wait = StartCoroutine(c.Owner, nested);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            InEndOfFrame = endOfFrame;
            foreach (var c in Coroutines.ToList())
            {
                if (c.Done || c.Owner._destroyed || Time.frameCount < c.ResumeFrame || (c.Wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (c.Wait is WaitForSeconds && Time.time < c.ResumeTime) continue;
                if (c.Wait is Coroutine inner && !inner.Done) continue;
                Step(c);
            }
            InEndOfFrame = false;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) { Invokes.Add((owner, method, Time.time + delay)); }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            Invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (var i in Invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                if (!Invokes.Remove(i) || i.owner._destroyed) continue;
                if (!Call(i.owner, i.method, null)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- The frame ----

        private static IEnumerable<MonoBehaviour> Running()
        {
            return LiveComponents().OfType<MonoBehaviour>().Where(m => m._started).ToList();
        }

        private static void Send(IEnumerable<MonoBehaviour> behaviours, string message)
        {
            foreach (var m in behaviours)
                if (!m._destroyed && m.isActiveAndEnabled) Call(m, message, null);
        }

        internal static void Frame()
        {
            foreach (var m in LiveComponents().OfType<MonoBehaviour>().Where(m => m._awoken && !m._started))
            {
                if (m._destroyed || !m.isActiveAndEnabled) continue;
                m._started = true;
                if (Call(m, "Start", null, out var r) && r is IEnumerator e) StartCoroutine(m, e);
            }
            if (Time.deltaTime > 0f)
            {
                Send(Running(), "FixedUpdate");
                foreach (var c in LiveComponents()) if (!c._destroyed) c.EngineFixedUpdate();
                Physics.Triggers();
            }
            Send(Running(), "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var c in LiveComponents())
                if (!c._destroyed && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate();
            Send(Running(), "LateUpdate");
            RunCoroutines(true);
            foreach (var d in Doomed.Where(d => d.time <= Time.time).ToList())
            {
                Doomed.Remove(d);
                DestroyNow(d.obj);
            }
            if (PendingScene is int scene)
            {
                PendingScene = null;
                Unload(false);
                Application.loadedLevel = scene;
                Host.Record("Loaded scene " + scene);
                if (Scenes.TryGetValue(scene, out var build)) Build(build);
            }
        }

        internal static void Clear()
        {
            Unload(true);
            Objects.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Doomed.Clear();
            Scenes.Clear();
            PendingScene = null;
        }
    }
}
