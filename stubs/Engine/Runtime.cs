// Stand-in for Unity's runtime services (UnityEngine): Time, Input, Screen, Application, Debug,
// PlayerPrefs (kept in a file under Application.persistentDataPath), Resources (text from the
// game's Resources folder, blank placeholders for missing art, prefabs from the Player's table),
// SceneManager and the assets TextAsset, Sprite and Font.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using EngineStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float deltaTime => Loop.Step * timeScale;
        public static float unscaledDeltaTime => Loop.Step;
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }

        internal static void Reset() { time = 0; unscaledTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool held, down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>The object a tap names: it gets OnMouseDown and OnMouseUpAsButton, or the pointer is over it if it is UI.</summary>
        internal static GameObject target;

        public static Vector3 mousePosition { get; internal set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>The Player's tap is a mouse click, so there are no touches (and none is handled twice).</summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        /// <summary>The Player's touch: press this frame (on a named object or the screen's centre).</summary>
        public static void FeedPress(GameObject on)
        {
            target = on;
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            held = down = true;
            EventSystems.EventSystem.current.currentSelectedGameObject = on != null && EventSystems.EventSystem.IsUI(on) ? on : null;
        }
        public static void FeedRelease() { held = false; up = true; }
        /// <summary>The held pointer moved by that many pixels.</summary>
        public static void FeedMove(Vector3 delta) => mousePosition += delta;
        public static void FeedKey(KeyCode key) => keys.Add(key);

        internal static void SendMouseEvents()
        {
            if (target == null || !target.activeInHierarchy || EventSystems.EventSystem.IsUI(target) || !(down || up)) return;
            // A world object whose colliders are all off gets no mouse message.
            var colliders = target.GetComponentsInChildren<Component>().Where(c => c is Collider || c is Collider2D).ToList();
            if (colliders.Count > 0 && !colliders.Any(c => c is Collider c3 ? c3.enabled : ((Collider2D)c).enabled)) return;
            foreach (var mb in target.components.OfType<MonoBehaviour>().ToList())
                mb.Send(down ? "OnMouseDown" : "OnMouseUpAsButton");
        }

        internal static void EndFrame()
        {
            down = false;
            if (up) target = null;
            up = false;
            keys.Clear();
        }

        internal static bool OverUI => (held || up) && target != null && EventSystems.EventSystem.IsUI(target);
    }

    /// <summary>One world unit is one pixel, and the camera's position is the screen's centre.</summary>
    public class Camera : Behaviour
    {
        public static Camera main { get; internal set; }
        public float fieldOfView = 60;
        public int pixelHeight => Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x - transform.position.x + Screen.width / 2f, p.y - transform.position.y + Screen.height / 2f, p.z - transform.position.z);
        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x - Screen.width / 2f + transform.position.x, p.y - Screen.height / 2f + transform.position.y, transform.position.z), new Vector3(0, 0, 1));
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static string persistentDataPath => Loop.dataPath;
        public static string version => "1.0.0";
        public static string identifier => "com.DefaultCompany.Game";
        /// <summary>No browser or store here: the request is logged.</summary>
        public static void OpenURL(string url) => Loop.Log("open URL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Loop.Log(message?.ToString());
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        static string Get(string key, string prefix) => Values.TryGetValue(key, out var v) && v.StartsWith(prefix) ? v.Substring(prefix.Length) : null;
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, "f:") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Art is not here: every sprite, font and animator controller is a blank placeholder named after its path.</summary>
    public class Sprite : Object { }

    public class Font : Object { }

    public static class Resources
    {
        internal static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((type, path), out var hit)) return hit;
            Object found = null;
            if (type == typeof(TextAsset))
            {
                var file = new[] { ".json", ".txt", "" }.Select(ext => Path.Combine(Folder, path + ext)).FirstOrDefault(File.Exists);
                if (file != null) found = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            else if (IsArt(type)) found = Placeholder(type, Path.GetFileName(path));
            else if (type == typeof(GameObject)) found = Prefab(Path.GetFileName(path));
            return cache[(type, path)] = found;
        }

        internal static bool IsArt(Type type) => type == typeof(Sprite) || type == typeof(Font) || type == typeof(RuntimeAnimatorController);

        internal static Object Placeholder(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        /// <summary>A prefab: an asset object, outside the scene, holding the component its name maps to.</summary>
        static GameObject Prefab(string name)
        {
            var type = Loop.FindType(Loop.prefabTable.GetValueOrDefault(name, name));
            if (type == null) return null;
            var go = new GameObject(name, true) { asset = true };
            Loop.roots.Remove(go);
            var comp = go.AddComponent(type);
            Inspector.Fill(comp);
            foreach (var pair in Loop.prefabValues.Where(p => p.Key.StartsWith(name + ".")))
                type.GetField(pair.Key.Substring(name.Length + 1)).SetValue(comp, pair.Value);
            return go;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of this frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => Loop.RequestScene(sceneName);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        /// <summary>The UI object the last press was on, or null after a press elsewhere.</summary>
        public GameObject currentSelectedGameObject { get; internal set; }

        /// <summary>True only while the Player's tap is on a UI object.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => Input.OverUI;

        /// <summary>A UI object draws a Graphic, itself or in a child (a list item's press lands on its image or text).</summary>
        internal static bool IsUI(GameObject go) => go.GetComponentsInChildren<UI.Graphic>().Length > 0;
    }
}
