// Stand-in for Unity's Application, RuntimePlatform, Debug, Screen, GUI, Time, PlayerPrefs and
// JsonUtility: console output instead of a log window, PlayerPrefs in a JSON file, no drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17,
    }

    public static class Application
    {
        /// <summary>Default WindowsPlayer.</summary>
        // Start/tests only: not Unity API: the setter.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        /// <summary>Default "".</summary>
        // Start/tests only: not Unity API: the setter.
        public static string absoluteURL { get; set; } = "";

        /// <summary>Opens nothing: logs "OpenURL: url".</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + Text(message)); }
        internal static void LogWarning(object message) { Console.WriteLine("WARNING: " + Text(message)); }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        /// <summary>Draws nothing.</summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    /// <summary>Frames advance a fixed deltaTime, so runs repeat.</summary>
    public static class Time
    {
        internal static int frame;
        internal static double now;

        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return (float)now; } }
    }

    /// <summary>Kept in a JSON file; every change is written through, so a restart keeps it.</summary>
    public static class PlayerPrefs
    {
        static string filePath = "PlayerPrefs.json";
        static Dictionary<string, string> data;

        // Start/tests only: not Unity API. The file (default "PlayerPrefs.json" in the current
        // directory); setting it reloads from that file.
        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; data = Load(); }
        }

        static Dictionary<string, string> Data { get { return data ?? (data = Load()); } }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Data.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value ?? "";
            Save();
        }

        public static void DeleteKey(string key)
        {
            if (Data.Remove(key)) Save();
        }

        public static void Save()
        {
            File.WriteAllText(filePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        }

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(filePath)) return new Dictionary<string, string>();
            try { return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath)) ?? new Dictionary<string, string>(); }
            catch (JsonException e)
            {
                Debug.LogError("PlayerPrefs: " + filePath + " is not readable, starting empty: " + e.Message);
                return new Dictionary<string, string>();
            }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Fills the public fields of a new T from the JSON object.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}
