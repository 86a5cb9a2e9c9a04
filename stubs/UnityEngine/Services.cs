// Stand-in for Unity's services: Time, Input, Screen, Application, PlayerPrefs (kept in a file), JsonUtility,
// Debug and its logger (lines on standard output), WaitForEndOfFrame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine {
    public static class Time {
        public const float fixedDeltaTime = 1 / 60f;
        /// <summary>
        /// The frame time is fixed at 1/60 s whatever time passes, while Unity measures each frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static int frameCount { get; private set; }

        internal static void Advance() {
            frameCount++;
        }
    }

    public enum KeyCode {
        C,
        P,
        V
    }

    public static class Input {
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>();

        /// The finger, set by the host.
        public static bool fingerDown;
        public static Vector2 fingerPosition;

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        /// The host presses a key: it is down in the next frame.
        public static void PressKey(KeyCode key) => Pressed.Add(key);

        internal static void BeginFrame() {
            Down.Clear();
            Down.UnionWith(Pressed);
            Pressed.Clear();
        }
    }

    public static class Screen {
        /// <summary>
        /// The size is fixed at 1080 by 1920; Unity reports the real screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application {
        public static string persistentDataPath {
            get {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".orb-game");
                }

                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class PlayerPrefs {
        private static Dictionary<string, JsonElement> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values =>
            _values ??= File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();

        internal static void Reload() => _values = null;

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll() {
            Values.Clear();
            Save();
        }

        /// <summary>
        /// Every set writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        private static void Set<T>(string key, T value) {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        private static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class JsonUtility {
        // Fields as Unity serializes them; objects are made without calling a constructor, as Unity does.
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver {
                Modifiers = {
                    info => {
                        if (info.Kind == JsonTypeInfoKind.Object && info.Type.GetConstructor(Type.EmptyTypes) == null && !info.Type.IsValueType) {
                            info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Public properties are written too and private fields marked SerializeField are not,
        /// unlike Unity's JsonUtility, which writes only fields, private ones only when marked.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public interface ILogger {
        void Log(object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }

    public static class Debug {
        private class Logger : ILogger {
            public void Log(object message) => Console.WriteLine($"Log: {message}");
            public void LogWarning(string tag, object message) => Console.WriteLine($"Warning: {tag}: {message}");
            public void LogError(string tag, object message) => Console.WriteLine($"Error: {tag}: {message}");
            public void LogException(Exception exception) => Console.WriteLine($"Exception: {exception}");
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
        public static void LogException(Exception exception) => unityLogger.LogException(exception);
    }

    public class WaitForEndOfFrame {
    }
}
