// Stand-in for the engine's Resources and TextAsset (UnityEngine): text files from <app>/Resources, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public byte[] bytes => m_Bytes;
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_Ext = { ".txt", ".xml", ".csv", ".json", ".bytes", ".html", ".htm", ".yaml" };
        internal static void Reset() => s_Cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// A missing asset gives a blank placeholder of the asked type (a GameObject when the type
        /// is Object) in this stub, unlike Unity, which returns null; only text files are really
        /// read from disk.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            string key = path.ToLowerInvariant() + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out var hit) && hit) return hit;
            Object o = null;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = FindFile(path);
                if (file != null) { o = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) }; o.MakeAsset(); }
                else if (type == typeof(Object)) o = Placeholder(typeof(GameObject), LastName(path));
            }
            else o = Placeholder(type, LastName(path));
            if (o) s_Cache[key] = o;
            return o;
        }
        /// <summary>
        /// Gives at most the one asset that Load finds at this path, unlike Unity, which returns
        /// every asset in the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { var o = Load<T>(path); return o ? new[] { o } : new T[0]; }
        /// <summary>
        /// Does nothing in this stub and returns no AsyncOperation, unlike Unity.
        /// </summary>
        public static void UnloadUnusedAssets() { }
        public static void UnloadAsset(Object assetToUnload) { }

        static string LastName(string path) { int i = path.LastIndexOf('/'); return i >= 0 ? path.Substring(i + 1) : path; }
        static string FindFile(string path)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            if (File.Exists(full)) return full;
            foreach (var e in s_Ext) if (File.Exists(full + e)) return full + e;
            var any = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            Array.Sort(any, StringComparer.Ordinal);
            foreach (var f in any) if (!f.EndsWith(".meta")) return f;
            return null;
        }

        // A blank object of the asked type, kept out of the scene (an asset): missing art.
        internal static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var g = new GameObject(name) { m_PrefabRoot = true, m_Asset = true };
                g.MakeAsset();
                if (type == typeof(GameObject)) return g;
                var c = g.AddComponent(type);
                c.MakeAsset();
                return c;
            }
            var o = Cloner.Blank(type) as Object;
            if (o == null) return null;
            o.name = name; o.MakeAsset();
            return o;
        }
    }
}
