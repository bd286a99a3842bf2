// Stands in for Unity's application services and small engine types: Application, PlayerPrefs (kept in a file under
// persistentDataPath), Debug (the console), Screen, Camera, Handheld, the enums KeyCode and TextAnchor, and the
// attributes SerializeField, Header, Tooltip and RequireComponent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_PersistentDataPath;

        /// <summary>The folder the host set (EngineHost.SetPersistentDataPath); by default "persistent" beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        public static string identifier => "com.DefaultCompany.Game";
    }

    /// <summary>Values live in memory and are written to PlayerPrefs.json under persistentDataPath on Save (and on quit).</summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_Store;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                if (s_Store == null)
                {
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return s_Store;
            }
        }

        /// <summary>Drops the values held in memory; the next access reads the file again.</summary>
        internal static void Unload() => s_Store = null;

        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void Save()
        {
            if (s_Store != null)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Store));
            }
        }
    }

    /// <summary>Writes to the console: logs to standard output, warnings and errors to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    /// <summary>A portrait phone screen of the game's design size.</summary>
    public static class Screen
    {
        public static int height => 1334;
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public enum DepthTextureMode
    {
        Depth = 1,
    }

    public sealed class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>The first live, enabled camera; null when there is none.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.s_Objects)
                {
                    Camera cam = go.m_Destroyed || !go.activeInHierarchy ? null : go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }
    }

    public enum KeyCode
    {
        Alpha1 = 49,
        Alpha5 = 53,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        D = 100,
    }

    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    /// <summary>AddComponent adds the required components first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
