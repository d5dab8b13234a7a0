// Stand-in for the engine's Application (UnityEngine): scenes by registered name, data folder from GAME_DATA_PATH, a desktop Linux player.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_Data;
        internal static bool s_Quit;
        internal static void Configure()
        {
            var p = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            s_Data = Path.GetFullPath(string.IsNullOrEmpty(p) ? "data" : p);
            Directory.CreateDirectory(s_Data);
            s_Quit = false; targetFrameRate = -1; runInBackground = false;
        }
        public static string persistentDataPath { get { if (s_Data == null) Configure(); return s_Data; } }
        /// <summary>
        /// The cache folder is the same folder as persistentDataPath here; in Unity they are
        /// separate folders.
        /// </summary>
        public static string temporaryCachePath => persistentDataPath;
        public static string dataPath => System.AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        /// <summary>
        /// Fixed here; in Unity it is the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        public static string unityVersion => "5.3.0f1";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static string loadedLevelName => SceneLoader.LoadedName;
        public static int loadedLevel => SceneLoader.LoadedIndex;
        public static int levelCount => SceneLoader.Names.Count;
        public static bool isLoadingLevel => SceneLoader.IsLoading;
        public static void LoadLevel(string name) => SceneLoader.Request(name, -1, false, false);
        public static void LoadLevel(int index) => SceneLoader.Request(null, index, false, false);
        public static void LoadLevelAdditive(string name) => SceneLoader.Request(name, -1, true, false);
        public static void LoadLevelAdditive(int index) => SceneLoader.Request(null, index, true, false);
        public static AsyncOperation LoadLevelAsync(string name) => SceneLoader.Request(name, -1, false, true);
        public static AsyncOperation LoadLevelAsync(int index) => SceneLoader.Request(null, index, false, true);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => SceneLoader.Request(name, -1, true, true);

        /// <summary>
        /// Only logged here; Unity opens the URL with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit() { s_Quit = true; Debug.Log("Application.Quit"); }
    }
}
