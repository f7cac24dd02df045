// Stand-in for the Unity engine: time, input, saved preferences, logging, scene loading, yield
// instructions, attributes, JSON and text assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        internal static float time;
        internal static int frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool buttonDown, buttonUp;
        static KeyCode keyDown;
        static Touch[] frameTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
        /// <summary>
        /// With no key this frame, asking for KeyCode.None gives true here; Unity gives false for
        /// None.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
        public static int touchCount => frameTouches.Length;
        public static Touch GetTouch(int index) => frameTouches[index];
        public static Touch[] touches => (Touch[])frameTouches.Clone();

        // The host's part, not the engine's API: input for the next frame, cleared after it.
        public static void HostMouse(Vector3 position, bool press, bool release)
        {
            mousePosition = position;
            buttonDown = press;
            buttonUp = release;
        }

        public static void HostTouches(params Touch[] touches) => frameTouches = touches;
        public static void HostKey(KeyCode key) => keyDown = key;

        internal static void EndFrame()
        {
            buttonDown = buttonUp = false;
            keyDown = KeyCode.None;
            frameTouches = new Touch[0];
        }
    }

    // Kept in memory; Save writes them to the file that EngineHost.Reset named, read back on the next start.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static string file;

        public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => store.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => store.ints[key] = value;
        public static void SetFloat(string key, float value) => store.floats[key] = value;
        public static void SetString(string key, string value) => store.strings[key] = value;
        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(store));
        }

        internal static void Load(string path)
        {
            file = path;
            store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarningFormat(string format, params object[] args) => Console.WriteLine("Warning: " + string.Format(format, args));
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag for the host; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public virtual bool isDone => done;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        /// <summary>
        /// Public properties are written too here; Unity's JsonUtility writes only serializable
        /// fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame.
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

        // Progress stops at 0.9 until activation is allowed.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            EngineHost.sceneLoadIndex = sceneBuildIndex;
            return EngineHost.sceneLoad = new AsyncOperation();
        }
    }
}
