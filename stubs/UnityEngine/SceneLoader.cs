// Stand-in for the engine's scene loading (UnityEngine internals): registered builders, end-of-frame loads, serialized-field filling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneLoader
    {
        internal static readonly List<string> Names = new List<string>();
        internal static readonly List<Action> Builders = new List<Action>();
        class Req { public int index; public bool additive; public AsyncOperation op; }
        static readonly List<Req> s_Pending = new List<Req>();
        internal static string LoadedName = "";
        internal static int LoadedIndex = -1;

        internal static void Register(string name, Action build)
        {
            int i = Names.IndexOf(name);
            if (i >= 0) Builders[i] = build; else { Names.Add(name); Builders.Add(build); }
        }
        internal static void Reset() { s_Pending.Clear(); LoadedName = ""; LoadedIndex = -1; }
        internal static bool IsLoading => s_Pending.Count > 0;

        static int Resolve(string name, int index)
        {
            int i = name != null ? Names.IndexOf(name) : index;
            if (i < 0 || i >= Names.Count)
            {
                Debug.LogError(name != null
                    ? "Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."
                    : "Level '' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                return -1;
            }
            return i;
        }
        internal static AsyncOperation Request(string name, int index, bool additive, bool async)
        {
            int i = Resolve(name, index);
            if (i < 0) return null;
            var op = async ? new AsyncOperation() : null;
            s_Pending.Add(new Req { index = i, additive = additive, op = op });
            return op;
        }

        internal static void EndOfFrame()
        {
            // a load asked for while loading (UIScene from a minigame's Awake) is done in the same pass, before the next frame's Start
            for (int k = 0; k < s_Pending.Count; k++)
            {
                var r = s_Pending[k];
                if (r.op != null)
                {
                    // An async load moves in fixed steps here: progress goes 0.3, 0.6, 0.9 over
                    // three passes, and the scene loads on the fourth if allowSceneActivation is
                    // true. In Unity the steps follow real loading work.
                    if (r.op.m_Progress < 0.9f) { r.op.m_Progress = Math.Min(0.9f, r.op.m_Progress + 0.3f); break; }
                    if (!r.op.allowSceneActivation) break;
                }
                s_Pending.RemoveAt(k--);
                Load(r.index, r.additive);
                if (r.op != null) { r.op.m_Progress = 1f; r.op.m_Done = true; }
            }
        }
        internal static void LoadNow(string name) { int i = Resolve(name, -1); if (i >= 0) Load(i, false); }

        static void Load(int index, bool additive)
        {
            if (!additive)
            {
                var doomed = new List<GameObject>();
                foreach (var go in Engine.Objects())
                    if (go.m_Transform.m_Parent == null && !go.m_Keep && !go.m_Asset && !go.m_PrefabRoot) doomed.Add(go); // prefabs are assets: kept while referenced
                foreach (var go in doomed) Engine.DestroyNow(go);
                LoadedName = Names[index]; LoadedIndex = index;
                Engine.LevelStart = Engine.TimeD;
            }
            int mark = Engine.ObjectCount;
            Engine.Building = true;
            try { Builders[index]?.Invoke(); }
            catch (Exception e) { Engine.LogException(e); }
            try
            {
                var made = new List<GameObject>();
                for (int i = mark; i < Engine.ObjectCount; i++) if (!Engine.ObjectAt(i).m_Destroyed) made.Add(Engine.ObjectAt(i));
                Fill(made);
            }
            catch (Exception e) { Engine.LogException(e); }
            finally { Engine.Building = false; }
            for (int i = 0; i < Engine.ObjectCount; i++)
            {
                var go = Engine.ObjectAt(i);
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Active && !go.m_PrefabRoot) Engine.Activate(go);
            }
            Engine.Broadcast("OnLevelWasLoaded", typeof(int), index);
        }

        // --- filling null serialized fields, as a scene file would hold them
        const int MaxDepth = 3;
        static List<Component> s_Scene;
        static readonly Dictionary<Type, Component> s_Single = new Dictionary<Type, Component>();
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void Fill(List<GameObject> made)
        {
            s_Scene = new List<Component>();
            s_Single.Clear();
            foreach (var go in Engine.Objects()) if (!go.InPrefab && !go.m_Asset) s_Scene.AddRange(go.m_Components);
            foreach (var go in made)
                foreach (var c in go.m_Components.ToArray())
                    if (c && c.GetType().Assembly != s_Engine) FillObject(c, go, 0);
            s_Scene = null;
        }

        static void FillObject(object target, GameObject owner, int depth)
        {
            for (var t = target.GetType(); t != null && t.Assembly != s_Engine && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                {
                    if (!Cloner.Serialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
                    var v = f.GetValue(target);
                    if (v is Object o) { if (!o) v = null; else continue; }
                    if (v != null) { FillNested(v, owner, depth); continue; }
                    var nv = Make(f.FieldType, f.Name, owner, depth);
                    if (nv != null) f.SetValue(target, nv);
                }
        }
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && (t.IsDefined(typeof(SerializableAttribute), false) || t == typeof(AnimationCurve)) && !t.IsGenericType;
        static void FillNested(object v, GameObject owner, int depth)
        {
            if (depth >= MaxDepth) return;
            if (v is IList l && (v is Array || v.GetType().IsGenericType))
            {
                foreach (var e in l) if (e != null && IsSerializableClass(e.GetType()) && e.GetType().Assembly != s_Engine) FillObject(e, owner, depth + 1);
            }
            else if (IsSerializableClass(v.GetType()) && v.GetType().Assembly != s_Engine) FillObject(v, owner, depth + 1);
        }

        /// <summary>
        /// Unlike Unity, which leaves unassigned references null, this fills a null serialized
        /// reference. A GameObject or Transform field gets a new child object. A component field
        /// gets the only scene component of that type, or else a new child that carries one. Other
        /// engine objects get a blank instance.
        /// </summary>
        static object Make(Type ft, string name, GameObject owner, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (IsSerializableClass(ft))
            {
                var n = Cloner.Blank(ft);
                if (n != null && ft.Assembly != s_Engine && depth < MaxDepth) FillObject(n, owner, depth + 1);
                return n;
            }
            if (!typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract && !typeof(Component).IsAssignableFrom(ft)) return null;
            if (ft == typeof(AssetBundle) || ft == typeof(TextAsset)) return null;
            if (ft == typeof(GameObject) || ft == typeof(Transform))
            {
                if (depth >= MaxDepth) return null;
                var g = Child(name, owner);
                return ft == typeof(GameObject) ? (object)g : g.m_Transform;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (!owner.InPrefab && Single(ft) is Component one) return one;
                if (ft.IsAbstract || depth >= MaxDepth) return null;
                var g = Child(name, owner);
                var c = g.AddComponent(ft);
                if (ft.Assembly != s_Engine) FillObject(c, g, depth + 1);
                return c;
            }
            var a = Cloner.Blank(ft) as Object;
            if (a != null) a.name = name;
            return a;
        }
        static GameObject Child(string name, GameObject owner)
        {
            var g = new GameObject(name);
            g.m_Transform.m_Parent = owner.m_Transform; owner.m_Transform.m_Children.Add(g.m_Transform);
            return g;
        }
        static Component Single(Type t)
        {
            if (s_Single.TryGetValue(t, out var c)) return c;
            Component found = null; int n = 0;
            foreach (var x in s_Scene) if (x && t.IsInstanceOfType(x)) { found = x; n++; }
            return s_Single[t] = n == 1 ? found : null;
        }
    }
}
