// Stand-in for SmoothMoves' BoneAnimation (2D bone animation kit): plays clips by name for their length, fires user triggers, keeps swaps.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SmoothMoves
{
    public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

    public class UserTriggerEvent
    {
        public string tag;
        public string animationName;
        public float normalizedTime;
        public UserTriggerEvent() { }
        public UserTriggerEvent(string tag) { this.tag = tag; }
    }

    [System.Serializable]
    public class BoneClip
    {
        public string name;
        public float length = 1f;
        public List<float> triggerTimes = new List<float>();
        public List<string> triggerTags = new List<string>();
    }

    public class BoneAnimation : MonoBehaviour
    {
        public const float DefaultClipLength = 1f;
        // Clip table set by the host (shared by clones of a prefab, as clip data is); unknown names play for DefaultClipLength.
        public List<BoneClip> clips = new List<BoneClip>();

        // Per-instance runtime state, kept outside the component's fields so a clone never shares it with its original.
        class State
        {
            public string clip; public float time; public bool firstStep;
            public readonly Queue<string> queue = new Queue<string>();
            public UserTriggerDelegate triggers;
            public readonly Dictionary<string, string> textures = new Dictionary<string, string>();
            public readonly Dictionary<string, string> boneTextures = new Dictionary<string, string>();
            public readonly Dictionary<string, bool> hidden = new Dictionary<string, bool>();
            public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
            public readonly Dictionary<Material, Material> materials = new Dictionary<Material, Material>();
        }
        static readonly ConditionalWeakTable<BoneAnimation, State> states = new ConditionalWeakTable<BoneAnimation, State>();
        State S => states.GetValue(this, _ => new State());

        public void SetClip(string name, float length, params (float time, string tag)[] triggers)
        {
            if (clips == null) clips = new List<BoneClip>();
            clips.RemoveAll(c => c.name == name);
            var clip = new BoneClip { name = name, length = length };
            foreach (var t in triggers) { clip.triggerTimes.Add(t.time); clip.triggerTags.Add(t.tag); }
            clips.Add(clip);
        }

        BoneClip Find(string name)
        {
            if (clips != null) foreach (var c in clips) if (c.name == name) return c;
            return null;
        }

        public int GetAnimationClipIndex(string clipName)
        {
            if (clips == null) clips = new List<BoneClip>();
            if (clips.Count == 0 && !string.IsNullOrEmpty(clipName)) return 0; // no table defined: every name is a clip
            for (int i = 0; i < clips.Count; i++) if (clips[i].name == clipName) return i;
            return -1;
        }

        public bool isPlaying => S.clip != null;
        public bool IsPlaying(string clipName) => S.clip != null && S.clip == clipName;
        public string CurrentClip => S.clip;

        public void Play(string clipName) => Play(clipName, PlayMode.StopSameLayer);
        public void Play(string clipName, PlayMode mode)
        {
            var s = S; s.queue.Clear(); Begin(s, clipName);
        }
        public void CrossFade(string clipName) => Play(clipName);
        /// <summary>
        /// The fade length is ignored and the clip starts at once, where SmoothMoves blends from
        /// the playing clip over that time.
        /// </summary>
        public void CrossFade(string clipName, float fadeLength) => Play(clipName);
        public void PlayQueued(string clipName)
        {
            var s = S;
            if (s.clip == null) Begin(s, clipName); else s.queue.Enqueue(clipName);
        }
        public void Stop() { var s = S; s.clip = null; s.queue.Clear(); }
        public void Stop(string clipName) { var s = S; if (s.clip == clipName) { s.clip = null; s.queue.Clear(); } }

        static void Begin(State s, string clipName) { s.clip = clipName; s.time = 0f; s.firstStep = true; }

        public void RegisterUserTriggerDelegate(UserTriggerDelegate d) => S.triggers += d;
        public void UnregisterUserTriggerDelegate(UserTriggerDelegate d) => S.triggers -= d;

        void Update()
        {
            var s = S;
            if (s.clip == null) return;
            string name = s.clip;
            var clip = Find(name);
            float length = clip != null ? clip.length : DefaultClipLength;
            float prev = s.time, now = prev + Time.deltaTime;
            bool first = s.firstStep; s.firstStep = false;
            s.time = now;
            if (clip != null && s.triggers != null)
                for (int i = 0; i < clip.triggerTimes.Count; i++)
                {
                    float t = clip.triggerTimes[i];
                    bool passed = (t > prev || (first && t <= prev)) && (t <= now || now >= length);
                    if (!passed) continue;
                    var ev = new UserTriggerEvent(clip.triggerTags[i]) { animationName = name, normalizedTime = length > 0 ? t / length : 0 };
                    foreach (UserTriggerDelegate d in s.triggers.GetInvocationList())
                    {
                        try { d(ev); } catch (System.Exception e) { EngineHost.LogException(e); }
                    }
                    if (s.clip != name || s.time != now) return; // a handler started another clip
                }
            if (now >= length)
            {
                s.clip = null;
                if (s.queue.Count > 0) Begin(s, s.queue.Dequeue());
            }
        }

        public void SwapTexture(string originalAtlas, string originalTexture, string newAtlas, string newTexture)
            => S.textures[originalAtlas + "/" + originalTexture] = newAtlas + "/" + newTexture;
        public void RestoreTexture(string originalAtlas, string originalTexture) => S.textures.Remove(originalAtlas + "/" + originalTexture);
        public string GetSwappedTexture(string atlas, string texture) => S.textures.TryGetValue(atlas + "/" + texture, out var v) ? v : null;

        public void SwapBoneTexture(string boneName, string originalAtlas, string originalTexture, string newAtlas, string newTexture)
            => S.boneTextures[boneName] = newAtlas + "/" + newTexture;
        public void RestoreBoneTexture(string boneName) => S.boneTextures.Remove(boneName);
        public string GetBoneTexture(string boneName) => S.boneTextures.TryGetValue(boneName, out var v) ? v : null;

        public void HideBone(string boneName, bool hide) => S.hidden[boneName] = hide;
        public bool IsBoneHidden(string boneName) => S.hidden.TryGetValue(boneName, out var h) && h;

        public void SetBoneColor(string boneName, Color color) => SetBoneColor(boneName, color, 1f);
        public void SetBoneColor(string boneName, Color color, float blendWeight) => S.colors[boneName] = color;
        public Color GetBoneColor(string boneName) => S.colors.TryGetValue(boneName, out var c) ? c : Color.white;

        public void SwapMaterial(Material originalMaterial, Material newMaterial)
        {
            if (originalMaterial != null) S.materials[originalMaterial] = newMaterial;
        }
        public Material GetSwappedMaterial(Material m) => m != null && S.materials.TryGetValue(m, out var v) ? v : null;

        public Transform GetBoneTransform(string boneName)
        {
            var found = FindDeep(transform, boneName);
            if (found != null) return found;
            var go = new GameObject(boneName);
            go.transform.SetParent(transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            return go.transform;
        }

        static Transform FindDeep(Transform t, string name)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                if (c.name == name) return c;
                var d = FindDeep(c, name);
                if (d != null) return d;
            }
            return null;
        }
    }
}

namespace SmoothMoves.Internal { public static class InternalNamespace { } }
