// Stand-in for the engine's Instantiate (UnityEngine internals): copies a hierarchy and its serialized fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = original.ShallowClone(); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool was = Engine.Building;
            Engine.Building = true;
            GameObject root;
            try
            {
                root = Build(src, map);
                foreach (var kv in map)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
                root.name = src.name + "(Clone)";
                var t = root.m_Transform;
                t.m_Scale = src.m_Transform.m_Scale;
                if (parent == null || pos.HasValue) { t.m_Pos = pos ?? src.m_Transform.position; t.m_Rot = rot ?? src.m_Transform.rotation; }
                if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (pos.HasValue) { t.position = pos.Value; t.rotation = rot ?? Quaternion.identity; }
                }
            }
            finally { Engine.Building = was; }
            if (!was && !root.InPrefab && root.activeInHierarchy) Engine.Activate(root);
            return map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
            g.m_Active = src.m_Active;
            map[src] = g; map[src.m_Transform] = g.m_Transform;
            var t = g.m_Transform; var st = src.m_Transform;
            t.m_Pos = st.m_Pos; t.m_Rot = st.m_Rot; t.m_Scale = st.m_Scale;
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform || !c) continue;
                Component nc;
                try { nc = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e) { Engine.LogException(e.InnerException ?? e); continue; }
                Engine.Attach(g, nc, false);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
            }
            foreach (var ch in st.m_Children.ToArray())
            {
                var gc = Build(ch.m_GameObject, map);
                gc.m_Transform.m_Parent = t; t.m_Children.Add(gc.m_Transform);
            }
            return g;
        }

        static bool Stop(Type t) => t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); !Stop(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_Engine;
                foreach (var f in t.GetFields(Inst))
                {
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !Serialized(f)) continue;
                    try { f.SetValue(dst, CloneValue(f.GetValue(src), map, depth)); } catch (FieldAccessException) { }
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            var vt = v.GetType();
            if (vt.IsValueType || depth > 7) return v;
            if (v is Array a)
            {
                var et = vt.GetElementType();
                if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return a.Clone();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (vt.IsGenericType)
            {
                var gd = vt.GetGenericTypeDefinition();
                if (gd == typeof(List<>))
                {
                    var nl = (IList)Activator.CreateInstance(vt);
                    foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
                    return nl;
                }
                // Dictionary and HashSet fields are copied here into a new collection with the
                // same entries; Unity does not serialize these types, so its clone keeps the new
                // instance's own value.
                if (gd == typeof(Dictionary<,>) || gd == typeof(HashSet<>))
                {
                    try { return Activator.CreateInstance(vt, v); } catch (Exception) { return v; }
                }
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt))
            {
                var n = Blank(vt);
                if (n == null) return v;
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            // A reference to a class without [Serializable] is shared with the original here;
            // Unity does not serialize such a field, so its clone keeps the new instance's own
            // value.
            return v;
        }

        internal static object Blank(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (Exception) { try { return RuntimeHelpers.GetUninitializedObject(t); } catch (Exception) { return null; } }
        }
    }
}
