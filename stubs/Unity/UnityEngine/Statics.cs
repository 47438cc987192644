// Stand-in for the Unity engine: Time, Input, KeyCode, Application, Screen, Debug, Random and PlayerPrefs (kept in a JSON file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Unity scales deltaTime by timeScale and counts realtimeSinceStartup in wall-clock time.
        /// This stub has no time scale, so deltaTime always equals unscaledDeltaTime, and both
        /// clocks grow only by each frame's step.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt;
            realtimeSinceStartup += dt;
            time += dt;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key)
        {
            return EngineHost.s_KeysDown.Contains(key);
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        private static string s_DataPath;

        public static string version
        {
            get { return Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0.0"; }
        }

        public static string persistentDataPath
        {
            // Read-only in Unity; here it can be set, and setting it creates the folder.
            get { return s_DataPath ?? (persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData")); }
            set
            {
                Directory.CreateDirectory(value);
                s_DataPath = value;
            }
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed here, whereas Unity reports the real screen size.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // Unity can return maxInclusive; NextDouble stays below 1, so this stub never does.
            return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    // values are kept as "s:", "i:" or "f:" plus the text, in persistentDataPath/PlayerPrefs.json
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_File;

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != s_File)
                {
                    s_File = file;
                    s_Values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        private static string Get(string key, string kind)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;
        }

        private static void Set(string key, string kind, string value)
        {
            Values[key] = kind + value;
            // Written to disk on every set, whereas Unity keeps changes in memory until Save or
            // quit.
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i:");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "f:");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:", value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f:", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }
    }
}
