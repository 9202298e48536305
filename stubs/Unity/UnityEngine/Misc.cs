// Stand-in for UnityEngine's runtime services (Unity engine): Time, Debug, PlayerPrefs, Input, Screen, Application, SystemInfo, attributes, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameStep;
        public static float unscaledDeltaTime => Engine.FrameStep;
        public static float time => (float)Engine.s_time;
        public static float unscaledTime => Engine.s_frame * Engine.FrameStep;
        public static float timeScale { get; set; } = 1;
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    // Log lines go to standard error, so the host's standard output stays its own.
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            if (unityLogger.logEnabled)
            {
                Console.Error.WriteLine(type == LogType.Log ? $"{message}" : $"{type}: {message}");
            }
        }
    }

    // Kept as a JSON object in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_values;

        static PlayerPrefs() => Load();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            s_values = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                foreach (var p in JsonConvert.DeserializeObject<JObject>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }).Properties())
                {
                    s_values[p.Name] = p.Value.Type == JTokenType.Integer ? p.Value.Value<int>() : (object)p.Value.ToString();
                }
            }
        }

        private static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_values, Formatting.Indented));
        }

        private static void Set(string key, object value)
        {
            s_values[key] = value;
            Write();
        }

        public static bool HasKey(string key) => s_values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s_values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            s_values.Remove(key);
            Write();
        }

        public static void DeleteAll()
        {
            s_values.Clear();
            Write();
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    // Fed by Engine.SetMouse / Engine.SetTouches; the button's down/up frames come from the change between frames.
    public static class Input
    {
        internal static (Vector2 position, bool pressed, int button)? s_nextMouse;
        internal static Touch[] s_nextTouches;
        internal static Touch[] s_touches = new Touch[0];
        private static Vector2 s_mouse;
        private static bool s_pressed;
        private static int s_button;
        private static bool s_down;
        private static bool s_up;

        public static Vector3 mousePosition => s_mouse;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Touch GetTouch(int index) => s_touches[index];
        /// <summary>
        /// Only the button from the latest mouse report is tracked, so asking about any other
        /// button gives false, whereas Unity tracks each button on its own.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == s_button && s_down;
        public static bool GetMouseButtonUp(int button) => button == s_button && s_up;

        internal static void BeginFrame()
        {
            bool was = s_pressed;
            if (s_nextMouse is var (position, pressed, button))
            {
                s_mouse = position;
                s_pressed = pressed;
                s_button = button;
                s_nextMouse = null;
            }
            s_down = s_pressed && !was;
            s_up = !s_pressed && was;
            s_touches = s_nextTouches ?? new Touch[0];
            s_nextTouches = null;
        }

        internal static void Clear()
        {
            s_nextMouse = null;
            s_nextTouches = null;
            s_touches = new Touch[0];
            s_mouse = Vector2.zero;
            s_pressed = s_down = s_up = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size of 1080 by 1920 in this stub, whereas Unity reports the real screen
        /// or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        /// <summary>
        /// Only stored in this stub, whereas in Unity setting it changes whether the device screen
        /// dims.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public enum SystemLanguage
    {
        English,
        French
    }

    public static class Application
    {
        /// <summary>
        /// Fixed answers in this stub: Android, a set identifier, never the editor and English,
        /// whereas Unity reports the running platform, app and device language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.alvevo.icecreams";
        public static bool isEditor => false;
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string dir && dir != "" ? dir :
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    // The device id is made once per data folder and kept in it.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }

    // Nothing is drawn, so a layout's space changes nothing.
    public static class GUILayout
    {
        public static void Space(float pixels)
        {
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

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    // Inspector attributes: no inspector reads them here.
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.s_scene);
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void Clear() => sceneLoaded = null;
    }
}
