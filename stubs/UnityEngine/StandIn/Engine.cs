// Stand-in for the Unity 4 engine's player loop, not the engine: runs the scripts' messages, frames,
// coroutines, destruction and scene loads, headless and deterministic (one frame = 1/60 s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<float, Object>> _delayedDestroy = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly HashSet<Behaviour> _awoken = new HashSet<Behaviour>();
        private static readonly HashSet<Behaviour> _enabledSent = new HashSet<Behaviour>();
        private static readonly HashSet<Behaviour> _started = new HashSet<Behaviour>();
        private static int _building;
        private static string _pendingLevel;

        /// <summary>True while an asset (a prefab outline) is being built: its objects are not in the scene.</summary>
        internal static bool BuildingAsset;

        /// <summary>Set by Application.Quit; the player stops its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Where an exception thrown by a script goes; by default it is logged, as Unity does.</summary>
        public static Action<Exception> ExceptionHandler = e => Debug.LogException(e);

        public static string LoadedLevelName { get; private set; } = string.Empty;

        // ---- the scene ----

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(g => !g.destroyed).ToArray();
        }

        public static IEnumerable<GameObject> Roots()
        {
            return SceneObjects().Where(g => g.transform.parent == null);
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (var root in Roots())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (rooted) return null;
                foreach (var go in SceneObjects())
                {
                    if (go.name != parts[0] || !go.activeInHierarchy) continue;
                    var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return _objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        internal static void KeepOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- components and messages ----

        internal static Component AddComponent(GameObject go, Type type, bool messages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + type);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract)
                    AddComponent(go, req.m_Type0, messages);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            var b = c as Behaviour;
            if (b != null && !go.isAsset)
            {
                _behaviours.Add(b);
                if (messages && _building == 0 && go.activeInHierarchy) Wake(b);
            }
            return c;
        }

        private static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (_awoken.Add(b)) Call(b, "Awake");
            if (!b.destroyed && b.isActiveAndEnabled && _enabledSent.Add(b)) Call(b, "OnEnable");
        }

        private static void Sleep(Behaviour b)
        {
            if (_enabledSent.Remove(b)) Call(b, "OnDisable");
            StopAllCoroutines(b as MonoBehaviour);
        }

        /// <summary>Sends Awake and OnEnable to everything below root that is active, as a scene load or Instantiate does.</summary>
        public static void Awaken(GameObject root)
        {
            foreach (var t in root.transform.AllBelow().ToArray())
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToArray())
                    Wake(b);
        }

        internal static List<KeyValuePair<Behaviour, bool>> ActiveStates(GameObject go)
        {
            var list = new List<KeyValuePair<Behaviour, bool>>();
            if (go == null || go.isAsset || _building > 0) return list;
            foreach (var t in go.transform.AllBelow())
                foreach (var b in t.gameObject.components.OfType<Behaviour>())
                    list.Add(new KeyValuePair<Behaviour, bool>(b, b.gameObject.activeInHierarchy));
            return list;
        }

        internal static void ActiveChanged(GameObject go, List<KeyValuePair<Behaviour, bool>> before)
        {
            foreach (var pair in before)
            {
                var b = pair.Key;
                if (b.destroyed) continue;
                bool now = b.gameObject.activeInHierarchy;
                if (now && !pair.Value) Wake(b);
                else if (!now && pair.Value) Sleep(b);
            }
        }

        internal static void ParentChanged(GameObject go) { }

        internal static void EnabledChanged(Behaviour b, bool before)
        {
            if (b.gameObject == null || b.gameObject.isAsset || _building > 0) return;
            if (b.isActiveAndEnabled && !before) Wake(b);
            else if (!b.isActiveAndEnabled && before && _enabledSent.Remove(b)) Call(b, "OnDisable");
        }

        public static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            _methods[key] = found;
            return found;
        }

        private static bool Call(Behaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message, 0);
            if (m == null) return false;
            Invoke(b, m, null);
            return true;
        }

        private static void Invoke(Behaviour b, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(b, args);
                var e = result as IEnumerator;
                if (e != null && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, e);
            }
            catch (TargetInvocationException ex)
            {
                Report(ex.InnerException ?? ex);
            }
        }

        internal static void Report(Exception e)
        {
            ExceptionHandler?.Invoke(e);
        }

        internal static void SendMessage(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go != null && (go.activeInHierarchy || go.isAsset))
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.destroyed) continue;
                    var m = hasValue ? FindMethod(b.GetType(), method, 1) : null;
                    if (m != null) { Invoke(b, m, new[] { value }); received = true; continue; }
                    m = FindMethod(b.GetType(), method, 0);
                    if (m == null && !hasValue)
                    {
                        m = FindMethod(b.GetType(), method, 1);
                        if (m != null) { Invoke(b, m, new object[] { null }); received = true; continue; }
                    }
                    if (m != null) { Invoke(b, m, null); received = true; }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, routine = routine };
            if (owner != null && owner.gameObject != null && !owner.gameObject.activeInHierarchy && !owner.gameObject.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
                var y = c.routine.Current;
                var w = y as WaitForSeconds;
                c.waitingOn = w != null ? Time.time + w.seconds : y;
            }
            catch (Exception e)
            {
                Finish(c);
                Report(e);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            _coroutines.Remove(c);
        }

        private static bool Ready(Coroutine c)
        {
            var w = c.waitingOn;
            if (w is float) return Time.time >= (float)w - 1e-5f;
            var other = w as Coroutine;
            if (other != null) return other.done;
            var www = w as WWW;
            if (www != null) return www.isDone;
            return true;
        }

        private static void StepCoroutines()
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner != null && (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy))
                {
                    if (c.owner.destroyed || c.owner.gameObject == null || c.owner.gameObject.destroyed) Finish(c);
                    continue;
                }
                if (Ready(c)) Advance(c);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            if (owner == null) return;
            foreach (var c in _coroutines.ToArray()) if (c.owner == owner) Finish(c);
        }

        // ---- instantiate and destroy ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = go ?? comp.gameObject;
            var map = new Dictionary<Object, Object>();
            _building++;
            GameObject clone;
            try
            {
                clone = Serializer.CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { _building--; }
            if (_building == 0) Awaken(clone);
            return go != null ? clone : map[comp];
        }

        /// <summary>Builds objects without sending messages; Awaken them afterwards.</summary>
        internal static T Build<T>(Func<T> build)
        {
            _building++;
            try { return build(); }
            finally { _building--; }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (delay > 0) _delayedDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            else if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go != null) { DestroyTree(go); return; }
            var comp = obj as Component;
            if (comp is Transform) { DestroyTree(comp.gameObject); return; }
            if (comp != null)
            {
                var b = comp as Behaviour;
                if (b != null) Dispose(b);
                comp.gameObject?.components.Remove(comp);
            }
            obj.destroyed = true;
        }

        private static void Dispose(Behaviour b)
        {
            if (_enabledSent.Remove(b)) Call(b, "OnDisable");
            if (_awoken.Remove(b)) Call(b, "OnDestroy");
            StopAllCoroutines(b as MonoBehaviour);
            _started.Remove(b);
            _behaviours.Remove(b);
            b.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            var all = go.transform.AllBelow().ToArray();
            foreach (var t in all)
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToArray())
                    if (_enabledSent.Remove(b)) Call(b, "OnDisable");
            foreach (var t in all)
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToArray())
                    Dispose(b);
            go.transform.DetachFromParent();
            foreach (var t in all)
            {
                foreach (var c in t.gameObject.components) c.destroyed = true;
                t.gameObject.destroyed = true;
                _objects.Remove(t.gameObject);
            }
        }

        private static void StepDestroy()
        {
            foreach (var d in _delayedDestroy.ToArray())
                if (Time.time >= d.Key - 1e-5f) { _delayedDestroy.Remove(d); QueueDestroy(d.Value, 0f); }
            while (_destroyQueue.Count > 0)
            {
                var obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // ---- scenes ----

        internal static void RequestLoad(string level) { _pendingLevel = level; }

        /// <summary>Ends the scene (every object not kept) and loads the outline Scenes/name.</summary>
        public static void LoadScene(string level)
        {
            foreach (var root in Roots().Where(r => !r.keepOnLoad).ToArray()) DestroyTree(root);
            _destroyQueue.Clear();
            _delayedDestroy.Clear();
            string text = Resources.ReadText("Scenes/" + level);
            if (text == null)
            {
                Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadedLevelName = level;
            var roots = Build(() => Outline.Build(text, "Scenes/" + level, false));
            foreach (var root in roots) Awaken(root);
        }

        // ---- the frame ----

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, destruction, a pending load.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (var b in _behaviours.ToArray())
                if (b.isActiveAndEnabled && _awoken.Contains(b) && _started.Add(b)) Call(b, "Start");
            if (Time.timeScale > 0) Each("FixedUpdate");
            SendMouseEvents();
            Each("Update");
            StepCoroutines();
            Each("LateUpdate");
            GUILayout.BeginFrame();
            Each("OnGUI");
            StepDestroy();
            if (_pendingLevel != null)
            {
                var level = _pendingLevel;
                _pendingLevel = null;
                LoadScene(level);
            }
        }

        private static GameObject _mouseOver, _mouseDown;

        /// <summary>OnMouseEnter/Over/Exit to the object of the nearest collider under the mouse (through the
        /// main camera), OnMouseDown on a left press there, OnMouseUp (and OnMouseUpAsButton over it) to it on release.</summary>
        private static void SendMouseEvents()
        {
            var cam = Camera.main;
            RaycastHit hit;
            var over = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity,
                cam.cullingMask & ~(1 << Physics.IgnoreRaycastLayer)) ? hit.collider.gameObject : null;
            if (over != _mouseOver)
            {
                if (_mouseOver != null) Mouse(_mouseOver, "OnMouseExit");
                _mouseOver = over;
                if (over != null) Mouse(over, "OnMouseEnter");
            }
            if (over != null) Mouse(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && (_mouseDown = over) != null) Mouse(over, "OnMouseDown");
            if (Input.GetMouseButtonUp(0) && _mouseDown != null)
            {
                Mouse(_mouseDown, "OnMouseUp");
                if (_mouseDown == over) Mouse(over, "OnMouseUpAsButton");
                _mouseDown = null;
            }
        }

        private static void Mouse(GameObject go, string message)
        {
            if (!go.destroyed) SendMessage(go, message, null, false, SendMessageOptions.DontRequireReceiver);
        }

        private static void Each(string message)
        {
            foreach (var b in _behaviours.ToArray())
            {
                if (!b.isActiveAndEnabled || !_started.Contains(b)) continue;
                var m = FindMethod(b.GetType(), message, 0);
                if (m != null) Invoke(b, m, null);
            }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Ends everything: every object, coroutine and input; time starts again (tests).</summary>
        public static void Reset()
        {
            foreach (var root in Roots().ToArray()) DestroyTree(root);
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            _delayedDestroy.Clear();
            _awoken.Clear();
            _enabledSent.Clear();
            _started.Clear();
            _pendingLevel = null;
            _mouseOver = _mouseDown = null;
            QuitRequested = false;
            LoadedLevelName = string.Empty;
            Time.Reset();
            Input.Reset();
        }
    }
}
