// Stands in for Unity's device side (UnityEngine): Screen, Input/Touch, Application, SystemInfo, Debug,
// PlayerPrefs (a JSON file), AndroidJavaClass/AndroidJavaObject (java.util.Locale) and WWW (real HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed defaults that the host may set; in Unity they are
        /// read-only and come from the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        internal static void ResetState()
        {
            width = 1080; height = 1920; dpi = 420; sleepTimeout = SleepTimeout.SystemSetting; orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = true; autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = false;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
        public Touch(Vector2 position, TouchPhase phase, int fingerId = 0) : this() { this.position = position; this.phase = phase; this.fingerId = fingerId; tapCount = 1; }
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>The touches the host set for this frame (only the first when multiTouchEnabled is off).</summary>
        public static Touch[] touches => !multiTouchEnabled && _touches.Length > 1 ? new[] { _touches[0] } : (Touch[])_touches.Clone();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        /// <summary>Host: touches seen by the next frame only.</summary>
        public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];
        /// <summary>Host: a key released, seen by the next frame only.</summary>
        public static void SetKeyUp(KeyCode key) => keysUp.Add(key);
        internal static void EndFrame() { _touches = new Touch[0]; keysUp.Clear(); }
        internal static void ResetState() { EndFrame(); multiTouchEnabled = true; }
    }

    public static class Application
    {
        public static bool quitRequested { get; set; }
        /// <summary>
        /// The host can set this here; in Unity, internetReachability is read-only and reflects the
        /// device's actual network.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// This is always false, as in a built player; in Unity it is true when running inside the
        /// editor.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>Saves the prefs and marks the quit for the host.</summary>
        public static void Quit() { PlayerPrefs.Save(); quitRequested = true; }
        /// <summary>
        /// The URL is only printed to standard output; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("[url] " + url);
        internal static void ResetState() { quitRequested = false; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    /// <summary>Read from this machine.</summary>
    public static class SystemInfo
    {
        static string Read(string path) { try { return File.Exists(path) ? File.ReadAllText(path).Trim() : null; } catch { return null; } }
        public static string deviceModel
        {
            get
            {
                var product = Read("/sys/class/dmi/id/product_name");
                return string.IsNullOrEmpty(product) ? Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")" : product;
            }
        }
        /// <summary>No graphics device is opened here, so this is Unity's headless answer.</summary>
        public static string graphicsDeviceName => "Null Device";
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string deviceUniqueIdentifier => Read("/etc/machine-id") ?? Environment.MachineName;
    }

    /// <summary>Logs go to standard error, never to the screen.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    /// <summary>Kept in memory; loaded from and saved to the JSON file at filePath (set by the host).</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string _filePath;

        public static string filePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                values.Clear();
                if (value == null || !File.Exists(value)) return;
                using var doc = JsonDocument.Parse(File.ReadAllText(value));
                foreach (var p in doc.RootElement.EnumerateObject())
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                        : p.Value.TryGetInt32(out var i) && !p.Value.GetRawText().Contains('.') ? (object)i : (float)p.Value.GetDouble();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();

        /// <summary>Writes every pref to filePath (ints as integers, floats with a decimal point, strings as strings).</summary>
        public static void Save()
        {
            if (_filePath == null) return;
            var dir = Path.GetDirectoryName(Path.GetFullPath(_filePath));
            Directory.CreateDirectory(dir);
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in values)
                {
                    if (kv.Value is int i) w.WriteNumber(kv.Key, i);
                    else if (kv.Value is float f) { w.WritePropertyName(kv.Key); w.WriteRawValue(((double)f).ToString("0.0###########", System.Globalization.CultureInfo.InvariantCulture)); }
                    else w.WriteString(kv.Key, (string)kv.Value);
                }
                w.WriteEndObject();
            }
            var tmp = _filePath + ".tmp";
            File.WriteAllBytes(tmp, ms.ToArray());
            File.Move(tmp, _filePath, true);
        }

        internal static void ResetMemory() { values.Clear(); _filePath = null; }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly object[] state;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; state = args; }

        /// <summary>The java.util.Locale of this process's region: LC_ALL, else LANG (e.g. en_GB.UTF-8); none gives en_US.</summary>
        internal static AndroidJavaObject DefaultLocale()
        {
            string env = Environment.GetEnvironmentVariable("LC_ALL");
            if (string.IsNullOrEmpty(env)) env = Environment.GetEnvironmentVariable("LANG") ?? "";
            var parts = env.Split('.', '@')[0].Split('_', '-');
            string lang = parts[0].Length == 2 || parts[0].Length == 3 ? parts[0].ToLowerInvariant() : "en";
            string country = parts.Length > 1 && parts[1].Length == 2 ? parts[1].ToUpperInvariant() : "US";
            return new AndroidJavaObject("java.util.Locale", lang, country);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == "java.util.Locale")
                switch (methodName)
                {
                    case "getLanguage": return (T)(object)(string)state[0];
                    case "getCountry": return (T)(object)(string)state[1];
                    case "toString": return (T)(object)((string)state[0] + (((string)state[1]).Length > 0 ? "_" + state[1] : ""));
                }
            // Any class or method other than the three Locale calls above throws here, where Unity
            // would call into the real Java runtime.
            throw new Exception("java.lang.NoSuchMethodError: no method " + methodName + " in " + className);
        }
        /// <summary>
        /// Dispose does nothing here; in Unity it releases the underlying Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            // Any class other than java.util.Locale throws at construction, whereas Unity can load
            // any class available to the Java runtime.
            if (className != "java.util.Locale") throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "java.util.Locale" && methodName == "getDefault" && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)DefaultLocale();
            throw new Exception("java.lang.NoSuchMethodError: no static method " + methodName + " in " + className);
        }
    }

    /// <summary>A real HTTP GET, started at construction. A7_URL_MAP="prefix=replacement[;...]" rewrites a URL prefix first.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task task;
        string _text, _error;
        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            task = Fetch(MapUrl(url));
        }

        internal static string MapUrl(string url)
        {
            var map = Environment.GetEnvironmentVariable("A7_URL_MAP");
            if (string.IsNullOrEmpty(map)) return url;
            foreach (var entry in map.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                var prefix = entry.Substring(0, eq);
                if (url.StartsWith(prefix, StringComparison.Ordinal)) return entry.Substring(eq + 1) + url.Substring(prefix.Length);
            }
            return url;
        }

        async Task Fetch(string target)
        {
            try
            {
                using var resp = await client.GetAsync(target).ConfigureAwait(false);
                var body = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (resp.IsSuccessStatusCode) _text = body;
                else { _text = body; _error = (int)resp.StatusCode + " " + resp.ReasonPhrase; }
            }
            catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; _text = ""; }
        }

        public bool isDone => task.IsCompleted;
        internal void WaitUntilDone() { try { task.Wait(); } catch { } }
        /// <summary>Null on success; the failure or the non-2xx status otherwise.</summary>
        public string error { get { return isDone ? _error : null; } }
        public string text { get { return isDone ? _text : ""; } }
        public void Dispose() { }

        /// <summary>Form encoding: letters, digits and -_.~ stay, space becomes '+', every other UTF-8 byte %XX.</summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }
}
