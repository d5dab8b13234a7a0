// Stand-in for the engine's PlayerPrefs (UnityEngine): keys kept in a file in persistentDataPath, written on Save and on quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> s_Keys = new SortedDictionary<string, object>(StringComparer.Ordinal);
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>
        /// Unity's PlayerPrefs has no Load; here it clears every key, then reads the file, and a
        /// file that fails to parse only logs a warning and keeps the keys read before the failure.
        /// </summary>
        internal static void Load()
        {
            s_Keys.Clear();
            try
            {
                if (!File.Exists(FilePath)) return;
                var d = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
                foreach (var kv in d)
                {
                    if (kv.Value == null || kv.Value.Length != 2) continue;
                    var v = kv.Value[1];
                    s_Keys[kv.Key] = kv.Value[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : kv.Value[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
        }
        public static void Save()
        {
            var d = new SortedDictionary<string, string[]>(StringComparer.Ordinal);
            foreach (var kv in s_Keys)
                d[kv.Key] = kv.Value is int i ? new[] { "i", i.ToString(CultureInfo.InvariantCulture) }
                    : kv.Value is float f ? new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) } : new[] { "s", (string)kv.Value };
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void SetInt(string key, int value) => s_Keys[key] = value;
        public static void SetFloat(string key, float value) => s_Keys[key] = value;
        public static void SetString(string key, string value) => s_Keys[key] = value ?? "";
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => key != null && s_Keys.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => key != null && s_Keys.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => key != null && s_Keys.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => key != null && s_Keys.ContainsKey(key);
        public static void DeleteKey(string key) { if (key != null) s_Keys.Remove(key); }
        public static void DeleteAll() => s_Keys.Clear();
    }
}
