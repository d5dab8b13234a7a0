// Stand-in for the engine's native player (UnityEngine): what the host and tests call to boot scenes, run frames and feed input.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> LogSink = Console.WriteLine;

        public static void RegisterScene(string name, Action build) => SceneLoader.Register(name, build);
        public static void Boot(string firstScene)
        {
            Engine.Clear();
            SceneLoader.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Caching.s_Cached.Clear();
            WWW.s_Root = null;
            Application.Configure();
            var seed = Environment.GetEnvironmentVariable("GAME_SEED");
            // Without a numeric GAME_SEED the generator is seeded with 1, so every run repeats the
            // same sequence. Unity picks a different seed at startup.
            Random.InitState(int.TryParse(seed, out int s) ? s : 1);
            PhysicsWorld.Reset();
            PlayerPrefs.Load();
            SceneLoader.LoadNow(firstScene);
        }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Engine.RunFrame(); }
        public static void MakePrefab(GameObject go)
        {
            if (go == null) return;
            go.transform.SetParent(null, true);
            go.m_PrefabRoot = true;
        }
        public static bool IsPrefab(GameObject go) => go != null && go.InPrefab;
        public static int ExceptionCount => Engine.ExceptionCount;

        public static void SetMousePosition(Vector3 screenPos) => Input.SetMouse(screenPos);
        public static void SetMouseButton(int button, bool down) => Input.SetButton(button, down);
        public static void SetTouch(TouchPhase phase, Vector2 screenPos) => Input.SetTouch(phase, screenPos);
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", typeof(bool), paused);
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null, null);
            PlayerPrefs.Save();
        }
        public static bool QuitRequested => Application.s_Quit;
        public static void LogException(Exception e) => Engine.LogException(e);
        public static void Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            if (target && m != null) Engine.Call(target, m, args);
        }
    }
}
