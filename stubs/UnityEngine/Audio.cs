// Stand-in for the engine's audio (UnityEngine): clips keep their samples, sources keep their values and play for the clip's length, the microphone records a plain tone.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioClip : Object
    {
        float[] m_Data; int m_Samples = 44100, m_Channels = 1, m_Frequency = 44100;
        public AudioClip() { }
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;
        [Obsolete("The _3D argument of AudioClip is deprecated.")]
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) => Create(name, lengthSamples, channels, frequency, stream);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: lengthSamples, channels and frequency must be positive");
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }
        float[] Data => m_Data ?? (m_Data = new float[(long)m_Samples * m_Channels]);
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null) return false;
            var d = Data; long start = (long)offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++) data[i] = d.Length == 0 ? 0 : d[(start + i) % d.Length];
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null) return false;
            var d = Data; long start = (long)offsetSamples * m_Channels;
            for (int i = 0; i < data.Length && d.Length > 0; i++) d[(start + i) % d.Length] = data[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        float m_S = float.NaN, m_PausedAt = float.NaN; int m_OwnId;
        ref float m_Start { get { if (m_OwnId != GetInstanceID()) { m_OwnId = GetInstanceID(); m_S = float.NaN; m_PausedAt = float.NaN; } return ref m_S; } }
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool mute { get; set; }
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public bool ignoreListenerPause { get; set; }
        float Len => clip == null ? 0f : clip.length / Math.Max(Math.Abs(pitch), 1e-3f);
        public bool isPlaying => clip != null && !float.IsNaN(m_Start) && float.IsNaN(m_PausedAt) && (loop || Time.time - m_Start < Len);
        public float time
        {
            get { if (float.IsNaN(m_Start) || clip == null) return 0f; float t = (float.IsNaN(m_PausedAt) ? Time.time : m_PausedAt) - m_Start; return (loop && Len > 0 ? t % Len : Math.Min(t, Len)) * Math.Abs(pitch); }
            set { m_Start = (float.IsNaN(m_PausedAt) ? Time.time : m_PausedAt) - value / Math.Max(Math.Abs(pitch), 1e-3f); }
        }
        public int timeSamples { get => clip == null ? 0 : (int)(time * clip.frequency); set => time = clip == null ? 0 : (float)value / clip.frequency; }
        public void Play() { m_Start = Time.time; m_PausedAt = float.NaN; }
        /// <summary>
        /// The delay is ignored and playback starts at once, unlike Unity, which waits that many
        /// samples at 44.1 kHz.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { m_Start = Time.time + delay; m_PausedAt = float.NaN; }
        public void Stop() { m_Start = float.NaN; m_PausedAt = float.NaN; }
        public void Pause() { if (isPlaying) m_PausedAt = Time.time; }
        public void UnPause() { if (!float.IsNaN(m_PausedAt)) { m_Start += Time.time - m_PausedAt; m_PausedAt = float.NaN; } }
        /// <summary>
        /// Does nothing here; Unity plays the clip once over whatever the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        /// <summary>
        /// Does nothing here; Unity creates a temporary source at the position that plays the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public static class Microphone
    {
        static AudioClip s_Clip; static float s_Start; static bool s_Loop, s_On;
        /// <summary>
        /// One fixed device is listed here, whatever is attached; Unity lists the real devices.
        /// </summary>
        public static string[] devices => new[] { "Built-in Microphone" };
        /// <summary>
        /// The device name is ignored, and no real input is read into the clip; Unity records from
        /// the named device.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            s_Clip = AudioClip.Create("Microphone", Math.Max(1, lengthSec * frequency), 1, Math.Max(1, frequency), false);
            s_Start = Time.time; s_Loop = loop; s_On = true;
            return s_Clip;
        }
        public static void End(string deviceName) { if (IsRecording(deviceName)) Record((Time.time - s_Start) * s_Clip.frequency); s_On = false; }
        public static bool IsRecording(string deviceName)
        {
            if (s_On && !s_Loop && s_Clip != null && Time.time - s_Start >= s_Clip.length) { s_On = false; Record(s_Clip.samples); }
            return s_On;
        }
        // What was said: a 440 Hz tone over the samples recorded so far.
        static void Record(double samples)
        {
            var d = new float[(int)Math.Min(samples, s_Clip.samples)];
            for (int i = 0; i < d.Length; i++) d[i] = 0.5f * (float)Math.Sin(2 * Math.PI * 440 * i / s_Clip.frequency);
            s_Clip.SetData(d, 0);
        }
        public static int GetPosition(string deviceName)
        {
            if (!IsRecording(deviceName)) return 0;
            long p = (long)((Time.time - s_Start) * s_Clip.frequency);
            return (int)(p % s_Clip.samples);
        }
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
        internal static void Reset() { s_Clip = null; s_On = false; }
    }

    static class AudioStatics
    {
        internal static void Reset()
        {
            AudioListener.volume = 1f; AudioListener.pause = false; Microphone.Reset(); RenderTexture.active = null;
        }
    }
}
