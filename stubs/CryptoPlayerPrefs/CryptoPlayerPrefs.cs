// Stand-in for ZKW CryptoPlayerPrefs: a working replacement that stores plainly through the engine's PlayerPrefs.
using UnityEngine;

public static class CryptoPlayerPrefs
{
    public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
    public static int GetInt(string key) => PlayerPrefs.GetInt(key, 0);
    public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    public static float GetFloat(string key) => PlayerPrefs.GetFloat(key, 0f);
    public static float GetFloat(string key, float defaultValue) => PlayerPrefs.GetFloat(key, defaultValue);
    public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
    public static string GetString(string key) => PlayerPrefs.GetString(key, "");
    public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
    public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
    public static void DeleteAll() => PlayerPrefs.DeleteAll();
    public static void Save() => PlayerPrefs.Save();
}

// The library's namespace, imported by the game; a namespace needs a type to exist in a built assembly.
namespace ZKWCryptoPlayerPrefs { public static class CryptoPlayerPrefsNamespace { } }
