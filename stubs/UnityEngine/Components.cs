// Stand-in for the Unity 4 engine (UnityEngine.dll), not the engine: colliders and physics queries
// (no collision simulation), renderers, cameras and sound as data only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        protected Vector3 Scale(Vector3 v)
        {
            var s = transform.lossyScale;
            return new Vector3(Math.Abs(v.x * s.x), Math.Abs(v.y * s.y), Math.Abs(v.z * s.z));
        }

        public bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit();
            float d;
            if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Scale(size)); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity { get; private set; }

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Scale(new Vector3(radius * 2, height, radius * 2))); } }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.None;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse || mode == ForceMode.Force ? force / Math.Max(mass, 1e-4f) : force;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct ContactPoint
    {
        public Collider otherCollider;
    }

    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
    }

    /// <summary>Queries over the colliders' bounds; layer masks as Unity's. No simulation.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        internal static IEnumerable<Collider> Colliders(int mask)
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (mask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components)
                {
                    var col = c as Collider;
                    if (col != null && col.enabled && !col.destroyed) yield return col;
                }
            }
        }

        /// <summary>The enabled colliders in the mask whose bounds come within radius of position (as Unity 4 tests the bounding volumes).</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = new RaycastHit();
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                RaycastHit h;
                if (c.Raycast(ray, out h, distance) && (!found || h.distance < hit.distance))
                {
                    hit = h;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
            {
                RaycastHit h;
                if (c.Raycast(ray, out h, distance)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    /// <summary>Data only. Bounds: the size given, around the object's position moved by the centre
    /// given (a sprite sets both).</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
        public Vector3 center;
        public Material sharedMaterial;
        public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Orthographic conversions between screen pixels and the world.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 360f;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                var cams = Engine.SceneObjects().Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        private float Unit { get { return orthographicSize / (Screen.height / 2f); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var w = ScreenToWorldPoint(p);
            return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>State only: what plays, looped or not, at what volume; a clip ends after its length.
    /// Play prints `audio PATH: CLIP volume V[ loop]` (PATH: the object names from the root), so
    /// that a run shows what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float panLevel = 1f;
        public AudioRolloffMode rolloffMode;
        private float _startedAt = -1f;

        public bool isPlaying
        {
            get
            {
                if (_startedAt < 0 || clip == null) return false;
                if (loop) return true;
                return Time.unscaledTime - _startedAt < clip.length;
            }
        }

        public void Play()
        {
            _startedAt = Time.unscaledTime;
            var names = new List<string>();
            for (var t = transform; t != null; t = t.parent) names.Insert(0, t.name);
            Debug.Log("audio " + string.Join("/", names) + ": " + (clip != null ? clip.name : "-") + " volume "
                      + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + (loop ? " loop" : ""));
        }
        public void Stop() { _startedAt = -1f; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
    }

    public class GUILayoutOption { }

    /// <summary>OnGUI runs once a frame; a label is logged when it appears (not drawn the frame before).</summary>
    public static class GUILayout
    {
        private static HashSet<string> _drawn = new HashSet<string>();
        private static HashSet<string> _drawing = new HashSet<string>();

        internal static void BeginFrame()
        {
            var last = _drawn;
            _drawn = _drawing;
            _drawing = last;
            _drawing.Clear();
        }

        public static void Space(float pixels) { }
        public static void Label(string text, params GUILayoutOption[] options)
        {
            if (_drawing.Add(text) && !_drawn.Contains(text)) Debug.Log("gui: " + text);
        }
    }
}
