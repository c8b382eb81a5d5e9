// Stand-in for Unity's player loop: the life cycle of scripts, coroutines, deferred destruction,
// cloning of objects, and the frame that the host drives. Time and the yield instructions live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Fixed by the host; every frame lasts this long.</summary>
        public static float deltaTime = 0.1f;
        public static float time;
        public static int frameCount;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Func<bool> ready;
        internal bool atEndOfFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Time here never scales, so real time and game time run together.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>The host's handle on the loop: run frames, and see every object of the scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool inEndOfFrame;

        /// <summary>While true, scripts wait to wake until the whole scene is built, as a loaded scene does.</summary>
        internal static bool loading;

        /// <summary>Every object in hierarchy order: roots as created, each followed by its children.</summary>
        public static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(Subtree);

        public static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        public static void RunFrame()
        {
            SceneManagement.SceneManager.LoadPending();
            Time.frameCount++;
            Time.time += Time.deltaTime;

            var behaviours = ActiveBehaviours().ToList();
            foreach (var b in behaviours)
                if (!b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b.started && Alive(b)) Call(b, "Update");
            ResumeCoroutines(false);
            foreach (var b in behaviours)
                if (b.started && Alive(b)) Call(b, "LateUpdate");
            GUI.labels.Clear();
            foreach (var b in behaviours)
                if (b.started && Alive(b)) Call(b, "OnGUI");
            inEndOfFrame = true;
            ResumeCoroutines(true);
            inEndOfFrame = false;
            DestroyQueued();
            Input.EndFrame();
        }

        private static bool Alive(Behaviour b) => b && b.isActiveAndEnabled;

        private static IEnumerable<MonoBehaviour> ActiveBehaviours() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList())
                .OfType<MonoBehaviour>().Where(b => b && b.enabled);

        /// <summary>Finds a method by name, private ones included, the most derived first.</summary>
        internal static void Call(MonoBehaviour b, string name)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            if (m == null) return;
            // A method that returns IEnumerator, such as a Start written as a coroutine, is only
            // created here and its body never runs. Unity runs an IEnumerator Start as a
            // coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault(l => !l.Contains(" System."))?.Trim();
            Debug.LogError($"{e.GetType().Name}: {e.Message} {where}");
        }

        // ------------------------------------------------------------------ life cycle

        internal static void ComponentAdded(Component c)
        {
            if (!loading && c is MonoBehaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b && b.enabled && b.gameObject.activeInHierarchy) SetEnabled(b, true);
        }

        /// <summary>OnEnable and OnDisable come in turn, each once, however the change came about.</summary>
        private static void SetEnabled(MonoBehaviour b, bool on)
        {
            if (b.enableCalled == on) return;
            b.enableCalled = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (loading || !(c is MonoBehaviour b) || !b.awoken || !b.gameObject.activeInHierarchy) return;
            SetEnabled(b, b.enabled);
        }

        /// <summary>Wakes or puts to sleep the part of the hierarchy whose activeInHierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (loading || now == wasActive) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        private static void Activate(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (b && go.activeInHierarchy) Wake(b);
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        /// <summary>Every script below that is still enabled is put to sleep, even one whose object a parent's OnDisable switched off.</summary>
        private static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                b.StopAllCoroutines();
                if (!b.destroyed) SetEnabled(b, false);
            }
            foreach (var child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        /// <summary>Wakes every active object once a scene is built.</summary>
        internal static void ActivateAll()
        {
            foreach (var root in roots.ToList()) Activate(root);
        }

        /// <summary>Serialized fields are never null in Unity: arrays, lists, strings and serializable classes start empty.</summary>
        internal static void FillSerializedDefaults(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(Object).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) continue;
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsDefined(typeof(SerializableAttribute), false))
                    if (t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.Name.Contains("k__BackingField") && !stub) continue;
                    if (stub ? !CoreTypes.Contains(t) : f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        yield return f;
                }
            }
        }

        /// <summary>Their state is the engine's own and is copied by hand.</summary>
        private static readonly Type[] CoreTypes =
            { typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        // ------------------------------------------------------------------ destruction

        internal static void QueueDestroy(Object obj)
        {
            if (Object.Alive(obj) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void DestroyQueued()
        {
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var obj in queue) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            // A Transform falls to the last branch and is only marked destroyed. Unity refuses to
            // destroy a Transform component and logs an error instead.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in Subtree(go).Reverse().ToList())
                {
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        b.StopAllCoroutines();
                        if (b.awoken) Call(b, "OnDestroy");
                    }
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    SetEnabled(b, false);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            running.Add(c);
            Step(c);
            return c;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in running.ToList())
                if (!c.done && c.atEndOfFrame == endOfFrame && (c.ready == null || c.ready())) Step(c);
            running.RemoveAll(c => c.done);
        }

        /// <summary>Runs the routine up to its next yield; a yielded IEnumerator runs nested and resumes its parent when it ends.</summary>
        private static void Step(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; break; }
                if (c.done) break;
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                int frame = Time.frameCount;
                float now = Time.time;
                c.atEndOfFrame = false;
                switch (y)
                {
                    case WaitForEndOfFrame _:
                        c.atEndOfFrame = true;
                        c.ready = inEndOfFrame ? () => Time.frameCount > frame : (Func<bool>)null;
                        break;
                    case WaitForSeconds w:
                        c.ready = () => Time.time - now >= w.seconds - 1e-4f;
                        break;
                    case WaitForSecondsRealtime w:
                        c.ready = () => Time.time - now >= w.seconds - 1e-4f;
                        break;
                    case Coroutine other:
                        c.ready = () => other.done;
                        break;
                    default:
                        c.ready = () => Time.frameCount > frame;
                        break;
                }
                return;
            }
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        // ------------------------------------------------------------------ cloning

        /// <summary>
        /// Copies the hierarchy of the original: public and serialized fields, lists and arrays copied,
        /// references inside the cloned hierarchy pointed at the clone's parts.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            // Only a GameObject or a Component can be cloned here. Any other Object, such as a
            // Material, fails this cast and throws, while Unity's Instantiate copies it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    foreach (var f in SerializedFields(from.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
            bool wasLoading = loading;
            loading = true;
            copy.transform.SetParent(parent);
            loading = wasLoading;
            if (!loading && copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        private static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            bool wasLoading = loading;
            loading = true;
            // Every copied object, children included, gets the "(Clone)" suffix here. Unity adds
            // it only to the name of the root it returns.
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            var st = source.transform;
            copy.transform.localPosition = st.localPosition;
            copy.transform.localRotation = st.localRotation;
            copy.transform.localScale = st.localScale;
            ((RectTransform)copy.transform).rect = ((RectTransform)st).rect;
            map[st] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform) && Object.Alive(c)))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = copy;
                copy.components.Add(nc);
                map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
            }
            foreach (var child in st.children)
                CopyObjects(child.gameObject, map).transform.SetParent(copy.transform);
            loading = wasLoading;
            return copy;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array a:
                {
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                }
                case IList list when value.GetType().IsGenericType:
                {
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) nl.Add(CopyValue(item, map));
                    return nl;
                }
            }
            Type t = value.GetType();
            if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null)
                return value;
            object copy = Activator.CreateInstance(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
