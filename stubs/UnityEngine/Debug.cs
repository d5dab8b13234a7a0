// Stand-in for the engine's Debug (UnityEngine): log lines go to EngineHost.LogSink.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        internal static void Write(string line)
        {
            var sink = EngineHost.LogSink;
            if (sink != null) sink(line); else Console.WriteLine(line);
        }
        static string Text(object message) => message == null ? "Null" : message.ToString();
        /// <summary>
        /// Fixed at false in this stub, unlike Unity, where it is true in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Write(Text(message));
        public static void Log(object message, Object context) => Write(Text(message));
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Engine.LogException(exception);
        public static void LogException(Exception exception, Object context) => Engine.LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        /// <summary>
        /// Empty in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }
}
