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
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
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

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get { return true; } }
        public CollisionFlags collisionFlags { get { return CollisionFlags.None; } }

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Scale(new Vector3(radius * 2, height, radius * 2))); } }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.None;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Move(speed * Time.deltaTime);
            return true;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse || mode == ForceMode.Force ? force / Math.Max(mass, 1e-4f) : force;
        }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddTorque(Vector3 t) { }
        public void Sleep() { velocity = Vector3.zero; }
        public void WakeUp() { }
        public void MovePosition(Vector3 p) { transform.position = p; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Vector3 normal;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
        public Collider collider;
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 relativeVelocity;
    }

    /// <summary>Queries over the colliders' bounds; layer masks as Unity's. No simulation.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;
        private static readonly HashSet<int> _ignoredLayers = new HashSet<int>();
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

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

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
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

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(start, end - start), out hit, Vector3.Distance(start, end), layerMask);
        }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            int key = Math.Min(a, b) * 32 + Math.Max(a, b);
            if (ignore) _ignoredLayers.Add(key); else _ignoredLayers.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int a, int b) { return _ignoredLayers.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int w, int h) { width = w; height = h; }
        public Texture2D(int w, int h, TextureFormat f, bool mip) { width = w; height = h; }
        public bool LoadImage(byte[] data) { return data != null; }
        public void Apply() { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) { return Color.clear; }
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue;
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
        public void SetColor(string property, Color c) { if (property == "_Color") color = c; _colors[property] = c; }
        public Color GetColor(string property) { Color c; return property == "_Color" ? color : _colors.TryGetValue(property, out c) ? c : Color.clear; }
        public void SetFloat(string property, float f) { _floats[property] = f; }
        public float GetFloat(string property) { float f; return _floats.TryGetValue(property, out f) ? f : 0f; }
        public bool HasProperty(string property) { return property == "_Color" || _colors.ContainsKey(property) || _floats.ContainsKey(property); }
        public void SetTexture(string property, Texture t) { if (property == "_MainTex") mainTexture = t; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public void Clear() { vertices = new Vector3[0]; colors = new Color[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals() { }
        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    /// <summary>Data only. Bounds: the size given, around the object's position moved by the centre
    /// given (a sprite sets both).</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
        public Vector3 center;
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool castShadows;
        public bool receiveShadows;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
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

    public class LineRenderer : Renderer
    {
        public void SetPosition(int i, Vector3 p) { }
        public void SetVertexCount(int n) { }
        public void SetWidth(float a, float b) { }
        public void SetColors(Color a, Color b) { }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>Orthographic conversions between screen pixels and the world.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 360f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                var cams = Engine.SceneObjects().Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        public static Camera current { get { return main; } }
        public static Camera[] allCameras
        {
            get { return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).ToArray(); }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        private float Unit { get { return orthographicSize / (Screen.height / 2f); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var w = ScreenToWorldPoint(p);
            return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
        }

        public void Render() { }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get { return (int)(length * frequency); } }
        public int frequency { get { return 44100; } }
        public int channels { get { return 2; } }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>State only: what plays, looped or not, at what volume; a clip ends after its length.
    /// Play prints `audio PATH: CLIP volume V[ loop]` (PATH: the object names from the root), so
    /// that a run shows what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float panLevel = 1f;
        public float spatialBlend;
        public float dopplerLevel = 1f;
        public int priority = 128;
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

        public float time
        {
            get { return _startedAt < 0 ? 0f : Time.unscaledTime - _startedAt; }
            set { _startedAt = Time.unscaledTime - value; }
        }

        public void Play()
        {
            _startedAt = Time.unscaledTime;
            var names = new List<string>();
            for (var t = transform; t != null; t = t.parent) names.Insert(0, t.name);
            Debug.Log("audio " + string.Join("/", names) + ": " + (clip != null ? clip.name : "-") + " volume "
                      + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + (loop ? " loop" : ""));
        }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { _startedAt = Time.unscaledTime + delay; }
        public void Stop() { _startedAt = -1f; }
        public void Pause() { _startedAt = -1f; }
        public void UnPause() { Play(); }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }

        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawIcon(Vector3 c, string name) { }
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
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
    }

    public static class GUI
    {
        public static void Label(Rect r, string text) { }
        public static bool Button(Rect r, string text) { return false; }
        public static Color color { get; set; }
    }
}
