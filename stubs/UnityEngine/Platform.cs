// Stand-in for Unity's platform services (UnityEngine): log, application, screen, input, time,
// PlayerPrefs kept in a file, and Resources loaded from the folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        public static void LogException(Exception e) =>
            Console.WriteLine($"error: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}");
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        /// <summary>Russian when LANG starts with "ru", else English.</summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
        public static bool isPlaying => true;
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-stand-in", "game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static void OpenURL(string url) => Console.WriteLine("url: " + url);
        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A phone's portrait screen.</summary>
    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>Where the last pointer event happened (ExecuteEvents sets it).</summary>
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == Engine.keyDown;
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
    }

    /// <summary>Kept as "key=value" lines (i: int, f: float, s: string) in a file in persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
            : new Dictionary<string, string>();

        /// <summary>Reads the file again on the next use, as a new run does.</summary>
        internal static void Reload() => values = null;

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        static string Get(string key, char type) =>
            Values.TryGetValue(key, out var v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:" + value);
        public static float GetFloat(string key, float defaultValue = 0) =>
            Get(key, 'f') is string v ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.WriteAllLines(FilePath, new string[0]);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Loads Resources/PATH.* beside the program once; null when there is no such file.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out var asset))
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file != null && typeof(T) == typeof(AudioClip))
                    loaded[path] = asset = AudioClip.Load(file);
            }
            return asset as T;
        }

        /// <summary>Every object of type T, active or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.Objects().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
