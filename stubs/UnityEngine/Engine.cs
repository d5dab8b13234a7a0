// Stand-in for the engine's player loop (UnityEngine internals): object registry, script messages, coroutines, invokes, destroy, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> s_Destroy = new List<KeyValuePair<Object, double>>();
        class Inv { public MonoBehaviour mb; public string name; public MethodInfo m; public double at; public float rate; public bool dead; }
        static readonly List<Inv> s_Invokes = new List<Inv>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static bool Building;
        internal static int ExceptionCount;
        internal static double TimeD, Unscaled, LevelStart;
        static double s_FixedAcc;
        const double Eps = 1e-6;

        internal static void Clear()
        {
            foreach (var go in s_Objects) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Destroy.Clear(); s_Invokes.Clear();
            Building = false; ExceptionCount = 0; TimeD = Unscaled = LevelStart = s_FixedAcc = 0;
            Object.ResetIds();
        }

        internal static void Register(GameObject go) => s_Objects.Add(go);
        internal static int ObjectCount => s_Objects.Count;
        internal static GameObject ObjectAt(int i) => s_Objects[i];
        internal static IEnumerable<GameObject> Objects()
        {
            for (int i = 0; i < s_Objects.Count; i++) if (!s_Objects[i].m_Destroyed) yield return s_Objects[i];
        }
        internal static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (var mb in s_Behaviours.ToArray()) if (mb && mb.m_Live && !mb.m_GameObject.InPrefab) yield return mb;
        }

        internal static void Attach(GameObject go, Component c, bool lifecycle)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                if (lifecycle && Eligible(go) && go.activeInHierarchy) ActivateOne(mb);
            }
        }
        static bool Eligible(GameObject go) => !Building && !go.m_Destroyed && !go.InPrefab;

        internal static void HierarchyActiveChanged(GameObject go, bool was)
        {
            if (!Eligible(go)) return;
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go); else if (was && !now) Deactivate(go);
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            if (go == null || !mb.m_Awoken || !Eligible(go) || !go.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_Live) { mb.m_Live = true; CallNamed(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.m_Live) { mb.m_Live = false; CallNamed(mb, "OnDisable"); }
        }
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) ActivateOne(mb);
                if (go.m_Destroyed || !go.activeInHierarchy) return;
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_Active) Activate(ch.m_GameObject);
        }
        static void ActivateOne(MonoBehaviour mb)
        {
            if (!mb || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; CallNamed(mb, "Awake"); }
            if (mb && mb.m_Enabled && !mb.m_Live && mb.m_GameObject.activeInHierarchy) { mb.m_Live = true; CallNamed(mb, "OnEnable"); }
        }
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_Live) { mb.m_Live = false; CallNamed(mb, "OnDisable"); }
                    foreach (var co in mb.m_Coroutines.ToArray()) Finish(co);
                }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_Active) Deactivate(ch.m_GameObject);
        }

        // --- script methods, found by reflection (any access level), cached per type
        static MethodInfo[] Methods(Type t, string name)
        {
            if (s_Methods.TryGetValue((t, name), out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (var b = t; b != null && b != typeof(Object); b = b.BaseType)
                foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract) list.Add(m);
            return s_Methods[(t, name)] = list.ToArray();
        }
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Named = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static MethodInfo Named(Type t, string name, Type arg = null)
        {
            if (s_Named.TryGetValue((t, name, arg), out var hit)) return hit;
            MethodInfo found = null;
            foreach (var m in Methods(t, name))
            {
                var ps = m.GetParameters();
                if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == arg) { found = m; break; }
            }
            return s_Named[(t, name, arg)] = found;
        }
        internal static MethodInfo FindMessage(Type t, string name, object value, bool hasArg)
        {
            var ms = Methods(t, name);
            if (hasArg) foreach (var m in ms) { var ps = m.GetParameters(); if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m; }
            foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
            if (!hasArg) foreach (var m in ms) if (m.GetParameters().Length == 1) return m;
            return null;
        }
        internal static void CallNamed(MonoBehaviour mb, string name, Type argType = null, object arg = null)
        {
            var m = Named(mb.GetType(), name, argType);
            if (m != null) Call(mb, m, argType == null ? null : new[] { arg });
        }
        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e && mb) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
            catch (Exception ex) when (ex is ArgumentException || ex is TargetParameterCountException) { LogException(ex); }
        }
        internal static void LogException(Exception e)
        {
            ExceptionCount++;
            var sb = new System.Text.StringBuilder("Exception: " + e.GetType().FullName + ": " + e.Message);
            var st = (e.StackTrace ?? "").Split('\n');
            int n = 0;
            foreach (var l in st)
                if (l.Trim().Length > 0 && (n == 0 || !l.Trim().StartsWith("at System.")) && !l.Contains("InvokeStub_") && n++ < 5) sb.Append("\n  " + l.Trim());
            Debug.Write(sb.ToString());
        }

        // --- destroy
        internal static void QueueDestroy(Object o, float t)
        {
            foreach (var kv in s_Destroy) if (ReferenceEquals(kv.Key, o)) return;
            s_Destroy.Add(new KeyValuePair<Object, double>(o, TimeD + Math.Max(0f, t)));
        }
        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c) DestroyComponent(c);
            else o.m_Destroyed = true;
        }
        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Dying) return;
            var all = new List<GameObject>();
            void Collect(GameObject g) { g.m_Dying = true; all.Add(g); foreach (var ch in g.m_Transform.m_Children) Collect(ch.m_GameObject); }
            Collect(go);
            if (Eligible(go) && go.activeInHierarchy) Deactivate(go);
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) CallNamed(mb, "OnDestroy");
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
                g.m_Destroyed = true;
            }
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_Live) { mb.m_Live = false; CallNamed(mb, "OnDisable"); }
                if (mb.m_Awoken && !mb.m_Destroyed) CallNamed(mb, "OnDestroy");
                Forget(mb);
            }
            c.m_GameObject?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }
        static void Forget(MonoBehaviour mb)
        {
            foreach (var co in mb.m_Coroutines.ToArray()) Finish(co);
            foreach (var i in s_Invokes) if (i.mb == mb) i.dead = true;
        }

        // --- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string method)
        {
            if (e == null) return null;
            if (!mb || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb ? mb.name : "null") + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb, m_Root = e, m_Method = method };
            c.m_Stack.Push(e);
            mb.m_Coroutines.Add(c); s_Coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutine(Coroutine c) => Finish(c);
        static void Finish(Coroutine c) { c.m_Done = true; c.m_Owner.m_Coroutines.Remove(c); }
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); Finish(c); return; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); if (c.m_Stack.Count == 0) { Finish(c); return; } continue; }
                var y = top.Current;
                c.m_Frame = Time.frameCount; c.m_WaitOn = null; c.m_Kind = 0;
                switch (y)
                {
                    case IEnumerator inner: c.m_Stack.Push(inner); continue;
                    case WaitForSeconds w: c.m_Kind = 1; c.m_Until = TimeD + w.m_Seconds; return;
                    case WaitForEndOfFrame _: c.m_Kind = 2; return;
                    case WaitForFixedUpdate _: c.m_Kind = 3; return;
                    case Coroutine _: case WWW _: case AsyncOperation _: c.m_Kind = 4; c.m_WaitOn = y; return;
                    default: return;
                }
            }
        }
        static bool Ready(Coroutine c)
        {
            bool later = Time.frameCount > c.m_Frame;
            switch (c.m_Kind)
            {
                case 0: return later;
                case 1: return later && TimeD >= c.m_Until - Eps;
                case 4:
                    if (c.m_WaitOn is Coroutine o) return o.m_Done;
                    if (c.m_WaitOn is WWW w) return later && w.isDone;
                    return later && ((AsyncOperation)c.m_WaitOn).isDone;
                default: return false;
            }
        }
        static void RunCoroutines(int kind)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || (kind == 0 ? !Ready(c) : c.m_Kind != kind)) continue;
                if (!c.m_Owner || !c.m_Owner.m_GameObject.activeInHierarchy) { Finish(c); continue; }
                Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // --- Invoke / InvokeRepeating
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            var m = Named(mb.GetType(), name);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            s_Invokes.Add(new Inv { mb = mb, name = name, m = m, at = TimeD + Math.Max(0f, time), rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var i in s_Invokes) if (i.mb == mb && (name == null || i.name == name)) i.dead = true;
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (var i in s_Invokes) if (!i.dead && i.mb == mb && (name == null || i.name == name)) return true;
            return false;
        }
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.dead || TimeD < i.at - Eps) continue;
                if (!i.mb) { i.dead = true; continue; }
                if (i.rate > 0) i.at += i.rate; else i.dead = true;
                Call(i.mb, i.m, null);
            }
            s_Invokes.RemoveAll(i => i.dead);
        }

        // --- the frame
        static void Pass(string name, Func<MonoBehaviour, bool> when)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (!mb || !mb.m_Live || !when(mb) || mb.m_GameObject.InPrefab) continue;
                var m = Named(mb.GetType(), name);
                if (m != null) Call(mb, m, null);
            }
        }
        static void StartPass()
        {
            for (int round = 0; round < 8; round++)
            {
                bool any = false;
                foreach (var mb in s_Behaviours.ToArray())
                {
                    if (!mb || !mb.m_Live || mb.m_Started || mb.m_GameObject.InPrefab) continue;
                    mb.m_Started = true; any = true;
                    CallNamed(mb, "Start");
                }
                if (!any) break;
            }
        }
        internal static bool InFixed;
        internal static void RunFrame()
        {
            // Each frame advances by a fixed sixtieth of a second instead of the measured real
            // time Unity uses. Unscaled time gains exactly 1/60 per frame, and game time gains
            // that times Time.timeScale. For example, at timeScale 0.5, sixty frames move TimeD by
            // 0.5 seconds.
            const double frame = 1.0 / 60.0;
            Time.s_FrameCount++;
            double dt = frame * Time.timeScale;
            TimeD += dt; Unscaled += frame;
            Input.BeginFrame();
            StartPass();
            s_FixedAcc += dt;
            double fdt = Math.Max(1e-4, Time.fixedDeltaTime);
            // At most ten fixed steps run per frame; Unity instead bounds catch-up through
            // Time.maximumDeltaTime. For example, with fixedDeltaTime 0.02 the accumulator reads
            // 0.0167, 0.0333, 0.0300, 0.0267, 0.0233 and 0.0200 over six frames. Steps run on the
            // last five, so five steps happen per six frames.
            for (int n = 0; s_FixedAcc >= fdt - 1e-9 && n < 10; n++)
            {
                s_FixedAcc -= fdt;
                InFixed = true;
                Pass("FixedUpdate", mb => mb.m_Started);
                try { PhysicsWorld.FixedStep((float)fdt); } catch (Exception e) { LogException(e); }
                InFixed = false;
                RunCoroutines(3);
            }
            // This only fires when the ten-step limit stopped the loop early. In that case the
            // time left over is discarded instead of being carried into the next frame.
            if (s_FixedAcc > fdt) s_FixedAcc = 0;
            Pass("Update", mb => mb.m_Started);
            RunInvokes();
            RunCoroutines(0);
            Pass("LateUpdate", mb => mb.m_Started);
            RunCoroutines(2);
            for (int i = 0; i < s_Destroy.Count; i++)
                if (TimeD >= s_Destroy[i].Value - Eps) { var o = s_Destroy[i].Key; s_Destroy.RemoveAt(i--); DestroyNow(o); }
            SceneLoader.EndOfFrame();
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            Input.EndFrame();
        }
        internal static void Broadcast(string name, Type argType, object arg)
        {
            foreach (var mb in LiveBehaviours()) CallNamed(mb, name, argType, arg);
        }
    }
}
