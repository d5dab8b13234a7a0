// Stand-in for the engine's Time (UnityEngine): fixed 1/60 s frames, scaled by timeScale, so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        internal static int s_FrameCount;
        static float s_Fixed = 1f / 60f;
        internal static void Reset() { s_FrameCount = 0; timeScale = 1f; s_Fixed = 1f / 60f; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Unity measures the real frame time; here every frame counts as 1/60 s times timeScale.
        /// </summary>
        public static float deltaTime => Engine.InFixed ? s_Fixed : (1f / 60f) * timeScale;
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime => 1f / 60f;
        public static float fixedDeltaTime { get => s_Fixed; set => s_Fixed = value > 0 ? value : s_Fixed; }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float time => (float)Engine.TimeD;
        public static float fixedTime => (float)Engine.TimeD;
        public static float unscaledTime => (float)Engine.Unscaled;
        public static float realtimeSinceStartup => (float)Engine.Unscaled;
        public static float timeSinceLevelLoad => (float)(Engine.TimeD - Engine.LevelStart);
        public static int frameCount => s_FrameCount;
    }
}
