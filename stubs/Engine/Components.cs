// Stand-in for Unity's world components (UnityEngine): renderers, TextMesh, colliders, AudioSource, Animator, the 2D
// ray cast that finds the collider under the pointer, and the inspector attributes. They keep their
// values; nothing is drawn, animated or simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Drawn by the MeshRenderer it requires, which comes with it.</summary>
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        internal override void OnAdded() { if (gameObject.GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>(); }
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public class AudioSource : Behaviour { public float volume = 1; }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Keeps its controller, speed and parameters; no state machine runs.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        [NonSerialized] internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>The pointer is on the object the Player's tap names: its enabled 2D collider is hit.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance) =>
            new RaycastHit2D { collider = Input.target == null || !Input.target.activeInHierarchy ? null
                : Input.target.GetComponentsInChildren<Collider2D>().FirstOrDefault(c => c.enabled) };
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}
