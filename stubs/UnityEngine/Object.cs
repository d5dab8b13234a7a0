// Stand-in for the engine's Object (UnityEngine): null semantics for destroyed objects, Instantiate, Destroy, finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_Id;
        internal bool m_Destroyed;
        string m_Name = "";

        public Object() { m_Id = --s_NextId; }
        internal static void ResetIds() { s_NextId = 0; }
        internal void MakeAsset() { m_Id = -m_Id; }

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_Id;
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o is null && other != null) return false;
            return Same(this, o);
        }
        public override string ToString() => (this is null || m_Destroyed) ? "null" : name + " (" + GetType().FullName + ")";

        static bool Same(Object a, Object b)
        {
            bool an = a is null, bn = b is null;
            if (an && bn) return true;
            if (bn) return a.m_Destroyed;
            if (an) return b.m_Destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;

        internal Object ShallowClone() { var c = (Object)MemberwiseClone(); c.m_Id = --s_NextId; c.m_Destroyed = false; return c; }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, position, rotation, parent);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, null, null, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, null, null, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub; Unity refuses to destroy an asset unless
        /// it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (obj) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_Keep = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.Objects())
            {
                if (!go.activeInHierarchy || go.InPrefab) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.m_Components) if (c && type.IsInstanceOfType(c)) list.Add(c);
            }
            Object[] arr = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
            list.CopyTo(arr);
            return arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }
}
