// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour with its life cycle and coroutines, Transform and RectTransform. It keeps values and
// runs the scripts' messages as the engine does; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Every object keeps its components in a list whose first entry is always its transform.
    /// Activation walks down the hierarchy: it sends Awake and OnEnable, or it sends OnDisable and
    /// stops coroutines. Unlike Unity, positions and directions ignore parent rotation and scale.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name { get => this is Component c ? c.gameObject.name : _name; set { if (this is Component c) c.gameObject.name = value; else _name = value; } }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This gives the bare name, where Unity also appends the object's type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0) => Loop.Destroy(obj, t);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool bActive)
        {
            this.name = name;
            active = bActive;
            // Every object made here gets a RectTransform, even one made by new GameObject(),
            // where Unity gives a plain Transform.
            components.Add(new RectTransform { gameObject = this });
            Loop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && !asset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            var before = Descendants().Where(g => g.activeInHierarchy).ToList();
            active = value;
            if (value)
                foreach (var g in Descendants()) { if (g.activeInHierarchy) g.Activate(); }
            else
                foreach (var g in before) g.Deactivate();
        }

        internal IEnumerable<GameObject> Descendants()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Descendants())
                    yield return g;
        }

        internal void Activate()
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                mb.Activate();
        }

        internal void Deactivate()
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.enabled && mb.awoken) mb.Send("OnDisable");
                mb.StopAll();
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Descendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            c.OnAdded();
            if (c is MonoBehaviour mb && activeInHierarchy)
                mb.Activate();
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void Activate()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (enabled && gameObject.activeInHierarchy) Send("OnEnable");
        }

        internal object Send(string message) => Messages.Send(this, message);

        /// <summary>
        /// A coroutine starts and takes its first step here even when the object is inactive, where
        /// Unity refuses to start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var cr = new Coroutine(this, routine);
            coroutines.Add(cr);
            Loop.coroutines.Add(cr);
            cr.Step();
            return cr;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var cr in coroutines.Where(c => c.root == routine).ToList()) cr.Stop();
        }

        internal void StopAll()
        {
            foreach (var cr in coroutines.ToList()) cr.Stop();
        }
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float resumeAt = -1;
        float resumeAtUnscaled = -1;
        Coroutine waitFor;
        internal int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready => !done && (waitFor == null || waitFor.done) && Time.time >= resumeAt && Time.unscaledTime >= resumeAtUnscaled && lastFrame != Time.frameCount;

        internal void Step()
        {
            lastFrame = Time.frameCount;
            waitFor = null;
            resumeAt = -1;
            resumeAtUnscaled = -1;
            while (!done)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0) Stop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case Coroutine other: waitFor = other; return;
                    case WaitForSeconds wait: resumeAt = Time.time + wait.seconds; return;
                    case WaitForSecondsRealtime wait: resumeAtUnscaled = Time.unscaledTime + wait.seconds; return;
                    default: return;
                }
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.Euler(0, 0, 0);
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// World position is the sum of local positions up the parent chain, while Unity also
        /// applies each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            var world = position;
            if (_parent != null) _parent.children.Remove(this); else Loop.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else Loop.roots.Add(gameObject);
            if (worldPositionStays) position = world;
            bool isActive = gameObject.activeInHierarchy;
            if (isActive && !wasActive)
                foreach (var g in gameObject.Descendants()) { if (g.activeInHierarchy) g.Activate(); }
            else if (!isActive && wasActive)
                foreach (var g in gameObject.Descendants()) { if (g.active) g.Deactivate(); }
        }

        public void SetAsLastSibling()
        {
            var list = _parent != null ? _parent.children : null;
            // A root object keeps its place here, while Unity moves it to the end of the scene's
            // root list.
            if (list == null) return;
            list.Remove(this);
            list.Add(this);
        }

        /// <summary>
        /// The direction comes back unchanged, where Unity rotates it by the transform's world
        /// rotation.
        /// </summary>
        public Vector3 TransformDirection(Vector3 direction) => direction;
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get => anchoredPosition - Scale(sizeDelta, pivot); set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Scale(d, Vector2.one - pivot); } }
        public Vector2 offsetMax { get => anchoredPosition + Scale(sizeDelta, Vector2.one - pivot); set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Scale(d, pivot); } }
        static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        /// <summary>
        /// The size here is sizeDelta alone, while Unity adds the span between the anchors in the
        /// parent's rect.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The size becomes sizeDelta directly, while Unity subtracts the parent's size times
            // the anchor span on that axis.
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }
}
