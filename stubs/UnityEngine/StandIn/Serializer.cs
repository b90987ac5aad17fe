// Stand-in for the Unity 4 engine's serialisation, not the engine: what Instantiate copies
// (public and [SerializeField] fields, references inside the copied tree remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Serializer
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly _engine = typeof(Object).Assembly;

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = Copy(src, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            return clone;
        }

        private static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            dst.activeSelfValue = src.activeSelfValue;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (parent != null)
            {
                dst.transform.SetParent(parent, false);
                dst.transform.localPosition = src.transform.localPosition;
                dst.transform.localScale = src.transform.localScale;
                dst.transform.localRotation = src.transform.localRotation;
            }
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = dst.GetComponent(c.GetType());
                if (copy == null || copy.GetType() != c.GetType() || map.ContainsValue(copy))
                    copy = Engine.AddComponent(dst, c.GetType(), false);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.children.ToArray())
                Copy(child.gameObject, dst.transform, map, pairs);
            return dst;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            var b = src as Behaviour;
            if (b != null) ((Behaviour)dst).enabled = b.enabled;
            foreach (var f in Fields(src.GetType()))
            {
                object value;
                if (TryCopy(f.GetValue(src), f.FieldType, map, out value)) f.SetValue(dst, value);
            }
        }

        /// <summary>The fields Unity would serialise: public or [SerializeField]; for the stand-ins' own types, all of their state.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                 && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == _engine || t.Assembly.GetName().Name == "Plugins";
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }

        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null) return true;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped)) result = mapped;
                return true;
            }
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return true;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryCopy(array.GetValue(i), vt.GetElementType(), map, out item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                var itemType = vt.GetGenericArguments()[0];
                foreach (var i in (IList)value)
                {
                    object item;
                    list.Add(TryCopy(i, itemType, map, out item) ? item : null);
                }
                result = list;
                return true;
            }
            if (vt.IsSerializable || vt.Assembly == _engine)
            {
                object copy;
                try { copy = Activator.CreateInstance(vt, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(vt); }
                CopyFields(value, copy, map);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
