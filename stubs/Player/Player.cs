// Stand-in for the Unity player: it starts the game at scene 0_Start and plays typed commands, one a
// line, in place of the touch screen and of the buttons that the scenes (not here) wire to handlers.
// Its scene and prefab tables stand in for the scene and prefab files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using EngineStandIn;
using UnityEngine;
using UnityEngine.UI;

public static partial class Player
{
    public const string Usage = "commands: tap | tap NAME [N] | drag DX DY | call Type.Method [arg] | key Escape | wait SECONDS | show";

    /// <summary>Sets the tables and loads the first scene.</summary>
    public static void Boot()
    {
        Loop.Reset();
        Loop.gameAssemblies.Clear();
        Loop.gameAssemblies.Add(Assembly.Load("Game"));
        SetTables();
        Loop.LoadSceneNow("0_Start");
    }

    /// <summary>Plays one command, then runs at least one frame.</summary>
    public static void Do(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "tap":
                GameObject target = null;
                if (arg != null && (target = Find(arg)) == null) { Loop.Log("no active object named " + arg); break; }
                Input.FeedPress(lastTap = target);
                Loop.Frame();
                Input.FeedRelease();
                break;
            case "drag":
                // Pressed at the screen's centre, moved over a few frames, released.
                var delta = (arg ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (delta.Length != 2 || !float.TryParse(delta[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                    || !float.TryParse(delta[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)) { Loop.Log(Usage); break; }
                Input.FeedPress(null);
                Loop.Frame();
                for (int i = 0; i < DragFrames; i++) { Input.FeedMove(new Vector3(dx, dy, 0) / DragFrames); Loop.Frame(); }
                Input.FeedRelease();
                break;
            case "call": Call(arg); break;
            case "key":
                if (Enum.TryParse<KeyCode>(arg, out var key)) Input.FeedKey(key);
                else Loop.Log("unknown key " + arg);
                break;
            case "wait":
                Loop.Run(float.Parse(arg ?? "1", CultureInfo.InvariantCulture));
                return;
            case "show": Loop.output?.Invoke(Show()); break;
            default: Loop.Log(Usage); break;
        }
        Loop.Frame();
    }

    const int DragFrames = 5;

    /// <summary>The object last tapped by name: a call goes to its component (or its parents') first.</summary>
    static GameObject lastTap;

    /// <summary>"NAME" or "NAME N": the first, or the N-th, active object of that name or path, in the order `show` lists them.</summary>
    static GameObject Find(string arg)
    {
        string name = arg;
        int space = arg.LastIndexOf(' '), n = 1;
        if (space > 0 && int.TryParse(arg.Substring(space + 1), out int nth)) { name = arg.Substring(0, space); n = nth; }
        return Loop.AllObjects().Where(g => g.activeInHierarchy && (g.name == name || Path(g) == name || Path(g).EndsWith("/" + name))).Skip(n - 1).FirstOrDefault();
    }

    static IEnumerable<GameObject> Ancestors(GameObject g)
    {
        for (var t = g.transform; t != null; t = t.parent) yield return t.gameObject;
    }

    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>What a scene-wired button does: a public method on the live component of that type.</summary>
    static void Call(string arg)
    {
        var parts = (arg ?? "").Split(' ', 2);
        int dot = parts[0].LastIndexOf('.'), given = parts.Length - 1;
        var type = dot > 0 ? Loop.FindType(parts[0].Substring(0, dot)) : null;
        var tapped = lastTap != null && lastTap.activeInHierarchy ? Ancestors(lastTap) : Enumerable.Empty<GameObject>();
        var target = type == null ? null : tapped.Concat(Loop.AllObjects().Where(g => g.activeInHierarchy)).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        // A component argument is the tapped item itself, as a scene button passes its own item.
        var method = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == parts[0].Substring(dot + 1) && m.GetParameters().Count(p => !p.IsOptional && !Item(p)) <= given
                && m.GetParameters().Count(p => !Item(p)) >= given && m.GetParameters().Where(Item).All(p => Tapped(tapped, p.ParameterType) != null));
        if (method == null || (target == null && !method.IsStatic)) { Loop.Log("nothing live answers " + arg); return; }
        // A disabled button on the tapped item fires nothing, as the engine does.
        if (target != null && target.gameObject == lastTap && lastTap.GetComponent<Button>() is Button btn && !(btn.interactable && btn.enabled))
        { Loop.Log("the button of " + lastTap.name + " is disabled"); return; }
        int nText = 0;
        var args = method.GetParameters().Select(p => Item(p) ? Tapped(tapped, p.ParameterType) : nText++ < given ? Convert(parts[1].Trim(), p.ParameterType) : p.DefaultValue).ToArray();
        try { method.Invoke(method.IsStatic ? null : target, args); }
        catch (Exception ex) { Loop.Report(ex); }
    }

    static bool Item(ParameterInfo p) => typeof(Component).IsAssignableFrom(p.ParameterType);

    static Component Tapped(IEnumerable<GameObject> tapped, Type type) => tapped.Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);

    static object Convert(string value, Type type) =>
        type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

    /// <summary>The screen: every active object that shows something, with its text or sprite, and the open pages.</summary>
    public static string Show()
    {
        var sb = new StringBuilder($"-- scene {Loop.sceneName} --\n");
        foreach (var g in Loop.AllObjects().Where(g => g.activeInHierarchy))
        {
            string what = Shown(g);
            if (what != null) sb.Append(Path(g)).Append(": ").Append(what).Append('\n');
        }
        if (Camera.main != null) sb.Append("camera: ").Append(Camera.main.transform.position).Append('\n');
        if (UIMgr.listPage.Count > 0) sb.Append("pages: ").Append(string.Join(" > ", UIMgr.listPage.Select(p => p.name)));
        return sb.ToString().TrimEnd();
    }

    /// <summary>An object's text or sprite; null when it shows nothing (no text, no sprite, or transparent).</summary>
    static string Shown(GameObject g)
    {
        var graphic = g.GetComponent<Graphic>();
        var mesh = g.GetComponent<TextMesh>();
        var sprite = g.GetComponent<SpriteRenderer>();
        if (graphic != null && graphic.enabled && graphic.color.a > 0)
            return graphic is Text text ? Quote(text.text) : graphic is Image image && image.sprite != null ? $"[{image.sprite.name}]" : null;
        if (mesh != null && mesh.color.a > 0) return Quote(mesh.text);
        if (sprite != null && sprite.enabled && sprite.color.a > 0 && sprite.sprite != null) return $"[{sprite.sprite.name}]";
        return null;
    }

    static string Quote(string text) => string.IsNullOrEmpty(text) ? null : $"\"{text}\"";

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Do(line);
        }
    }
}
