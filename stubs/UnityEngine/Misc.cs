// Stand-in for the engine's attributes, small enums, ScriptableObject, devices (Handheld, Android bridge, iOS notifications) and the SceneManagement/Serialization namespaces (UnityEngine).
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum Space { World = 0, Self = 1 }
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
        public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t);
    }

    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }

    // AddComponent adds the named components first when they are missing, as the engine does.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs the call in this stub; on a phone Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate()");
    }

    // The Android Java bridge: every call is logged and answers the default value (no Java here).
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; Log("new", args ?? new object[0]); }
        protected void Log(string what, object[] args) => Debug.Log("AndroidJava " + className + "." + what + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
        public void Call(string methodName, params object[] args) => Log(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Ret<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Ret<T>(methodName); }
        public T Get<T>(string fieldName) { Log(fieldName, null); return Ret<T>(fieldName); }
        public void Set<T>(string fieldName, T val) => Log(fieldName + " =", new object[] { val });
        public T GetStatic<T>(string fieldName) { Log(fieldName, null); return Ret<T>(fieldName); }
        // A Java object asked for is a logging object too, so calls on it log instead of failing.
        T Ret<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + name) : default(T);
        public void SetStatic<T>(string fieldName, T val) => Log(fieldName + " =", new object[] { val });
        /// <summary>
        /// Releases nothing in this stub, where Unity's Dispose frees the Java object reference the
        /// wrapper holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public string oldName { get; }
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Fixed at true in this stub; Unity reports whether the scene is actually loaded.
        /// </summary>
        public bool isLoaded => true;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel };
        public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
    }
}

namespace UnityEngine.iOS
{
    public class LocalNotification
    {
        public DateTime fireDate { get; set; }
        public string alertBody { get; set; }
        public string alertAction { get; set; }
        public string soundName { get; set; }
        public int applicationIconBadgeNumber { get; set; }
        public bool hasAction { get; set; } = true;
        public System.Collections.IDictionary userInfo { get; set; }
        public static string defaultSoundName => "default";
    }

    public static class NotificationServices
    {
        /// <summary>
        /// Only logs the date and text in this stub; Unity hands the notification to iOS, which
        /// fires it at fireDate.
        /// </summary>
        public static void ScheduleLocalNotification(LocalNotification n) =>
            Debug.Log("NotificationServices.ScheduleLocalNotification: " + (n == null ? "null" : n.fireDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " \"" + n.alertBody + "\""));
        /// <summary>
        /// Only logs in this stub; Unity cancels every local notification scheduled with iOS.
        /// </summary>
        public static void CancelAllLocalNotifications() => Debug.Log("NotificationServices.CancelAllLocalNotifications");
        /// <summary>
        /// Always 0 in this stub, so scheduling never raises it; Unity returns how many local
        /// notifications are scheduled.
        /// </summary>
        public static int localNotificationCount => 0;
    }
}
