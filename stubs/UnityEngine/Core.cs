// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform), written from the scripts' calls; the life cycle itself is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>True only while the object exists and hasn't been destroyed, as in Unity.</summary>
        public static implicit operator bool(Object o) => Alive(o);

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = Alive(a), bAlive = Alive(b);
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>Deferred to the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            // Here the object's root is kept whatever object or component is passed in. Unity
            // keeps only a root GameObject, or a component on one, and for anything else logs a
            // warning and keeps nothing.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).Where(Alive).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        private bool _activeSelf = true;

        public Transform transform { get; }
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Each new object gets a RectTransform here. In Unity, a new GameObject gets a plain
            // Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Engine.FillSerializedDefaults(c);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(Alive).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.Where(Alive).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the method of that name, private ones included, on every script here.</summary>
        public void SendMessage(string methodName)
        {
            // A name that no script here has does nothing. Unity's SendMessage without options
            // requires a receiver and logs an error when none is found.
            foreach (var b in GetComponents<MonoBehaviour>()) Engine.Call(b, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        /// <summary>
        /// The local position, rotation and scale stay as they are, so the world position moves
        /// with the new parent. Unity's SetParent and its parent setter keep the world position by
        /// default.
        /// </summary>
        public void SetParent(Transform value)
        {
            if (_parent == value) return;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            _parent = value;
            if (_parent != null) _parent.children.Add(this);
            else Engine.roots.Add(gameObject);
            Engine.ActivationChanged(gameObject, was);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        private Vector3 lossyScale => _parent == null ? localScale : Mul(_parent.lossyScale, localScale);

        private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * Mul(_parent.lossyScale, localPosition);
            set
            {
                if (_parent == null) { localPosition = value; return; }
                Vector3 s = _parent.lossyScale;
                Vector3 local = Inverse(_parent.rotation) * (value - _parent.position);
                localPosition = new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Inverse(_parent.rotation) * value;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 forward = worldPosition - position;
            if (forward != Vector3.zero) rotation = Quaternion.LookRotation(forward, worldUp);
        }
    }

    /// <summary>Every GameObject here carries one, so UI and scene objects share one kind of transform.</summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        /// <summary>Set by the host; x and y are the lower left corner relative to the position.</summary>
        public Rect rect = new Rect(0, 0, 100, 100);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The lower left corner stays put and the rect grows only up or to the right. In Unity
            // the rect grows about its pivot, which moves rect.x or rect.y.
            if (axis == Axis.Horizontal) rect = new Rect(rect.x, rect.y, size, rect.height);
            else rect = new Rect(rect.x, rect.y, rect.width, size);
        }

        /// <summary>Lower left, upper left, upper right, lower right, in local space.</summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            corners[0] = new Vector3(rect.x, rect.y, 0);
            corners[1] = new Vector3(rect.x, rect.y + rect.height, 0);
            corners[2] = new Vector3(rect.x + rect.width, rect.y + rect.height, 0);
            corners[3] = new Vector3(rect.x + rect.width, rect.y, 0);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen is the flat x, y plane of the scene, so the point is taken from the rect's position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}
