// Stand-in for the rest of UnityEngine the code touches: Application, Time, Debug, PlayerPrefs, Screen, SystemInfo, Input,
// and inert components (audio, animation, particles, canvas, GUI, Android bridge): state kept, nothing played or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// Settable and Android by default, unlike Unity, where it is read-only and reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0.0";
        public static string persistentDataPath
        {
            get
            {
                // A folder under the system temp path, unlike Unity's per-application data folder.
                dataPath ??= Path.Combine(Path.GetTempPath(), "casino-standin");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }
        /// <summary>Raised by Quit (the host decides whether to stop).</summary>
        public static event Action quitting;
        /// <summary>
        /// Only logs and raises quitting and leaves stopping to the host, unlike Unity's player,
        /// which shuts down.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); quitting?.Invoke(); }
        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = Environment.GetEnvironmentVariable("DEVICE_ID") ?? "device-local";
        public static string deviceName { get; } = "StandIn Device";
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// The fullscreen argument is ignored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum LogType { Log = 3 }

    public interface ILogger
    {
        void Log(object message);
    }

    public static class Debug
    {
        /// <summary>Silences Log (warnings and errors still print).</summary>
        public static bool Quiet;
        sealed class Logger : ILogger { public void Log(object message) => Debug.Log(message); }
        public static ILogger logger { get; } = new Logger();

        public static void Log(object message) { if (!Quiet) Console.Error.WriteLine(message); }
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public enum KeyCode { Return = 13, Escape = 27, KeypadEnter = 271 }

    public static class Input
    {
        /// <summary>
        /// Always false, unlike Unity, which reports the real keyboard state.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }

    // In memory; when FilePath is set, loaded from that JSON file and saved to it on Save and on each Set.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (var p in JObject.Parse(File.ReadAllText(value)).Properties())
                    values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value
                        : p.Value.Type == JTokenType.Float ? (float)p.Value : (string)p.Value;
            }
        }

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        /// <summary>
        /// Writes the file on every Set when FilePath is set, unlike Unity, which writes on Save or
        /// on quit.
        /// </summary>
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void Save()
        {
            if (filePath != null) File.WriteAllText(filePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }

    public class Camera : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// Play, Stop and PlayOneShot do nothing and no sound is made, unlike Unity's AudioSource.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class Animation : Behaviour
    {
        public bool Play() => true;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public int maxParticles = 1000;
        public void Play() { }
        public void Stop() { }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Does nothing, unlike Unity, which calls the named static Java method.
        /// </summary>
        public void CallStatic(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject { }
}
