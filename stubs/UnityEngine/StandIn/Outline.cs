// Stand-in for Unity's prefab and scene files, not the engine: builds an object tree from a text
// outline, one object a line, two spaces of indent a level:
//   Name : Type, Type(field=value; field=value)
// Values: numbers, true/false, null, enum names (A|B), "strings", (x, y[, z[, w]]) vectors and colours,
// [a, b] lists, {field=value; field=value} serializable objects, @Child/Path references. GameObject(layer=; tag=; active=) and
// Transform(localPosition=; localScale=) set the object itself.
// An event (UnityEvent) takes persistent calls, as the editor wires them: @Object/Path:Component.Method, or a [list] of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine.StandIn
{
    public static class Outline
    {
        private static Dictionary<string, List<Type>> _types;

        private class Pending
        {
            public object Target;
            public MemberInfo Member;
            public Type Type;
            public string Raw;
            public GameObject Root;
            public string Where;
        }

        /// <summary>Builds the roots of an outline. Messages are the caller's business.</summary>
        public static List<GameObject> Build(string text, string source, bool asset)
        {
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            var pending = new List<Pending>();
            bool wasAsset = Engine.BuildingAsset;
            Engine.BuildingAsset = asset;
            try
            {
                var lines = text.Replace("\r", "").Split('\n');
                for (int n = 0; n < lines.Length; n++)
                {
                    string line = lines[n];
                    string trimmed = line.Trim();
                    if (trimmed.Length == 0 || trimmed.StartsWith("#") || trimmed.StartsWith("//")) continue;
                    int indent = line.Length - line.TrimStart(' ').Length;
                    if (indent % 2 != 0) throw Error(source, n, "indent is not a multiple of two spaces");
                    int depth = indent / 2;
                    if (depth > stack.Count) throw Error(source, n, "indented more than one level below its parent");
                    string where = source + ":" + (n + 1);
                    string name = trimmed, types = null;
                    int sep = trimmed.IndexOf(" : ", StringComparison.Ordinal);
                    if (sep >= 0) { name = trimmed.Substring(0, sep).Trim(); types = trimmed.Substring(sep + 3).Trim(); }
                    else if (trimmed.EndsWith(" :")) name = trimmed.Substring(0, trimmed.Length - 2).Trim();
                    var go = new GameObject(name, asset);
                    if (depth > 0)
                    {
                        go.transform.SetParent(stack[depth - 1].transform, false);
                    }
                    else roots.Add(go);
                    if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    var root = stack[0];
                    if (types != null)
                        foreach (var part in SplitTop(types, ','))
                            AddPart(go, part.Trim(), root, pending, where);
                }
                foreach (var p in pending) Assign(p, roots);
            }
            finally
            {
                Engine.BuildingAsset = wasAsset;
            }
            return roots;
        }

        private static Exception Error(string source, int line, string message)
        {
            return new FormatException(source + ":" + (line + 1) + ": " + message);
        }

        private static void AddPart(GameObject go, string part, GameObject root, List<Pending> pending, string where)
        {
            if (part.Length == 0) return;
            string typeName = part, args = null;
            int open = part.IndexOf('(');
            if (open >= 0)
            {
                if (!part.EndsWith(")")) throw new FormatException(where + ": unclosed '(' in " + part);
                typeName = part.Substring(0, open).Trim();
                args = part.Substring(open + 1, part.Length - open - 2);
            }
            object target;
            if (typeName == "GameObject") target = go;
            else if (typeName == "Transform") target = go.transform;
            else
            {
                var type = FindType(typeName, where);
                var existing = go.GetComponent(type);
                target = existing != null && existing.GetType() == type ? existing : Engine.AddComponent(go, type, false);
            }
            if (args == null) return;
            foreach (var assignment in SplitTop(args, ';'))
            {
                var a = assignment.Trim();
                if (a.Length == 0) continue;
                int eq = a.IndexOf('=');
                if (eq < 0) throw new FormatException(where + ": expected field=value, got " + a);
                string field = a.Substring(0, eq).Trim();
                string raw = a.Substring(eq + 1).Trim();
                if (target is GameObject && field == "active") { go.activeSelfValue = raw == "true"; continue; }
                var member = FindMember(target.GetType(), field);
                if (member == null) throw new FormatException(where + ": " + target.GetType().Name + " has no field " + field);
                var p = new Pending { Target = target, Member = member, Type = MemberType(member), Raw = raw, Root = root, Where = where };
                if (raw.Contains("@")) pending.Add(p);
                else Assign(p, null);
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (f != null) return f;
                var p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        private static Type MemberType(MemberInfo m)
        {
            return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
        }

        private static void Assign(Pending p, List<GameObject> roots)
        {
            object value = Parse(p.Raw, p.Type, p, roots);
            var f = p.Member as FieldInfo;
            if (f != null) f.SetValue(p.Target, value);
            else ((PropertyInfo)p.Member).SetValue(p.Target, value);
        }

        private static object Parse(string raw, Type type, Pending p, List<GameObject> roots)
        {
            raw = raw.Trim();
            if (raw == "null") return null;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return Event(raw, type, p, roots);
            if (raw.StartsWith("@")) return Reference(raw.Substring(1), type, p, roots);
            if (raw.StartsWith("\""))
            {
                var s = Unquote(raw, p.Where);
                if (type == typeof(string) || type == typeof(object)) return s;
                if (type.IsEnum) return Enum.Parse(type, s);
                throw new FormatException(p.Where + ": a string for " + type.Name);
            }
            if (raw.StartsWith("["))
            {
                if (!raw.EndsWith("]")) throw new FormatException(p.Where + ": unclosed '['");
                var items = SplitTop(raw.Substring(1, raw.Length - 2), ',').Where(s => s.Trim().Length > 0).ToList();
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                var values = items.Select(i => Parse(i, item, p, roots)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(item, values.Count);
                    for (int i = 0; i < values.Count; i++) array.SetValue(values[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var v in values) list.Add(v);
                return list;
            }
            if (raw.StartsWith("{"))
            {
                // A [Serializable] plain object inline, as Unity keeps it in the component.
                if (!raw.EndsWith("}")) throw new FormatException(p.Where + ": unclosed '{'");
                var obj = Activator.CreateInstance(type);
                foreach (var a in SplitTop(raw.Substring(1, raw.Length - 2), ';').Where(a => a.Trim().Length > 0))
                {
                    int eq = a.IndexOf('=');
                    var member = eq < 0 ? null : FindMember(type, a.Substring(0, eq).Trim());
                    if (member == null) throw new FormatException(p.Where + ": " + type.Name + " has no field in " + a);
                    var value = Parse(a.Substring(eq + 1), MemberType(member), p, roots);
                    if (member is FieldInfo) ((FieldInfo)member).SetValue(obj, value); else ((PropertyInfo)member).SetValue(obj, value);
                }
                return obj;
            }
            if (raw.StartsWith("("))
            {
                var n = SplitTop(raw.Trim('(', ')'), ',').Select(s => float.Parse(s.Trim().TrimEnd('f'), CultureInfo.InvariantCulture)).ToArray();
                float Get(int i) { return i < n.Length ? n[i] : 0f; }
                if (type == typeof(Vector2)) return new Vector2(Get(0), Get(1));
                if (type == typeof(Vector3)) return new Vector3(Get(0), Get(1), Get(2));
                if (type == typeof(Vector4)) return new Vector4(Get(0), Get(1), Get(2), Get(3));
                if (type == typeof(Quaternion)) return n.Length == 3 ? Quaternion.Euler(Get(0), Get(1), Get(2)) : new Quaternion(Get(0), Get(1), Get(2), Get(3));
                if (type == typeof(Color)) return new Color(Get(0), Get(1), Get(2), n.Length > 3 ? Get(3) : 1f);
                if (type == typeof(Color32)) return new Color32((byte)Get(0), (byte)Get(1), (byte)Get(2), (byte)(n.Length > 3 ? Get(3) : 255));
                if (type == typeof(Rect)) return new Rect(Get(0), Get(1), Get(2), Get(3));
                throw new FormatException(p.Where + ": a tuple for " + type.Name);
            }
            if (type == typeof(bool)) return bool.Parse(raw);
            if (type == typeof(string) || type == typeof(object)) return raw;
            if (type.IsEnum)
            {
                if (raw.Contains("|"))
                    return Enum.ToObject(type, raw.Split('|').Select(s => Convert.ToInt64(Enum.Parse(type, s.Trim()))).Aggregate(0L, (a, b) => a | b));
                return Enum.Parse(type, raw);
            }
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(double.Parse(raw.TrimEnd('f'), CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                // An asset by name (a clip, a texture, a tree): a blank placeholder of that type.
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = raw;
                return asset;
            }
            throw new FormatException(p.Where + ": cannot read '" + raw + "' as " + type.Name);
        }

        private static object Reference(string path, Type type, Pending p, List<GameObject> roots)
        {
            GameObject found = null;
            var parts = path.Split('/');
            var candidates = new List<GameObject> { p.Root };
            if (roots != null) candidates.AddRange(roots.Where(r => r != p.Root));
            foreach (var c in candidates)
            {
                if (c.name == parts[0])
                {
                    var t = parts.Length == 1 ? c.transform : c.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null) { found = t.gameObject; break; }
                }
            }
            if (found == null)
            {
                var t = p.Root.transform.Find(path);
                if (t != null) found = t.gameObject;
            }
            if (found == null) throw new FormatException(p.Where + ": no object at @" + path);
            if (type == typeof(GameObject) || type == typeof(object) || type == typeof(Object)) return found;
            if (typeof(Component).IsAssignableFrom(type))
            {
                var comp = found.GetComponent(type);
                if (comp == null) throw new FormatException(p.Where + ": @" + path + " has no " + type.Name);
                return comp;
            }
            throw new FormatException(p.Where + ": a reference for " + type.Name);
        }

        private static object Event(string raw, Type type, Pending p, List<GameObject> roots)
        {
            var e = (Events.UnityEventBase)Activator.CreateInstance(type);
            var calls = raw.StartsWith("[") ? SplitTop(raw.Trim('[', ']'), ',') : new List<string> { raw };
            foreach (var call in calls.Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                int colon = call.LastIndexOf(':'), dot = call.LastIndexOf('.');
                if (!call.StartsWith("@") || colon < 0 || dot < colon)
                    throw new FormatException(p.Where + ": a call is @Object/Path:Component.Method, got " + call);
                var go = (GameObject)Reference(call.Substring(1, colon - 1), typeof(GameObject), p, roots);
                var target = go.GetComponent(FindType(call.Substring(colon + 1, dot - colon - 1), p.Where));
                if (target == null) throw new FormatException(p.Where + ": " + call + ": no such component");
                try { e.AddPersistentCall(target, call.Substring(dot + 1)); }
                catch (ArgumentException x) { throw new FormatException(p.Where + ": " + call + ": " + x.Message); }
            }
            return e;
        }

        private static string Unquote(string raw, string where)
        {
            if (raw.Length < 2 || !raw.EndsWith("\"")) throw new FormatException(where + ": unclosed string");
            var sb = new StringBuilder();
            for (int i = 1; i < raw.Length - 1; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length - 1)
                {
                    c = raw[++i];
                    if (c == 'n') c = '\n';
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>Splits on sep outside quotes, brackets and parentheses.</summary>
        internal static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; continue; }
                if (c == '"') quoted = true;
                else if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
                else if (c == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        /// <summary>A type by its full or simple name, in the game's and the stand-ins' assemblies.</summary>
        public static Type FindType(string name, string where = null)
        {
            if (_types == null)
            {
                foreach (var n in new[] { "Game", "Plugins" })
                    try { System.Reflection.Assembly.Load(n); } catch (Exception) { }
                _types = new Dictionary<string, List<Type>>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var an = asm.GetName().Name;
                    if (an != "Game" && an != "Plugins" && an != "UnityEngine") continue;
                    Type[] all;
                    try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in all)
                    {
                        foreach (var key in new[] { t.Name, t.FullName, t.FullName.Replace('+', '.') }.Distinct())
                        {
                            List<Type> list;
                            if (!_types.TryGetValue(key, out list)) _types[key] = list = new List<Type>();
                            list.Add(t);
                        }
                    }
                }
            }
            List<Type> found;
            if (!_types.TryGetValue(name, out found))
                throw new FormatException((where ?? "") + ": no type " + name);
            var components = found.Where(t => typeof(Component).IsAssignableFrom(t)).ToList();
            if (components.Count == 1) return components[0];
            if (components.Count > 1)
            {
                var global = components.Where(t => string.IsNullOrEmpty(t.Namespace)).ToList();
                if (global.Count == 1) return global[0];
                throw new FormatException((where ?? "") + ": type name " + name + " is ambiguous: " + string.Join(", ", components.Select(t => t.FullName)));
            }
            return found[0];
        }
    }
}
