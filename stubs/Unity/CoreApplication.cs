// Stand-in for the Unity engine (UnityEngine core): time, input, logging, application, preferences and screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Time.time here is the simulated clock with no time scale, and deltaTime and
        /// unscaledDeltaTime both give the same fixed frame time, whereas Unity multiplies
        /// deltaTime by Time.timeScale.
        /// </summary>
        public static float time { get { return (float)Player.s_now; } }
        public static float deltaTime { get { return Player.FrameTime; } }
        public static float unscaledDeltaTime { get { return Player.FrameTime; } }
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

        /// <summary>
        /// Keys come from what the host queues in s_pressed rather than from a keyboard.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        // Called at the start of a frame: keys pressed since the last frame go down, last frame's go up.
        internal static void NextFrame()
        {
            // Unlike Unity, where a key stays held until it is released, each press here is a
            // one-frame tap: a key queued in s_pressed reads as down for one frame and as up the
            // frame after.
            s_up.Clear();
            s_up.UnionWith(s_down);
            s_down.Clear();
            s_down.UnionWith(s_pressed);
            s_pressed.Clear();
        }

        internal static void Clear()
        {
            s_pressed.Clear();
            s_down.Clear();
            s_up.Clear();
        }
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().FullName + ": " + exception.Message;
            Player.Log.Add(text);
            Console.WriteLine("Exception: " + exception);
        }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
            Player.Log.Add(text);
            if (type == LogType.Warning)
            {
                Console.WriteLine("Warning: " + text);
            }
            else if (type == LogType.Error)
            {
                Console.WriteLine("Error: " + text);
            }
            else
            {
                Console.WriteLine(text);
            }
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        static string s_persistentDataPath;
        static string s_streamingAssetsPath;

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); } }

        // Settable by the host; Unity's is read-only.
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null) s_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }

        // Settable by the host; Unity's is read-only.
        public static string streamingAssetsPath
        {
            get
            {
                if (s_streamingAssetsPath == null) s_streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets");
                return s_streamingAssetsPath;
            }
            set { s_streamingAssetsPath = value; }
        }

        // Settable by the host; Unity's is read-only.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // Only logs the URL, while Unity opens it in the system's browser.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Quit");
            // Unity closes the player here, but this only sets a flag for the host to read.
            Player.QuitRequested = true;
        }

        internal static void ResetState()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        static Dictionary<string, object> s_values;
        static string s_loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FileName);
                if (s_values == null || s_loadedFrom != path)
                {
                    s_values = Load(path);
                    s_loadedFrom = path;
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }

        /// <summary>
        /// Each setter rewrites the whole file at once, while Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            JsonObject ints = new JsonObject();
            JsonObject strings = new JsonObject();
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (pair.Value is int i) ints[pair.Key] = i;
                else strings[pair.Key] = (string)pair.Value;
            }
            JsonObject root = new JsonObject { ["int"] = ints, ["string"] = strings };
            Directory.CreateDirectory(Path.GetDirectoryName(s_loadedFrom));
            File.WriteAllText(s_loadedFrom, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        static Dictionary<string, object> Load(string path)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(path)) return values;
            JsonNode root = JsonNode.Parse(File.ReadAllText(path));
            if (root["int"] is JsonObject ints)
            {
                foreach (KeyValuePair<string, JsonNode> pair in ints) values[pair.Key] = pair.Value.GetValue<int>();
            }
            if (root["string"] is JsonObject strings)
            {
                foreach (KeyValuePair<string, JsonNode> pair in strings) values[pair.Key] = pair.Value.GetValue<string>();
            }
            return values;
        }

        internal static void ClearCache()
        {
            s_values = null;
            s_loadedFrom = null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, while Unity reports the real screen or window resolution.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class SystemInfo
    {
        static string s_id;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                    s_id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return s_id;
            }
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // The layer names are a fixed table here, while Unity reads them from the project's
            // tag and layer settings; an unknown name gives -1 in both.
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "WordModel": return 8;
                default: return -1;
            }
        }
    }
}
