// Stand-in for the plain parts of the Unity engine API that the scripts call: math types, time,
// input, assets, Resources, PlayerPrefs (a file), Application, WWW (HttpClient), scene loading,
// and the non-UI components. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Min(max, Math.Max(min, value)); }
        public static float Log10(float f) { return (float)Math.Log10(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float InverseLerp(float a, float b, float value) { return a == b ? 0 : Clamp((value - a) / (b - a), 0, 1); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameStep;
        /// <summary>
        /// Fixed at 0.02 with no setter in this stub, whereas Unity's fixedDeltaTime defaults to
        /// 0.02 but can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>The host sets the touches while it presses something.</summary>
    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Font : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    /// <summary>Reads assets from the Resources folder beside the program; no art ships, so
    /// pictures load only where a file exists.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                    if (File.Exists(basePath + ext)) return (T)(Object)new TextAsset(File.ReadAllText(basePath + ext));
                return null;
            }
            if (!File.Exists(basePath + ".png")) return null;
            if (typeof(T) == typeof(Sprite)) return (T)(Object)new Sprite { name = path };
            if (typeof(Texture).IsAssignableFrom(typeof(T))) return (T)(Object)new Texture2D { name = path };
            // Any other asset type gives null here, while Unity's Resources.Load returns an asset
            // of any type found in a Resources folder.
            return null;
        }
    }

    public static class Application
    {
        static string dataPath;

        public static int targetFrameRate;

        /// <summary>Settable by the host or a test; defaults to a per-user folder outside the checkout.</summary>
        public static string persistentDataPath
        {
            get
            {
                return dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-player-stub");
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// Only prints the address to standard output, where Unity opens it in a browser or
        /// matching app; tests read this printed line.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>This device has no advertising id; the callback answers at once with none.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback)
        {
            callback(string.Empty, false, "no advertising id");
            return false;
        }
    }

    /// <summary>Keys and values in one JSON file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>The request is made when the WWW is created (blocking, short timeout).</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(3) };
        HttpResponseMessage response;

        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            try
            {
                response = client.Send(request);
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = string.Empty;
                error = e.Message;
            }
        }

        public void Dispose() { response?.Dispose(); }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the screen point unchanged, while Unity maps it through the camera's projection
        /// into world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Animator : Behaviour
    {
        public string playingState;
        /// <summary>
        /// Only records the state name; layer and normalizedTime are ignored and nothing animates,
        /// unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { playingState = stateName; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: every object not kept by DontDestroyOnLoad goes,
        /// and the host's builder for that index runs.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Assertions
{
}
