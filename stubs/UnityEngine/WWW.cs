// Stand-in for the engine's WWW (UnityEngine): never touches the network; serves http(s)://HOST/PATH from the GAME_WEB_ROOT folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        internal static string s_Root;
        readonly byte[] m_Bytes;
        readonly string m_Error;
        AssetBundle m_Bundle;
        int m_CacheVersion = -1;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        /// <summary>
        /// postData and headers are ignored, and the file is read at once, so isDone and progress
        /// are final from the start. Unity's WWW sends the request and fetches the reply over later
        /// frames.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var file = Map(url, out string host);
            if (file != null && File.Exists(file)) m_Bytes = File.ReadAllBytes(file);
            else m_Error = string.IsNullOrEmpty(host) ? "Couldn't open file " + url : "Could not resolve host: " + host;
        }

        static string Map(string url, out string host)
        {
            host = null;
            if (string.IsNullOrEmpty(url)) return null;
            int q = url.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) url = url.Substring(0, q);
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return url.Substring(7);
            int s = url.IndexOf("://", StringComparison.Ordinal);
            if (s < 0) return null;
            var rest = url.Substring(s + 3);
            int slash = rest.IndexOf('/');
            host = slash < 0 ? rest : rest.Substring(0, slash);
            var path = slash < 0 ? "" : rest.Substring(slash + 1);
            int colon = host.IndexOf(':');
            var dir = colon >= 0 ? host.Substring(0, colon) : host;
            if (path.Length == 0 || path.EndsWith("/")) path += "index.html";
            return Path.Combine(Root, dir, Uri.UnescapeDataString(path));
        }
        internal static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                var env = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
                if (!string.IsNullOrEmpty(env)) return s_Root = Path.GetFullPath(env);
                foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "stubs", "web"))) return s_Root = Path.Combine(d.FullName, "stubs", "web");
                return s_Root = Path.GetFullPath(Path.Combine("stubs", "web"));
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var w = new WWW(url) { m_CacheVersion = version };
            if (w.m_Error == null) Caching.s_Cached.Add(url + "#" + version);
            return w;
        }
        /// <summary>
        /// The crc is ignored in this stub, where Unity checks it against the bundle.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => LoadFromCacheOrDownload(url, version);
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        public string url { get; }
        public bool isDone => true;
        public float progress => 1f;
        public float uploadProgress => 1f;
        public int bytesDownloaded => m_Bytes?.Length ?? 0;
        public string error => m_Error;
        public byte[] bytes => m_Bytes ?? new byte[0];
        public string text
        {
            get
            {
                if (m_Bytes == null) return "";
                var s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        /// <summary>
        /// Always empty here, where Unity gives the reply's headers.
        /// </summary>
        public Dictionary<string, string> responseHeaders => new Dictionary<string, string>();
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Error != null) return null;
                return m_Bundle ?? (m_Bundle = AssetBundle.FromText(text, Path.GetFileNameWithoutExtension(url.Split('?')[0])));
            }
        }
        /// <summary>
        /// A new blank 2x2 texture on every read, whatever the bytes; Unity decodes the downloaded
        /// image.
        /// </summary>
        public Texture2D texture => new Texture2D(2, 2);
        public void Dispose() { }
    }
}
