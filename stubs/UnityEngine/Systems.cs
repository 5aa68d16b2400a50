// Stand-in for Unity's static services that the game's scripts call: Time, Screen, Application,
// Input, Debug, PlayerPrefs (kept in a JSON file), Resources (a Resources folder beside the
// program), GUI labels, RenderSettings and WWW (a plain HTTP GET that honours http_proxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;

        internal static void Advance(float frame)
        {
            deltaTime = frame * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { time = deltaTime = 0; timeScale = 1; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int w, int h) { width = w; height = h; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void Quit() { Host.Print("Application.Quit"); Host.Quit(); }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>(), _next = new HashSet<KeyCode>();
        internal static void Release(KeyCode key) { _next.Add(key); }
        internal static void BeginFrame() { _up.UnionWith(_next); _next.Clear(); }
        internal static void EndFrame() { _up.Clear(); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return _values;
            }
        }

        static void Set<T>(string key, T value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        static T Get<T>(string key, T fallback)
        {
            JsonElement e;
            if (!Values.TryGetValue(key, out e)) return fallback;
            try { return e.Deserialize<T>(); } catch (JsonException) { return fallback; }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        // Forgets what is in memory, so the next read loads the file again.
        internal static void Clear() { _values = null; }
    }

    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Directory.Exists(Folder)
                ? Directory.GetFiles(Folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path) : null;
            if (file == null) return null;
            if (systemTypeInstance == typeof(AudioClip)) return AudioClip.FromWav(path, File.ReadAllBytes(file));
            return null;
        }

        /// <summary>
        /// Returns null, where Unity returns an AsyncOperation.
        /// </summary>
        public static object UnloadUnusedAssets() { Host.Print("Resources.UnloadUnusedAssets"); return null; }
    }

    public enum TextAnchor { UpperCenter }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Only the text is kept: nothing is drawn, and position and style are ignored, unlike
        /// Unity's GUI.Label.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Host.GuiLabels.Add(text); }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    // An HTTP GET started at once; a coroutine that yields it resumes when it is done.
    public class WWW
    {
        readonly Task<string> _request;

        public WWW(string url)
        {
            Host.Print("WWW " + url);
            _request = Get(url);
        }

        async Task<string> Get(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            var handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(proxy)) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
            try
            {
                using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                    return await client.GetStringAsync(url).ConfigureAwait(false);
            }
            catch (Exception) { return string.Empty; }
        }

        public bool isDone { get { return _request.IsCompleted; } }
        public string text { get { return isDone ? _request.Result : string.Empty; } }
    }
}
