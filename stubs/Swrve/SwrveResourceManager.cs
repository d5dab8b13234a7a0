// Stand-in for the Swrve SDK's resource manager (remote config): answers from the JSON file named by GAME_REMOTE_CONFIG, else the default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Swrve.ResourceManager
{
    public class SwrveResourceManager
    {
        static string loadedPath;
        static DateTime loadedStamp;
        static long loadedSize = -1;
        static Dictionary<string, Dictionary<string, string>> resources = new Dictionary<string, Dictionary<string, string>>();

        public T GetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue)
        {
            var table = Load();
            if (resourceId == null || attributeName == null) return defaultValue;
            if (!table.TryGetValue(resourceId, out var attrs) || !attrs.TryGetValue(attributeName, out var raw) || raw == null)
                return defaultValue;
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type == typeof(string)) return (T)(object)raw;
                if (type == typeof(bool)) return (T)(object)bool.Parse(raw);
                return (T)System.Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
            }
            catch (Exception) { return defaultValue; }
        }

        // Re-reads the file when the setting or the file itself changed; a fresh SDK (each boot) re-reads it too.
        internal static Dictionary<string, Dictionary<string, string>> Load(bool force = false)
        {
            string path = Environment.GetEnvironmentVariable("GAME_REMOTE_CONFIG");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                if (loadedPath != null || force) { resources = new Dictionary<string, Dictionary<string, string>>(); loadedPath = null; }
                return resources;
            }
            var info = new FileInfo(path);
            if (!force && path == loadedPath && info.LastWriteTimeUtc == loadedStamp && info.Length == loadedSize) return resources;
            loadedPath = path; loadedStamp = info.LastWriteTimeUtc; loadedSize = info.Length;
            resources = new Dictionary<string, Dictionary<string, string>>();
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new JsonException("top level is not an object");
                    foreach (var res in doc.RootElement.EnumerateObject())
                    {
                        if (res.Value.ValueKind != JsonValueKind.Object) continue;
                        var attrs = new Dictionary<string, string>();
                        foreach (var a in res.Value.EnumerateObject())
                            attrs[a.Name] = a.Value.ValueKind == JsonValueKind.String ? a.Value.GetString()
                                : a.Value.ValueKind == JsonValueKind.Null ? null : a.Value.GetRawText();
                        resources[res.Name] = attrs;
                    }
                }
            }
            catch (Exception e) { Debug.LogWarning("Swrve: cannot read remote config " + path + ": " + e.Message); }
            return resources;
        }

        /// <summary>
        /// Each new manager rereads the file; the Swrve SDK fills its resources from the user
        /// resources its server sends.
        /// </summary>
        public SwrveResourceManager() { Load(true); }
    }
}
