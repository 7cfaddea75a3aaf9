// Stand-in for Unity's runtime services: Time (from the host's frame loop, so runs repeat),
// Random (seedable), Debug and Application (printed to the console), Screen, Input (set by the
// host), PlayerPrefs (kept in a file the host names; empty otherwise), SceneManager, Analytics,
// StackTraceUtility and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        /// <summary>
        /// No smoothing: this equals deltaTime, where Unity averages it over recent frames.
        /// </summary>
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float time { get; private set; }

        /// <summary>
        /// Game time summed from the host's frames, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return time; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            time += delta;
            deltaTime = delta;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
            deltaTime = 0f;
        }
    }

    public static class Random
    {
        /// <summary>
        /// Fixed seed 0, so every run draws the same numbers unless InitState is called, while
        /// Unity seeds at random on start.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // The maximum is exclusive, unless it equals the minimum.
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        // Both ends are inclusive.
        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max comes back only through float rounding, whereas
            // Unity's float Range can return max itself.
            return min + (max - min) * (float)generator.NextDouble();
        }
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        // Pauses the editor; there is no editor here.
        public static void Break()
        {
            Write(LogType.Log, "Debug.Break");
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Report(text, type);
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // The host picks the platform the game believes it runs on.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>
        /// Only logs and the program keeps running, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[Application] Quit");
        }

        /// <summary>
        /// Only logs the address, and nothing is opened.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("[OpenURL] " + url);
        }

        internal static void Report(string text, LogType type)
        {
            // The stack trace is always an empty string here, while Unity passes the trace of the
            // message.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, not those of a real window as in Unity.
        /// </summary>
        public static int width { get; } = 1080;

        public static int height { get; } = 1920;
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    // The host queues touches; each one begins in the next frame and lasts that frame.
    public static class Input
    {
        private static readonly List<Touch> queued = new List<Touch>();
        private static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static void QueueTouch(Vector2 position)
        {
            queued.Add(new Touch { position = position, phase = TouchPhase.Began });
        }

        internal static void BeginFrame()
        {
            touches = queued.ToArray();
            queued.Clear();
        }

        internal static void EndFrame()
        {
            touches = new Touch[0];
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        private static string file;

        // Where the host keeps the prefs between runs; null keeps them in memory only.
        public static string FilePath
        {
            get { return file; }
            set
            {
                file = value;
                values = file != null && File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                    : new Dictionary<string, JsonElement>();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        // Unity hands back an empty string, never null, for a missing key with a null default.
        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue ?? string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once, while Unity writes to disk only on Save or when
        /// the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    // Adding a component first adds the components it requires.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public readonly Type m_Type1;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // The scene loads at the end of the frame: every object not kept by DontDestroyOnLoad is
        // destroyed and the host's builder runs again.
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene();
        }

        public static Scene GetActiveScene()
        {
            // Always named "Game", whatever LoadScene was given.
            return new Scene { name = "Game" };
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        /// <summary>
        /// Only logs the event and reports Ok, and nothing is sent anywhere.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[Analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}
