// Stand-in for the common ObjectPool extension-method script: per-prefab pools of inactive copies, Spawn and Recycle.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
    static readonly Dictionary<GameObject, GameObject> owner = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance); // pooled copy -> its prefab

    public static void CreatePool(this GameObject prefab) => CreatePool(prefab, 0);
    public static void CreatePool(this GameObject prefab, int initialPoolSize)
    {
        if (prefab == null) return;
        Prune();
        if (!pools.TryGetValue(prefab, out var list)) pools[prefab] = list = new List<GameObject>();
        while (list.Count < initialPoolSize)
        {
            var go = (GameObject)Object.Instantiate(prefab);
            go.SetActive(false);
            list.Add(go);
            owner[go] = prefab;
        }
    }
    public static void CreatePool<T>(this T prefab) where T : Component => CreatePool(prefab.gameObject, 0);
    public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component => CreatePool(prefab.gameObject, initialPoolSize);

    // Position and rotation are world values; without them the copy takes the prefab's local ones under its new parent.
    static GameObject SpawnCore(GameObject prefab, Transform parent, Vector3? position, Quaternion? rotation)
    {
        Prune();
        GameObject go = null;
        if (pools.TryGetValue(prefab, out var list))
        {
            while (go == null && list.Count > 0) { go = list[list.Count - 1]; list.RemoveAt(list.Count - 1); }
            if (go == null) go = (GameObject)Object.Instantiate(prefab);
            owner[go] = prefab;
        }
        else go = (GameObject)Object.Instantiate(prefab);
        var t = go.transform;
        t.SetParent(parent);
        if (position.HasValue) t.position = position.Value; else t.localPosition = prefab.transform.localPosition;
        if (rotation.HasValue) t.rotation = rotation.Value; else t.localRotation = prefab.transform.localRotation;
        go.SetActive(true);
        return go;
    }
    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) => SpawnCore(prefab, parent, position, rotation);
    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position) => SpawnCore(prefab, parent, position, null);
    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) => SpawnCore(prefab, null, position, rotation);
    public static GameObject Spawn(this GameObject prefab, Vector3 position) => SpawnCore(prefab, null, position, null);
    public static GameObject Spawn(this GameObject prefab, Transform parent) => SpawnCore(prefab, parent, null, null);
    public static GameObject Spawn(this GameObject prefab) => SpawnCore(prefab, null, null, null);

    public static T Spawn<T>(this T prefab, Transform parent, Vector3 position, Quaternion rotation) where T : Component
        => Spawn(prefab.gameObject, parent, position, rotation).GetComponent<T>();
    public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component => SpawnCore(prefab.gameObject, parent, position, null).GetComponent<T>();
    public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component => SpawnCore(prefab.gameObject, null, position, rotation).GetComponent<T>();
    public static T Spawn<T>(this T prefab, Vector3 position) where T : Component => SpawnCore(prefab.gameObject, null, position, null).GetComponent<T>();
    public static T Spawn<T>(this T prefab, Transform parent) where T : Component => SpawnCore(prefab.gameObject, parent, null, null).GetComponent<T>();
    public static T Spawn<T>(this T prefab) where T : Component => SpawnCore(prefab.gameObject, null, null, null).GetComponent<T>();

    public static void Recycle(this GameObject obj)
    {
        if (obj == null) return;
        if (owner.TryGetValue(obj, out var prefab) && prefab != null && pools.TryGetValue(prefab, out var list))
        {
            obj.SetActive(false);
            if (!list.Contains(obj)) list.Add(obj);
        }
        else
        {
            owner.Remove(obj);
            Object.Destroy(obj);
        }
    }
    public static void Recycle<T>(this T obj) where T : Component { if (obj != null) Recycle(obj.gameObject); }

    public static bool IsPooled(GameObject prefab) => prefab != null && pools.ContainsKey(prefab);
    public static int CountPooled(GameObject prefab) => prefab != null && pools.TryGetValue(prefab, out var l) ? l.Count : 0;

    // Drops entries whose objects were destroyed (e.g. by a scene change); a fresh world starts with no pools.
    static void Prune()
    {
        var dead = new List<GameObject>();
        foreach (var kv in pools) { if (kv.Key == null) dead.Add(kv.Key); else kv.Value.RemoveAll(g => g == null); }
        foreach (var k in dead) pools.Remove(k);
        dead.Clear();
        foreach (var kv in owner) if (kv.Key == null || kv.Value == null) dead.Add(kv.Key);
        foreach (var k in dead) owner.Remove(k);
    }
}
