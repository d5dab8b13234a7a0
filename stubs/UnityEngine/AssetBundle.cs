// Stand-in for the engine's AssetBundle, AsyncOperation and Caching (UnityEngine): a bundle is a served text file listing asset names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal bool m_Done;
        public bool isDone => m_Done;
        public float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public class AssetBundle : Object
    {
        readonly List<string> m_Names = new List<string>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        internal static AssetBundle FromText(string text, string name)
        {
            var b = new AssetBundle { name = name };
            foreach (var line in (text ?? "").Split('\n'))
                if (line.Trim().Length > 0) b.m_Names.Add(line.Trim().ToLowerInvariant());
            return b;
        }
        public string[] GetAllAssetNames() => m_Names.ToArray();
        public bool Contains(string name) => Match(name) != null;
        string Match(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            name = name.ToLowerInvariant();
            foreach (var n in m_Names)
                if (n == name || System.IO.Path.GetFileName(n) == name || System.IO.Path.GetFileNameWithoutExtension(n) == name) return n;
            return null;
        }
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            var n = Match(name);
            if (n == null) return null;
            string key = n + "|" + type.FullName;
            // Assets here are placeholder objects named after the file, not the stored asset data
            // Unity returns.
            if (!m_Loaded.TryGetValue(key, out var o) || !o)
                m_Loaded[key] = o = Resources.Placeholder(type == typeof(Object) ? typeof(GameObject) : type, System.IO.Path.GetFileNameWithoutExtension(n));
            return o;
        }
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type)
        {
            var res = new List<Object>();
            foreach (var n in m_Names) { var o = LoadAsset(n, type); if (o) res.Add(o); }
            var arr = (Object[])Array.CreateInstance(type, res.Count);
            res.CopyTo(arr);
            return arr;
        }
        public T[] LoadAllAssets<T>() where T : Object => (T[])LoadAllAssets(typeof(T));
        /// <summary>
        /// Only marks the bundle destroyed and ignores the flag, so loaded objects stay alive;
        /// Unity destroys them when the flag is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }

    public static class Caching
    {
        internal static readonly HashSet<string> s_Cached = new HashSet<string>();
        public static bool IsVersionCached(string url, int version) => s_Cached.Contains(url + "#" + version);
        public static bool CleanCache() { s_Cached.Clear(); return true; }
    }
}
