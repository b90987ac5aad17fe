// Stand-in for the Unity 4 engine (UnityEngine.dll), not the engine: time, input, screen,
// application, saved preferences, logging and resources, headless.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>One frame is 1/60 s of game time, scaled by timeScale; no wall-clock waiting.</summary>
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            deltaTime = timeScale * FrameSeconds;
            time += deltaTime;
            unscaledTime += FrameSeconds;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = unscaledTime = deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>Keys and mouse set by the player for the next frames; no touch.</summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> _hold = new Dictionary<KeyCode, int>();
        private static HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static string _typing = string.Empty, _typed = string.Empty;

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        /// <summary>Holds a key (or a mouse button, KeyCode.Mouse0..2) down for the next frames.</summary>
        public static void Press(KeyCode key, int frames = 1)
        {
            int left;
            _hold.TryGetValue(key, out left);
            _hold[key] = Math.Max(left, frames);
        }

        /// <summary>Lets a held key (or mouse button) go from the next frame on.</summary>
        public static void Release(KeyCode key)
        {
            _hold.Remove(key);
        }

        /// <summary>Types text (any characters) in the next frame, ahead of the keys' characters in inputString.</summary>
        public static void Type(string text)
        {
            _typing += text;
        }

        internal static void BeginFrame()
        {
            _typed = _typing;
            _typing = string.Empty;
            var now = new HashSet<KeyCode>(_hold.Where(p => p.Value > 0).Select(p => p.Key));
            foreach (var k in _hold.Keys.ToArray()) if (--_hold[k] <= 0) _hold.Remove(k);
            _down = new HashSet<KeyCode>(now.Where(k => !_held.Contains(k)));
            _up = new HashSet<KeyCode>(_held.Where(k => !now.Contains(k)));
            _held = now;
        }

        internal static void Reset()
        {
            _hold.Clear();
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _typing = _typed = string.Empty;
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
        public static bool anyKey { get { return _held.Count > 0; } }
        public static bool anyKeyDown { get { return _down.Count > 0; } }
        /// <summary>The characters typed this frame: the text given to Type, then the keys' letters (capitals with Shift), digits, space, '\b' for Backspace, '\n' for Return.</summary>
        public static string inputString
        {
            get
            {
                var typed = new System.Text.StringBuilder(_typed);
                bool shift = GetKey(KeyCode.LeftShift) || GetKey(KeyCode.RightShift);
                foreach (var k in _down.OrderBy(k => k))
                {
                    if (k >= KeyCode.A && k <= KeyCode.Z) typed.Append((char)((shift ? 'A' : 'a') + (k - KeyCode.A)));
                    else if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) typed.Append((char)('0' + (k - KeyCode.Alpha0)));
                    else if (k == KeyCode.Space) typed.Append(' ');
                    else if (k == KeyCode.Backspace) typed.Append('\b');
                    else if (k == KeyCode.Return) typed.Append('\n');
                }
                return typed.ToString();
            }
        }

        private static KeyCode Parse(string name)
        {
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)Enum.Parse(typeof(KeyCode), name.ToUpperInvariant());
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            KeyCode k;
            if (Enum.TryParse(name, true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>Raw axes from the arrow keys and WASD.</summary>
        public static float GetAxis(string axis) { return GetAxisRaw(axis); }

        public static float GetAxisRaw(string axis)
        {
            switch (axis)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                default: return 0f;
            }
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        /// <summary>The folder named by GAME_DATA_DIR, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "party-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>From GAME_LANGUAGE (a language name or a two-letter code), else the process culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var code = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                if (string.IsNullOrEmpty(code)) code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                SystemLanguage named;
                if (Enum.TryParse(code, true, out named) && !char.IsDigit(code[0])) return named;
                switch (code.ToLowerInvariant())
                {
                    case "ru": return SystemLanguage.Russian;
                    case "de": return SystemLanguage.German;
                    case "ro": return SystemLanguage.Romanian;
                    case "fr": return SystemLanguage.French;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>Unity 4: ends the scene at the end of this frame and loads Scenes/name.</summary>
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        /// <summary>Nothing is drawn headless: writes an empty image file.</summary>
        public static void CaptureScreenshot(string file) { System.IO.File.WriteAllBytes(file, new byte[0]); }
    }

    /// <summary>Kept in a file in Application.persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _file;

        private static Dictionary<string, string> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (_values != null && file == _file) return _values;
                _file = file;
                _values = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return _values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            if (_values == null) return;
            File.WriteAllLines(_file, _values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }

        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }

        private static string Get(string key, char kind)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == kind ? v.Substring(2) : null;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Prints a line a message to standard output.</summary>
    public static class Debug
    {
        public static Action<string, LogType> Listener;

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            string line = type == LogType.Log ? text : type + ": " + text;
            Console.Out.WriteLine(line);
            Listener?.Invoke(text, type);
        }

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void LogException(Exception e)
        {
            Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, LogType.Exception);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = string.Empty;
        public override string ToString() { return text; }
    }

    public class AsyncOperation : YieldInstruction { }

    /// <summary>What Resources.Load serves: files under Resources/ beside the program (outlines and text assets).</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static readonly string[] _textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv" };

        public static string Root
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
            }
        }

        private static string FileFor(string path)
        {
            foreach (var ext in _textExtensions)
            {
                var f = Path.Combine(Root, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        /// <summary>The text of Resources/path.txt (or .xml, .json), or null.</summary>
        public static string ReadText(string path)
        {
            var f = FileFor(path);
            return f == null ? null : File.ReadAllText(f);
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) type = typeof(GameObject);
            string key = type.FullName + ":" + path;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object result = null;
            var file = FileFor(path);
            if (type == typeof(TextAsset))
            {
                if (file != null) result = new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (file == null) return null;
                GameObject go;
                try
                {
                    var roots = Outline.Build(File.ReadAllText(file), path, true);
                    go = roots.FirstOrDefault();
                }
                catch (FormatException e)
                {
                    Debug.LogError(e.Message);
                    return null;
                }
                result = type == typeof(GameObject) ? go : go?.GetComponent(type);
            }
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // Art (sounds, textures, materials, trees): a blank placeholder named after the asset.
                result = (Object)Activator.CreateInstance(type, true);
                result.name = Path.GetFileName(path);
            }
            if (result != null) _cache[key] = result;
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => _textExtensions.Contains(Path.GetExtension(f)))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type))
                .Where(o => o != null).ToArray();
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (var k in _cache.Where(p => p.Value == asset).Select(p => p.Key).ToArray()) _cache.Remove(k);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>Unity 4's loader: local files only (no network here).</summary>
    public class WWW
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (url.Contains("://") && !url.StartsWith("file://")) error = "Could not resolve host";
            else if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
    }
}
