// Stand-in for the engine's GameObject (UnityEngine): components, activation, tags, layers, finds and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, m_Keep, m_PrefabRoot, m_Asset, m_Dying;
        string m_Tag = "Untagged";
        /// <summary>
        /// Any int is stored in this stub, unlike Unity, which rejects layers outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// Any non-empty string is accepted here, and null or empty becomes "Untagged". Unity
        /// throws for a tag that is not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// A tag that is not defined simply compares false in this stub, unlike Unity, which logs
        /// an error for it.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false; return true; }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        internal bool InPrefab { get { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject.m_PrefabRoot; } }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.HierarchyActiveChanged(this, was);
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c, true);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (c && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { var c = GetComponent(typeof(T)); return c is null ? default : (T)(object)c; }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (c && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) => Collect<Component>(type, false, false, true);
        public T[] GetComponents<T>() => Collect<T>(typeof(T), false, false, true);
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) { var a = Collect<Component>(type, true, false, includeInactive, true); return a.Length > 0 ? a[0] : null; }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var a = Collect<T>(typeof(T), true, false, includeInactive, true); return a.Length > 0 ? a[0] : default; }
        public Component[] GetComponentsInChildren(Type type) => Collect<Component>(type, true, false, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Collect<Component>(type, true, false, includeInactive);
        public T[] GetComponentsInChildren<T>() => Collect<T>(typeof(T), true, false, false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(typeof(T), true, false, includeInactive);
        public Component GetComponentInParent(Type type) { var a = Collect<Component>(type, false, true, false, true); return a.Length > 0 ? a[0] : null; }
        public T GetComponentInParent<T>() { var a = Collect<T>(typeof(T), false, true, false, true); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInParent<T>() => Collect<T>(typeof(T), false, true, false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Collect<T>(typeof(T), false, true, includeInactive);

        T[] Collect<T>(Type type, bool children, bool parents, bool includeInactive, bool first = false)
        {
            var res = new List<T>();
            void Visit(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy && (children || parents)) return;
                foreach (var c in g.m_Components)
                    if (c && type.IsInstanceOfType(c)) { res.Add((T)(object)c); if (first) return; }
            }
            void Down(GameObject g)
            {
                if (first && res.Count > 0) return;
                Visit(g);
                foreach (var ch in g.m_Transform.m_Children.ToArray()) Down(ch.m_GameObject);
            }
            if (children) Down(this);
            else if (parents) { for (var t = m_Transform; t != null && !(first && res.Count > 0); t = t.m_Parent) Visit(t.m_GameObject); }
            else Visit(this);
            if (first && res.Count > 1) res.RemoveRange(1, res.Count - 1);
            return res.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Engine.Objects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy || go.InPrefab) continue;
                var t = go.m_Transform; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_Parent; ok = t != null && t.m_GameObject.name == parts[i]; }
                if (ok && (!rooted || t.m_Parent == null)) return go;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var res = new List<GameObject>();
            // A tag that is not defined yields an empty array in this stub, unlike Unity, which
            // throws.
            foreach (var go in Engine.Objects()) if (go.m_Tag == tag && go.activeInHierarchy && !go.InPrefab) res.Add(go);
            return res.ToArray();
        }
        public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value, value != null) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            void Down(GameObject g) { any |= g.Deliver(methodName, parameter, parameter != null); foreach (var ch in g.m_Transform.m_Children.ToArray()) Down(ch.m_GameObject); }
            Down(this);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = m_Transform; t != null; t = t.m_Parent) any |= t.m_GameObject.Deliver(methodName, value, value != null);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value, bool hasArg)
        {
            if (m_Destroyed || !activeInHierarchy) return false;
            bool any = false;
            foreach (var c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb) continue;
                var m = Engine.FindMessage(mb.GetType(), methodName, value, hasArg);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { hasArg ? value : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                Engine.Call(mb, m, args);
            }
            return any;
        }
    }
}
