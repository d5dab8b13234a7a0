// Stand-in for the engine's rendering side (UnityEngine): renderers, materials, shaders, sprites, textures (blank PNG), particles, animations, gizmos. Nothing is drawn; values are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> cache = new Dictionary<string, Shader>();
        public Shader() { }
        /// <summary>
        /// Any non-null name gives a shader, created and cached on first request, unlike Unity,
        /// which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!cache.TryGetValue(name, out var s) || s == null) { s = new Shader { name = name }; cache[name] = s; }
            return s;
        }
        /// <summary>
        /// The ID is the string's hash code, so two names can share an ID, unlike Unity, which
        /// gives each property name its own ID.
        /// </summary>
        public static int PropertyToID(string name) => name == null ? 0 : name.GetHashCode();
        /// <summary>
        /// Fixed at 2000 for every shader here, whereas Unity reports the queue the shader itself
        /// declares.
        /// </summary>
        public int renderQueue => 2000;
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>(); int m_OwnId;
        Dictionary<string, object> props { get { if (m_OwnId != GetInstanceID()) { m_OwnId = GetInstanceID(); m_Props = new Dictionary<string, object>(m_Props); } return m_Props; } }
        public Material() { shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        T Get<T>(string n, T d) => n != null && props.TryGetValue(n, out var v) && v is T t ? t : d;
        void Set(string n, object v) { if (n != null) props[n] = v; }
        public bool HasProperty(string n) => n != null && props.ContainsKey(n);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public void SetColor(string n, Color c) => Set(n, c);
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetFloat(string n, float f) => Set(n, f);
        public float GetFloat(string n) => Get(n, 0f);
        public void SetInt(string n, int i) => Set(n, (float)i);
        public int GetInt(string n) => (int)Get(n, 0f);
        public void SetVector(string n, Vector4 v) => Set(n, v);
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture t) => Set(n, t);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetTextureOffset(string n, Vector2 v) => Set(n + "_ST_offset", v);
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST_offset", Vector2.zero);
        public void SetTextureScale(string n, Vector2 v) => Set(n + "_ST_scale", v);
        public Vector2 GetTextureScale(string n) => Get(n + "_ST_scale", Vector2.one);
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        internal int w = 2, h = 2;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = Math.Max(1, width); h = Math.Max(1, height); this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>
        /// A new texture is made on each access and its pixels read back as black, unlike Unity,
        /// which returns a shared texture filled with white.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };
        /// <summary>
        /// Pixel reads and writes keep no data in this stub, so GetPixel always gives black and
        /// GetPixels gives an array of all-zero colors sized width times height, whereas Unity
        /// stores and returns the pixels.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool Resize(int width, int height) { w = width; h = height; return true; }
        public Color GetPixel(int x, int y) => Color.black;
        public void SetPixel(int x, int y, Color c) { }
        public Color[] GetPixels() => new Color[w * h];
        public void SetPixels(Color[] c) { }
        /// <summary>
        /// Only the PNG signature's first two bytes and the IHDR width and height are read; no
        /// pixels are decoded, and JPEG data returns false, while Unity decodes both formats into
        /// pixels.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
            w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
        /// <summary>
        /// RGB24 and RGB565 textures give an opaque black RGB image; every other format gives a
        /// fully transparent RGBA image of the same size.
        /// </summary>
        public byte[] EncodeToPNG() => Png.Blank(w, h, format == TextureFormat.RGB24 || format == TextureFormat.RGB565);
    }

    // A minimal PNG writer: a blank (black, or transparent) image of the given size.
    static class Png
    {
        static uint[] table;
        static uint Crc(byte[] b, int off, int len)
        {
            if (table == null) { table = new uint[256]; for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; table[n] = c; } }
            uint r = 0xFFFFFFFFu; for (int i = off; i < off + len; i++) r = table[(r ^ b[i]) & 0xFF] ^ (r >> 8);
            return r ^ 0xFFFFFFFFu;
        }
        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, buf, 4, data.Length);
            BE(s, (uint)data.Length); s.Write(buf, 0, buf.Length); BE(s, Crc(buf, 0, buf.Length));
        }
        internal static byte[] Blank(int w, int h, bool rgb)
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new MemoryStream(); BE(ihdr, (uint)w); BE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, (byte)(rgb ? 2 : 6), 0, 0, 0 }, 0, 5);
            Chunk(ms, "IHDR", ihdr.ToArray());
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * (rgb ? 3 : 4)];
                for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
            }
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Nothing is allocated: Create and IsCreated always report true, and GetTemporary always
        /// builds a new texture that ReleaseTemporary never pools, unlike Unity's temporary pool.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) => new RenderTexture(width, height, depth);
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Rect rect { get; internal set; } = new Rect(0, 0, 100, 100);
        public Rect textureRect => rect;
        public Vector2 pivot { get; internal set; } = new Vector2(50, 50);
        public float pixelsPerUnit { get; internal set; } = 100f;
        public Texture2D texture { get; internal set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class Renderer : Component
    {
        bool m_Enabled = true; Material[] m_Mats = new Material[0]; bool m_Instanced; int m_OwnId;
        Material[] m_Materials { get { if (m_OwnId != GetInstanceID()) { m_OwnId = GetInstanceID(); m_Mats = (Material[])m_Mats.Clone(); m_Instanced = false; } return m_Mats; } set { m_OwnId = GetInstanceID(); m_Mats = value; } }
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Unity's isVisible is true only while some camera renders the object; here it means
        /// enabled and active in the hierarchy.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { m_Materials = new[] { value }; m_Instanced = false; } }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = value ?? new Material[0]; m_Instanced = false; } }
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null) { m_Materials = new[] { new Material(Shader.Find("Standard")) }; m_Instanced = true; }
                else if (!m_Instanced) { var a = m_Materials; for (int i = 0; i < a.Length; i++) if (a[i] != null) a[i] = new Material(a[i]) { name = a[i].name + " (Instance)" }; m_Instanced = true; }
                return m_Materials[0];
            }
            set { m_Materials = new[] { value }; m_Instanced = true; }
        }
        public Material[] materials { get { var m = material; return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; m_Instanced = true; } }
        /// <summary>
        /// Every renderer but SpriteRenderer uses a unit cube centred on its transform, unlike
        /// Unity, which takes a MeshRenderer's bounds from its mesh; for example a scale of (2, 1,
        /// 1) with no rotation gives world size (2, 1, 1).
        /// </summary>
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds; var t = transform; Vector3 s = t.lossyScale; Quaternion q = t.rotation;
                Vector3 e = Vector3.Scale(lb.extents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                Vector3 a = q * new Vector3(e.x, 0, 0), b = q * new Vector3(0, e.y, 0), c = q * new Vector3(0, 0, e.z);
                Vector3 we = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
                return new Bounds(t.TransformPoint(lb.center), we * 2f);
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        protected override Bounds LocalBounds => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_P = new Vector3[2]; int m_OwnId;
        ref Vector3[] m_Pos { get { if (m_OwnId != GetInstanceID()) { m_OwnId = GetInstanceID(); m_P = (Vector3[])m_P.Clone(); } return ref m_P; } }
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get => m_Pos.Length; set => Array.Resize(ref m_Pos, Math.Max(0, value)); }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 p) { if (index >= 0 && index < m_Pos.Length) m_Pos[index] = p; else Debug.LogError("LineRenderer.SetPosition index out of bounds!"); }
        public Vector3 GetPosition(int index) => index >= 0 && index < m_Pos.Length ? m_Pos[index] : Vector3.zero;
        public void SetPositions(Vector3[] p) { if (p == null) return; if (p.Length > m_Pos.Length) positionCount = p.Length; Array.Copy(p, m_Pos, p.Length); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
        public void Clear() { }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    public static class ParticlePhysicsExtensions
    {
        internal static int hits; internal static Vector3 hitAt; // the particles of the collision being reported (physics step)
        public static int GetSafeCollisionEventSize(this ParticleSystem ps) => hits;
        /// <summary>
        /// Each reported event has the same intersection point and a velocity of the system's
        /// forward times startSpeed, with a zero normal and no collider component, whereas Unity
        /// fills each event from its own particle.
        /// </summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, ParticleCollisionEvent[] events)
        {
            int n = Math.Min(hits, events == null ? 0 : events.Length);
            for (int i = 0; i < n; i++) events[i] = new ParticleCollisionEvent { intersection = hitAt, velocity = ps.transform.forward * ps.startSpeed };
            return n;
        }
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> events)
        {
            events?.Clear();
            for (int i = 0; i < hits && events != null; i++) events.Add(new ParticleCollisionEvent { intersection = hitAt, velocity = ps.transform.forward * ps.startSpeed });
            return events == null ? 0 : hits;
        }
    }

    // Plays for duration (looping until stopped); particles live startLifetime after emission ends. Play state is kept outside
    // the component's fields, so a clone starts fresh (playOnAwake starts it at its first query).
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        class State { public float start = float.NaN, stop = float.NaN; public bool paused, explicitStop; }
        static readonly ConditionalWeakTable<ParticleSystem, State> states = new ConditionalWeakTable<ParticleSystem, State>();
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startDelay { get; set; }
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        /// <summary>
        /// No particles are simulated, so the count is 1 while playing with emission on and 0
        /// otherwise, unlike Unity's real live-particle count.
        /// </summary>
        public int particleCount => isPlaying && enableEmission ? 1 : 0;

        State S
        {
            get
            {
                var s = states.GetValue(this, _ => new State());
                if (float.IsNaN(s.start) && !s.explicitStop && playOnAwake) s.start = Time.time;
                return s;
            }
        }
        float Now => Time.time;
        public float time { get { var s = S; return float.IsNaN(s.start) ? 0 : loop ? (Now - s.start) % Math.Max(duration, 1e-4f) : Math.Min(Now - s.start, duration); } }
        public bool isPlaying { get { var s = S; return !float.IsNaN(s.start) && float.IsNaN(s.stop) && !s.paused && (loop || Now - s.start < duration); } }
        public bool isPaused => S.paused;
        public bool isStopped => !isPlaying && !isPaused;
        bool AliveSelf
        {
            get
            {
                var s = S; if (float.IsNaN(s.start)) return false; if (s.paused) return true;
                float end = !float.IsNaN(s.stop) ? s.stop : loop ? float.PositiveInfinity : s.start + duration;
                return Now < end + startLifetime;
            }
        }
        IEnumerable<ParticleSystem> Systems(bool withChildren) { if (!withChildren) return new[] { this }; return GetComponentsInChildren<ParticleSystem>(); }
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { var s = p.S; if (s.paused) s.paused = false; else if (!p.isPlaying) { s.start = Time.time; s.stop = float.NaN; } } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) { var s = p.S; s.explicitStop = true; s.paused = false; if (!float.IsNaN(s.start) && float.IsNaN(s.stop)) s.stop = Math.Min(Time.time, p.loop ? Time.time : s.start + p.duration); } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.isPlaying) p.S.paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Systems(withChildren)) { var s = p.S; if (!float.IsNaN(s.stop)) s.stop = Time.time - p.startLifetime - 1; } }
        /// <summary>
        /// Emit and Simulate do nothing here; in Unity they spawn particles and advance the
        /// simulation.
        /// </summary>
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.AliveSelf) return true; return false; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public class AnimationState
    {
        internal float start = float.NaN; internal bool playing;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float length => clip != null ? clip.length : 1f;
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get => playing; set { if (value && !playing) { playing = true; start = Time.time; } else if (!value) playing = false; } }
        public float time
        {
            get => float.IsNaN(start) ? 0 : (Time.time - start) * speed;
            set { start = Time.time - (speed != 0 ? value / speed : 0); }
        }
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
        internal bool Running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || (clip != null && wrapMode == WrapMode.Default && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong)) || Math.Abs(time) < length);
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_S = new List<AnimationState>(); int m_OwnId;
        List<AnimationState> m_States
        {
            get
            {
                if (m_OwnId == GetInstanceID()) return m_S;
                m_OwnId = GetInstanceID(); var l = new List<AnimationState>();
                foreach (var s in m_S) l.Add(new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer, weight = s.weight });
                return m_S = l;
            }
        }
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        AnimationState State(string name, bool create)
        {
            foreach (var s in m_States) if (s.name == name) return s;
            if (!create) return null;
            var st = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null, wrapMode = wrapMode };
            m_States.Add(st); return st;
        }
        public AnimationState this[string name] => State(name, true);
        public void AddClip(AnimationClip c, string newName) { if (c == null) return; var s = State(newName, true); s.clip = c; }
        public AnimationClip GetClip(string name) => State(name, false)?.clip;
        public void RemoveClip(string name) { m_States.RemoveAll(s => s.name == name); }
        public int GetClipCount() => m_States.Count;
        public bool isPlaying { get { foreach (var s in m_States) if (s.Running) return true; return false; } }
        public bool IsPlaying(string name) { var s = State(name, false); return s != null && s.Running; }
        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => Play(clip != null ? clip.name : (m_States.Count > 0 ? m_States[0].name : "Default"), mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var st = State(animation, true);
            foreach (var s in m_States) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.playing = false;
            st.playing = true; st.start = Time.time;
            return true;
        }
        /// <summary>
        /// The fade length is ignored and the clip starts at once, with no blending as in Unity.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
        /// <summary>
        /// The queue mode is ignored: the clip plays immediately instead of waiting for the others
        /// to finish as in Unity.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); return State(animation, false); }
        public void Stop() { foreach (var s in m_States) s.playing = false; }
        public void Stop(string name) { var s = State(name, false); if (s != null) s.playing = false; }
        public void Rewind() { foreach (var s in m_States) s.time = 0; }
        public void Rewind(string name) { var s = State(name, false); if (s != null) s.time = 0; }
        public void Sample() { }
        public IEnumerator GetEnumerator() => m_States.GetEnumerator();
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> m_P = new Dictionary<string, object>(); int m_OwnId;
        Dictionary<string, object> m_Params { get { if (m_OwnId != GetInstanceID()) { m_OwnId = GetInstanceID(); m_P = new Dictionary<string, object>(m_P); } return m_P; } }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        internal string currentState; internal float stateStart;
        /// <summary>
        /// Each character is folded in as h times 31 plus the character code, so the hash values
        /// differ from the ones Unity's StringToHash gives for the same name.
        /// </summary>
        public static int StringToHash(string name) { int h = 0; if (name != null) foreach (char c in name) h = h * 31 + c; return h; }
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        /// <summary>
        /// The normalized time is subtracted as seconds, not scaled by the state's length as in
        /// Unity; the infinity passed by the shorter overloads counts as zero.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; stateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0 : normalizedTime); }
        /// <summary>
        /// The transition duration is ignored and the state starts at time zero at once, without
        /// Unity's blend.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) => Play(stateName, layer, 0);
        public void SetTrigger(string name) => m_Params[name] = true;
        public void ResetTrigger(string name) => m_Params.Remove(name);
        public void SetBool(string name, bool v) => m_Params[name] = v;
        public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float v) => m_Params[name] = v;
        public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int v) => m_Params[name] = v;
        public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void Rebind() { m_Params.Clear(); currentState = null; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}
