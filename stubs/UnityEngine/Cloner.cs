// Stand-in for Unity's Instantiate (Unity engine, not available here): copies a GameObject hierarchy,
// cloning every component and remapping references that point inside the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.RawClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Value is Component c && !(c is Transform)) CopyFields(c, c.GetType(), map, 0);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Value is Component c) Engine.ComponentAdded(c);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            g.active = src.activeSelf;
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var k = (Component)c.RawClone();
                k.awoken = k.started = k.live = false;
                if (k is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parentT = parent;
                    parent?.children.Add(t);
                }
                g.AttachClone(k);
                map[c] = k;
            }
            foreach (var ch in src.transform.children) CopyTree(ch.gameObject, g.transform, map);
            return g;
        }

        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var l)) return l;
            l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                // Private fields without SerializeField, and NonSerialized ones, are walked and
                // copied too. Unity's Instantiate carries over only serialized fields, so on a
                // real clone the others hold their initialiser values.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string)) l.Add(f);
            }
            fieldCache[type] = l;
            return l;
        }

        static void CopyFields(object target, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(type))
            {
                var v = f.GetValue(target);
                var n = CopyValue(v, map, depth);
                if (!ReferenceEquals(v, n)) f.SetValue(target, n);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            var t = v.GetType();
            if (v is Object || v is string || v is Delegate || t.IsValueType || depth > 8) return v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth + 1));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System."))
            {
                var n = memberwise.Invoke(v, null);
                map[v] = n;
                CopyFields(n, t, map, depth + 1);
                return n;
            }
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic")
            {
                // A Dictionary or any other generic collection is copied here with its entries.
                // Unity does not serialize a Dictionary, so a real clone does not receive them.
                try { return Activator.CreateInstance(t, v); } catch (Exception) { }
            }
            return v;
        }
    }
}
