// Stands in for Unity's runtime statics: Application, Time, Debug, Screen, Input, SystemInfo, PlayerPrefs and their enums.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
        LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27,
        tvOS = 31, Switch = 32, Stadia = 34, CloudRendering = 35, PS5 = 38
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    // The player's options (set by stubs/Player from its command line).
    public static class HostOptions
    {
        public static string User;
        public static string Server;
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string dataPath;
        /// <summary>
        /// Settable here and defaulting to Android, which also drives isMobilePlatform, deviceType
        /// and operatingSystem. In Unity it is read-only and set by the running build.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused = true;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version = "1.0.0";
        public static string buildGUID = "00000000000000000000000000000000";
        public static string identifier = "com.pelsara.mirage";
        public static string productName = "Mirage";
        public static string companyName = "Pelsara";
        public static string unityVersion = "2019.4.0f1";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static bool QuitRequested { get; private set; }
        public static readonly List<string> OpenedUrls = new List<string>();
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static string persistentDataPath
        {
            // The first read creates a new uniquely named folder under the system temp path. Each
            // process therefore starts with empty storage unless a path is set, unlike Unity's
            // fixed per-product folder.
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            // Unity has no setter. Here it creates the folder, and PlayerPrefs reloads from the
            // new path on its next access.
            set
            {
                dataPath = value;
                if (value != null) Directory.CreateDirectory(value);
            }
        }

        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }

        public static void Quit() { Quit(0); }

        /// <summary>
        /// Does not exit the process as Unity does, and exitCode is ignored. The first call only
        /// sets QuitRequested and raises quitting; later calls do nothing.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (QuitRequested) return;
            QuitRequested = true;
            quitting?.Invoke();
        }

        /// <summary>
        /// Records and logs the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            lock (OpenedUrls) OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        internal static void Reset()
        {
            QuitRequested = false;
            isFocused = true;
            lock (OpenedUrls) OpenedUrls.Clear();
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame = -1;
        private static double startOffset;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// timeSinceLevelLoad, fixedTime and smoothDeltaTime just mirror time or deltaTime. Unity
        /// resets the first on scene load, steps the second by fixedDeltaTime and smooths the
        /// third.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float realtimeSinceStartup { get { return (float)(clock.Elapsed.TotalSeconds - startOffset); } }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float maximumDeltaTime = 0.3333333f;
        public static float smoothDeltaTime { get { return deltaTime; } }

        internal static void Advance()
        {
            double now = clock.Elapsed.TotalSeconds;
            double real = lastFrame < 0 ? fixedDeltaTime : now - lastFrame;
            lastFrame = now;
            unscaledDeltaTime = (float)Math.Min(real, maximumDeltaTime);
            unscaledTime += unscaledDeltaTime;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            startOffset = clock.Elapsed.TotalSeconds;
            lastFrame = -1;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static partial class Debug
    {
        private static readonly object gate = new object();
        public static bool isDebugBuild;

        private static void Write(LogType type, string text)
        {
            string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Log ? "" : "Error: ";
            lock (gate) Console.Out.WriteLine(prefix + text);
            // Subscribers always get an empty stack trace, unlike Unity, which passes the trace.
            Application.RaiseLog(text, "", type);
        }

        private static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Str(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message)); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    public static partial class Screen
    {
        /// <summary>
        /// width, height and dpi are plain fields here. Unity's are read-only and report the real
        /// display.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 160f;
        public static bool fullScreen = true;
        public static ScreenOrientation orientation = ScreenOrientation.Landscape;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// A fixed list of three 60 Hz modes, not the display's real ones.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
        public float radius { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Fixed readings: attitude never rotates and gravity always points straight down.
        /// </summary>
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 gravity { get { return new Vector3(0f, -1f, 0f); } }
    }

    public static partial class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        private static readonly object gate = new object();
        public static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;
        public static readonly Gyroscope gyro = new Gyroscope();
        public static bool multiTouchEnabled = true;

        /// <summary>
        /// Not a Unity API. The key reads as down and held for the current frame; EndFrame then
        /// releases it, so GetKeyUp is true through the following frame.
        /// </summary>
        public static void SimulateKeyDown(KeyCode key)
        {
            lock (gate) { down.Add(key); held.Add(key); releaseNext.Add(key); }
        }

        public static bool GetKeyDown(KeyCode key) { lock (gate) return down.Contains(key); }
        public static bool GetKey(KeyCode key) { lock (gate) return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { lock (gate) return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Only "Fire1" is known, mapped to the left mouse button, and other names give false.
        /// Unity throws for a button not set up in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && GetKey(KeyCode.Mouse0); }
        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetKeyDown(KeyCode.Mouse0); }
        /// <summary>
        /// Always 0 for any name. Unity reads the configured axis and throws for an undefined one.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static bool anyKeyDown { get { lock (gate) return down.Count > 0; } }
        public static bool anyKey { get { lock (gate) return held.Count > 0; } }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void EndFrame()
        {
            lock (gate)
            {
                up.Clear();
                foreach (KeyCode k in releaseNext) { held.Remove(k); up.Add(k); }
                releaseNext.Clear();
                down.Clear();
            }
        }

        internal static void Reset()
        {
            lock (gate) { down.Clear(); held.Clear(); up.Clear(); releaseNext.Clear(); }
            touches.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed values rather than the device's. The identifier is built from HostOptions.User,
        /// falling back to guest.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "headless-" + (HostOptions.User ?? "guest"); } }
        public static string deviceModel { get { return "Headless"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return Application.isMobilePlatform ? DeviceType.Handheld : DeviceType.Desktop; } }
        public static string operatingSystem { get { return (Application.platform == RuntimePlatform.Android ? "Android OS " : Application.platform == RuntimePlatform.IPhonePlayer ? "iOS " : "") + Environment.OSVersion; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        /// <summary>
        /// Entries are stored as a JSON file under persistentDataPath, each tagged with its type.
        /// The cache is reread whenever that path changes.
        /// </summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            JsonElement v = p.Value.GetProperty("v");
                            switch (p.Value.GetProperty("t").GetString())
                            {
                                case "int": values[p.Name] = v.GetInt32(); break;
                                case "float": values[p.Name] = v.GetSingle(); break;
                                default: values[p.Name] = v.GetString(); break;
                            }
                        }
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            // Every change rewrites the whole file at once, whereas Unity writes only on Save or
            // on quit.
            lock (FilePathLock) { Values[key] = value; Save(); }
        }

        private static readonly object FilePathLock = new object();

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { lock (FilePathLock) return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { lock (FilePathLock) return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (FilePathLock) return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { lock (FilePathLock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (FilePathLock) { Values.Remove(key); Save(); } }
        public static void DeleteAll() { lock (FilePathLock) { Values.Clear(); Save(); } }

        public static void Save()
        {
            lock (FilePathLock)
            {
                var dict = Values;
                using (var stream = File.Create(FilePath))
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (var p in dict)
                    {
                        w.WriteStartObject(p.Key);
                        if (p.Value is int i) { w.WriteString("t", "int"); w.WriteNumber("v", i); }
                        else if (p.Value is float f) { w.WriteString("t", "float"); w.WriteNumber("v", f); }
                        else { w.WriteString("t", "string"); w.WriteString("v", (string)p.Value); }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
            }
        }

        internal static void Reset() { lock (FilePathLock) { values = null; loadedFrom = null; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33,
        DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, LeftCommand = 310, RightCommand = 309, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }
}
