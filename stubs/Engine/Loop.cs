// Stand-in for the Unity player loop: frames, messages, Destroy, Instantiate's cloning, scene loading
// and the inspector's filling of serialized fields (which Unity does from scene and prefab files that
// are not here). The Player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
    public static class Loop
    {
        /// <summary>One frame's game time at timeScale 1.</summary>
        public const float Step = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static string pendingScene;

        /// <summary>Scene name to the type of the scene's root component (the Player's scene table).</summary>
        public static readonly Dictionary<string, string> sceneTable = new Dictionary<string, string>();
        /// <summary>Prefab name to the component type it holds (the Player's prefab table).</summary>
        public static readonly Dictionary<string, string> prefabTable = new Dictionary<string, string>();
        /// <summary>"Type.field" to the number of list elements the inspector gives (default 1).</summary>
        public static readonly Dictionary<string, int> listCounts = new Dictionary<string, int>();
        /// <summary>"Type" (the object holding that game component, or one derived from it) or "Type.field" (the
        /// object made for that field) or "Scene/Main Camera" to the components the scene or prefab also gives
        /// that object (the Player's table). A field of such a component's type refers to the object's own one.</summary>
        public static readonly Dictionary<string, string[]> objectComponents = new Dictionary<string, string[]>();
        /// <summary>"Prefab.field" to the value the prefab file gives that field of the prefab's component
        /// (the Player's table).</summary>
        public static readonly Dictionary<string, object> prefabValues = new Dictionary<string, object>();
        /// <summary>"Type.field": the objects the scene or prefab file saves inactive (the Player's table).</summary>
        public static readonly HashSet<string> savedInactive = new HashSet<string>();
        public static readonly List<Assembly> gameAssemblies = new List<Assembly>();
        public static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
        /// <summary>Every message and exception the game logs.</summary>
        public static readonly List<string> log = new List<string>();
        public static Action<string> output = Console.WriteLine;
        public static string sceneName { get; private set; }

        public static void Log(string text)
        {
            log.Add(text);
            output?.Invoke(text);
        }

        public static Type FindType(string name) =>
            gameAssemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        public static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(r => r.Descendants());

        public static void Frame()
        {
            Time.BeginFrame();
            Input.SendMouseEvents();
            var live = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in live.Where(Runs).ToList())
            {
                if (mb.started || !Runs(mb)) continue;
                mb.started = true;
                if (mb.Send("Start") is IEnumerator e) mb.StartCoroutine(e);
            }
            foreach (var mb in live) { if (Runs(mb)) mb.Send("Update"); }
            foreach (var cr in coroutines.ToList())
            {
                if (cr.done || cr.owner.destroyed) { coroutines.Remove(cr); continue; }
                if (cr.owner.gameObject.activeInHierarchy && cr.Ready)
                {
                    try { cr.Step(); }
                    catch (Exception ex) { cr.Stop(); Report(ex); }
                }
            }
            foreach (var mb in live) { if (Runs(mb)) mb.Send("LateUpdate"); }
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow(s); }
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Step));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Report(Exception ex)
        {
            if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
            var lines = (ex.StackTrace ?? "").Split('\n');
            var at = string.Join(" < ", lines.Where(l => l.Contains(".cs:line")).Take(3).Select(l => l.Trim().Substring(3)).DefaultIfEmpty(lines[0].Trim()));
            Log($"{ex.GetType().Name}: {ex.Message} {at}");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = go.Descendants().ToList();
                if (go.activeInHierarchy) foreach (var g in all) { if (g.activeInHierarchy) g.Deactivate(); }
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken)) mb.Send("OnDestroy");
                foreach (var g in all) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
                go.transform.SetParent(null, false);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy) mb.Send("OnDisable");
                    mb.StopAll();
                    if (mb.awoken) mb.Send("OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Ends every object of the scene and builds the named scene's root from the scene table.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneName = name;
            Camera.main = new GameObject("Main Camera").AddComponent<Camera>();
            Inspector.AddListed(Camera.main.gameObject, name + "/Main Camera");
            if (!sceneTable.TryGetValue(name, out var typeName) || FindType(typeName) is not Type type)
            {
                Log($"scene {name}: its root {typeName ?? "(none in the scene table)"} is not in the build yet");
                return;
            }
            var root = new GameObject(typeName, false);
            Inspector.Fill(root.AddComponent(type));
            root.SetActive(true);
        }

        /// <summary>Clears the scene, the queues and the log: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            log.Clear();
            pendingScene = null;
            Resources.cache.Clear();
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.Reload();
        }
    }

    /// <summary>Sends a script message (Awake, Start, Update, OnMouseDown, ...) as the engine does.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return cache[(type, name)] = m;
        }

        public static object Send(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (Exception ex) { Loop.Report(ex); return null; }
        }
    }

    /// <summary>Instantiate: the object with its children and components, serialized field values
    /// copied, and references to objects inside the original pointed at their clones.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject ?? throw new NotSupportedException("Instantiate " + original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var dst = Build(src, map);
            dst.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) Inspector.CopyFields(from, (Component)pair.Value, map);
            if (parent != null) dst.transform.SetParent(parent, false);
            dst.SetActive(src.active);
            return original is Component c ? map[c] : dst;
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false) { tag = src.tag };
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var comp in src.components.Skip(1))
            {
                var c = (Component)Activator.CreateInstance(comp.GetType());
                c.gameObject = dst;
                dst.components.Add(c);
                map[comp] = c;
            }
            foreach (var child in src.transform.children.ToList())
                Build(child.gameObject, map).transform.SetParent(dst.transform, false);
            foreach (var child in src.transform.children)
                ((GameObject)map[child.gameObject]).active = child.gameObject.active;
            return dst;
        }
    }

    /// <summary>What Unity's inspector, scenes and prefabs give a component's serialized fields.</summary>
    static class Inspector
    {
        /// <summary>Own components are nested at most this deep below a scene root or prefab.</summary>
        const int MaxDepth = 4;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<string> internalFields = new HashSet<string> { "children", "_parent" };

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    yield return f;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsDefined(typeof(NonSerializedAttribute)) && (f.DeclaringType.Assembly == engine ? !internalFields.Contains(f.Name) : f.IsPublic && !f.IsInitOnly);

        public static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()).Where(Serialized))
                f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in l) list.Add(Remap(e, map));
                    return list;
                default: return value;
            }
        }

        static bool IsSceneObject(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        /// <summary>Fills c's null fields; a field of an owner's type (path: the owners of c) points back at that owner.</summary>
        public static void Fill(Component c, List<Component> path = null)
        {
            path = new List<Component>(path ?? new List<Component>()) { c };
            for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType) AddListed(c.gameObject, t.Name);
            foreach (var f in Fields(c.GetType()).Where(f => f.DeclaringType.Assembly != engine && Serialized(f) && !f.IsDefined(typeof(HideInInspector))))
            {
                // A list the code initializes empty still gets the prefab's rows when the Player's table counts them.
                if (f.GetValue(c) != null && !(f.GetValue(c) is IList { Count: 0 } && Loop.listCounts.ContainsKey(c.GetType().Name + "." + f.Name))) continue;
                var t = f.FieldType;
                var elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (Resources.IsArt(t)) f.SetValue(c, Resources.Placeholder(t, f.Name));
                else if (t.Assembly == engine && !typeof(Transform).IsAssignableFrom(t) && c.gameObject.GetComponent(t) is Component own) f.SetValue(c, own);
                else if (IsSceneObject(t)) f.SetValue(c, path.Take(path.Count - 1).LastOrDefault(t.IsInstanceOfType) ?? Child(c, f.Name, t, path));
                else if (elem != null)
                {
                    int n = IsSceneObject(elem) && (elem.Assembly == engine || path.Count < MaxDepth)
                        ? Loop.listCounts.GetValueOrDefault(c.GetType().Name + "." + f.Name, 1) : 0;
                    var items = Enumerable.Range(0, n).Select(i => Child(c, f.Name, elem, path)).ToArray();
                    if (t.IsArray)
                    {
                        var arr = Array.CreateInstance(elem, n);
                        for (int i = 0; i < n; i++) arr.SetValue(items[i], i);
                        f.SetValue(c, arr);
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(t);
                        foreach (var item in items) list.Add(item);
                        f.SetValue(c, list);
                    }
                }
            }
        }

        internal static void AddListed(GameObject go, string key)
        {
            foreach (var name in Loop.objectComponents.GetValueOrDefault(key, Array.Empty<string>()))
            {
                var t = engine.GetType("UnityEngine." + name) ?? engine.GetType("UnityEngine.UI." + name) ?? Loop.FindType(name);
                // A game component the table lists gets its inspector fields as well.
                if (t != null && go.GetComponent(t) == null && go.AddComponent(t) is Component c && t.Assembly != engine) Fill(c);
            }
        }

        static object Child(Component owner, string name, Type type, List<Component> path)
        {
            if (type.Assembly != engine && path.Count >= MaxDepth) return null;
            if (type.IsAbstract) return null;
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            AddListed(go, owner.GetType().Name + "." + name);
            if (Loop.savedInactive.Contains(owner.GetType().Name + "." + name)) go.SetActive(false);
            if (type == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var comp = go.GetComponent(type) ?? go.AddComponent(type);
            if (type.Assembly != engine) Fill(comp, path);
            return comp;
        }
    }
}
